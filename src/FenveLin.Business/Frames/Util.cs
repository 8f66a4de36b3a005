/*
 * Holds two stored procedure names as static strings; CView's row-number grid query calls
 * SP_GetGridPages.
 */
namespace FenveLin.Business.Frames
{
    public class Util
    {
        public Util()
        { 
        }

       public static string SP_GetDataGrid = "sp_getDataGrid";
       public static  string SP_GetGridPages = "sp_getGridPages";
    }
}
