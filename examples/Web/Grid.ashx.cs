/*
 * Answers each HTTP request with the JSON that CView<Product>.GetJsonDatas builds for Id, Name,
 * Category and Price from a new, empty Product. IsReusable is true, so ASP.NET may reuse one
 * instance, which holds no fields.
 */
using System.Web;
using FenveLin.Business.Frames;

namespace FenveLin.Web
{
    public class Product
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>
    /// jqGrid 数据: Grid.ashx?page=1&amp;rows=10&amp;sidx=Name&amp;sord=asc&amp;_search=false
    /// </summary>
    public class Grid : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "application/json";
            context.Response.Write(new CView<Product>(new Product()).GetJsonDatas(null, "Id, Name, Category, Price"));
        }

        public bool IsReusable
        {
            get { return true; }
        }
    }
}
