/*
 * Maps database rows onto plain objects by reflection and serves paged grid data. A CView wraps an
 * object, objectUnit, whose runtime class name is used as the table name and whose public
 * properties are matched to result columns by exact name. Single-row reads write into that object,
 * while list reads create a fresh instance of its type for every row. All queries and stored
 * procedure calls go through the SQLDbHelper built in the constructor, and every read updates
 * hasData. The grid methods gather paging, sorting and search values, pass them in a fixed order
 * to a paging stored procedure, and hand the rows and total count to JqGridData for formatting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using FenveLin.Business.Method;
using System.Reflection;
using System.Web;
using FenveLin.Business.Controls;
using System.Web.Script.Serialization;
namespace FenveLin.Business.Frames
{
    /// <summary>
    /// T should be the runtime type of objectUnit or a base of it, because the list readers cast
    /// each new instance to T.
    /// </summary>
    public class CView<T> : IDVable<T>
    {
        /// <summary>
        /// Created by every constructor, so each CView has its own helper.
        /// </summary>
        public SQLDbHelper objSQLDbHelper = null;
        /// <summary>
        /// Leaves objectUnit null, so set it before calling any reading, grid or SetValues method,
        /// since they all start from objectUnit.GetType().
        /// </summary>
        public CView()
        {
            objSQLDbHelper = new SQLDbHelper();
        }
        public CView(T objectUnit)
        {
            this.objectUnit = objectUnit;
            objSQLDbHelper = new SQLDbHelper();
        }
        /// <summary>
        /// Same as the one-argument constructor, except that the helper is built from configKey
        /// instead of with no arguments.
        /// </summary>
        public CView(T objectUnit, string configKey)
        {
            objSQLDbHelper = new SQLDbHelper(configKey);
            this.objectUnit = objectUnit;
        }
        /// <summary>
        /// Typed as Object rather than T: single-row reads and SetValues write into this instance,
        /// while list reads only use its runtime type to create new ones.
        /// </summary>
        public Object objectUnit { set; get; }

        private string _recordWhere = "";
        public string recordWhere { get { return _recordWhere; } set { _recordWhere = value; } }

        private bool _hasData = false;
        /// <summary>
        /// Set by every read: true when at least one row came back, false otherwise. The row
        /// mappers also set it to true before the calling method settles the final value.
        /// </summary>
        public bool hasData { get { return _hasData; } set { _hasData = value; } }

        /// <summary>
        /// Builds "select &lt;cols&gt; from &lt;class name&gt; where &lt;condition&gt;": for an
        /// Order object and condition "Id=5" the statement is "select * from Order where Id=5".
        /// Both strings are inserted as written, so condition must be a non-empty predicate.
        /// </summary>
        public void GetData(string condition, string cols = "*")
        {
            // Only this overload checks objectUnit before use.
            if (objectUnit == null)
            {
                throw new OPException("objectUnit没有指定,可能是构造中没有传入this");
            }
            DataSet ds = objSQLDbHelper.funDataset_SQLExecuteNonQuery(
                "select " + cols + " from " + objectUnit.GetType().Name + " where " + condition);
            // Only the first table is looked at, and GetDataInfo copies only its first row even
            // when the condition matches several.
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                GetDataInfo(ds.Tables[0]);
                hasData = true;
            }
            else
            {
                hasData = false;
            }
        }

        /// <summary>
        /// Runs the stored procedure spName with the values in lst and maps the first returned row
        /// onto objectUnit. A null or empty table leaves objectUnit untouched and sets hasData to
        /// false.
        /// </summary>
        public void GetData(string spName, List<object> lst)
        {
            DataTable dt = objSQLDbHelper.funDataTable_SPExecuteNonQuery(lst, spName);
            if (dt != null && dt.Rows.Count > 0)
            {
                GetDataInfo(dt);
                hasData = true;
            }
            else
            {
                hasData = false;
            }
        }

        // dt 只有一条记录
        private void GetDataInfo(DataTable dt)
        {
            this.hasData = true;
            // Copies row 0 into objectUnit property by property. A property is skipped when its
            // name starts with an underscore or when the table has no column of the same name, so
            // the select list decides which properties change and the rest keep their values.
            Type type = objectUnit.GetType();
            PropertyInfo[] pInfoList = type.GetProperties();
            string pName = "";
            string sType = "";
            foreach (PropertyInfo pInfo in pInfoList)
            {
                pName = pInfo.Name;
                if (pName.IndexOf("_") == 0)
                {
                    continue;
                }
                // PropertyType.Name is the short CLR name, so int? and List<X> show up as the
                // generic names Nullable`1 and List`1 rather than by their arguments.
                sType = pInfo.PropertyType.Name;

                if (dt.Columns[pName] == null)
                {
                    continue;
                }
                // A DBNull column passes null to the setter, whatever the property type.
                if (dt.Rows[0].IsNull(pName))
                {
                    pInfo.SetValue(objectUnit, null, null);
                }
                else
                {
                    // Property types outside these cases, for example Int64, Double or byte
                    // arrays, are left unchanged even when a matching column exists.
                    switch (sType)
                    {
                        case "String":
                            {
                                // Strings are the only values converted here, through ToString(),
                                // so a column of any type can fill a string property.
                                pInfo.SetValue(objectUnit, dt.Rows[0][pName].ToString(), null);
                                break;
                            }
                        case "List`1":
                            {
                                // List properties are never filled from a row.
                                break;
                            }
                        case "Boolean":
                            {
                                // Non-string cases hand the raw column value to the setter without
                                // conversion, so the column's CLR type must already be one the
                                // property accepts; a bigint column read into an Int32 property
                                // makes SetValue throw.
                                pInfo.SetValue(objectUnit, dt.Rows[0][pName], null);
                                break;
                            }
                        case "Decimal":
                            {
                                pInfo.SetValue(objectUnit, dt.Rows[0][pName], null);
                                break;
                            }
                        case "Int32":
                            {
                                pInfo.SetValue(objectUnit, dt.Rows[0][pName], null);
                                break;
                            }
                        case "DateTime":
                            {
                                pInfo.SetValue(objectUnit, dt.Rows[0][pName], null);
                                break;
                            }
                        case "Guid":
                            {
                                pInfo.SetValue(objectUnit, dt.Rows[0][pName], null);
                                break;
                            }
                        // Nullable properties also take the raw value, so an int? property needs
                        // an int column value.
                        case "Nullable`1"://可空类型处理
                            {
                                if (dt.Rows[0].IsNull(pName))
                                {
                                    pInfo.SetValue(objectUnit, null, null);
                                }
                                else
                                {
                                    pInfo.SetValue(objectUnit, dt.Rows[0][pName], null);
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Runs sql as written and maps its first row onto objectUnit, with the same hasData rules
        /// as the other GetData overloads.
        /// </summary>
        public void GetData(string sql)
        {
            DataSet ds = objSQLDbHelper.funDataset_SQLExecuteNonQuery(sql);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                GetDataInfo(ds.Tables[0]);
                hasData = true;
            }
            else
            {
                hasData = false;
            }
        }

        /// <summary>
        /// Builds the same select statement as GetData(condition, cols) but returns every row as a
        /// new instance of objectUnit's type, leaving objectUnit itself untouched.
        /// </summary>
        public List<T> GetDatas(string condition, string cols = "*")
        {
            List<T> lst = null;
            DataSet ds = objSQLDbHelper.funDataset_SQLExecuteNonQuery(
                "select " + cols + " from " + objectUnit.GetType().Name + " where " + condition);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                lst = GetDatasInfo(ds.Tables[0]);
                hasData = true;
            }
            else
            {
                // Tells an empty result apart from a missing one: zero rows give an empty list,
                // while a null DataSet returns null, so callers need to check for both.
                if (ds != null && ds.Tables[0].Rows.Count == 0)
                {
                    // GetDatasInfo sets hasData to true, and the next line overwrites it.
                    lst = GetDatasInfo(ds.Tables[0]);
                }
                hasData = false;
            }
            return lst;

        }

        /// <summary>
        /// Unlike the SQL-condition overload, an empty table here returns null rather than an empty
        /// list.
        /// </summary>
        public List<T> GetDatas(string spName, List<object> lst)
        {
            List<T> lsts = null;

            DataTable dt = objSQLDbHelper.funDataTable_SPExecuteNonQuery(lst, spName);
            if (dt != null && dt.Rows.Count > 0)
            {
                lsts = GetDatasInfo( dt);
                hasData = true;
            }
            else
            {
                hasData = false;
            }
            return lsts;
        }

        /// <summary>
        /// Reads a procedure that returns several result sets and maps table i onto new instances
        /// of parms[i]'s runtime type. parms therefore needs at least as many entries as there are
        /// tables, and its objects supply only their type, never values. Each inner list holds one
        /// table's rows, in table order, and a null DataSet gives an empty outer list. hasData
        /// becomes true once any table is mapped, even an empty one, and otherwise keeps its value.
        /// </summary>
        public List<List<object>> GetDatas(string spName, List<object> lst, params object[] parms)
        {
            List<List<object>> lstt = new List<List<object>>();
            List<object> lsts = null;
            DataSet dts = objSQLDbHelper.funDataSet_SPExecuteNonQuery(lst, spName);
            if (dts != null)
            {
                for (int iDt = 0; iDt < dts.Tables.Count; iDt++)
                {
                    lsts = GetDatasInfoByObject(dts.Tables[iDt], parms[iDt]);
                    lstt.Add(lsts);

                }
            }
            return lstt;
        }

        //自定义列名之后，深拷贝
        private List<object> GetDatasInfoByObject(DataTable dt, object objTarget)
        {


            List<object> tmpList = null;
            tmpList = new List<object>();
            this.hasData = true;
            // Activator.CreateInstance needs a public parameterless constructor on this type. Each
            // row gets its own instance, filled by the same name-matching and type rules as
            // GetDataInfo.
            Type type = objTarget.GetType();
            string pName = "";
            string sType = "";
            for (int iL = 0; iL < dt.Rows.Count; iL++)
            {
                //深拷贝
                object objItem = Activator.CreateInstance(type);
                PropertyInfo[] pInfoList = type.GetProperties();

                foreach (PropertyInfo pInfo in pInfoList)
                {
                    pName = pInfo.Name;
                    sType = pInfo.PropertyType.Name;

                    if (pName.IndexOf("_") == 0)
                    {
                        continue;
                    }

                    if (dt.Columns[pName] == null)
                    {
                        continue;
                    }
                    // Null columns are written as null to the new instance, while properties with
                    // no matching column keep whatever the constructor set.
                    if (dt.Rows[iL].IsNull(pName))
                    {
                        pInfo.SetValue(objItem, null, null);
                    }
                    else
                    {
                        switch (sType)
                        {
                            case "String":
                                {
                                    pInfo.SetValue(objItem, dt.Rows[iL][pName].ToString(), null);
                                    break;
                                }
                            case "List`1":
                                {
                                    break;
                                }
                            case "Boolean":
                                {
                                    pInfo.SetValue(objItem, dt.Rows[iL][pName], null);
                                    break;
                                }
                            case "Decimal":
                                {
                                    pInfo.SetValue(objItem, dt.Rows[iL][pName], null);
                                    break;
                                }
                            case "Int32":
                                {
                                    pInfo.SetValue(objItem, dt.Rows[iL][pName], null);
                                    break;
                                }
                            case "Guid":
                                {
                                    pInfo.SetValue(objItem, dt.Rows[iL][pName], null);
                                    break;
                                }
                            case "DateTime":
                                {
                                    pInfo.SetValue(objItem, dt.Rows[iL][pName], null);
                                    break;
                                }
                            case "Nullable`1"://可空类型处理
                                {
                                    if (dt.Rows[iL].IsNull(pName))
                                    {
                                        pInfo.SetValue(objItem, null, null);
                                    }
                                    else
                                    {
                                        pInfo.SetValue(objItem, dt.Rows[iL][pName], null);
                                    }
                                    break;
                                }
                        }
                    }


                }
                tmpList.Add(objItem);
            }

            return tmpList;
            
        }

        /// <summary>
        /// Builds one new instance of objectUnit's runtime type per row using the GetDataInfo
        /// matching rules, then casts each to T. If objectUnit is not a T, the cast in ConvertAll
        /// throws InvalidCastException. A table with zero rows returns an empty list.
        /// </summary>
        private List<T> GetDatasInfo(DataTable dt)
        {
            List<object> tmpList = null;
            tmpList = new List<object>();
            this.hasData = true;
            Type type = objectUnit.GetType();
            string pName = "";
            string sType = "";
            for (int iL = 0; iL < dt.Rows.Count; iL++)
            {
                //深拷贝
                object objItem = Activator.CreateInstance(type);
                PropertyInfo[] pInfoList = type.GetProperties();

                foreach (PropertyInfo pInfo in pInfoList)
                {
                    pName = pInfo.Name;
                    sType = pInfo.PropertyType.Name;
                    if (pName.IndexOf("_") == 0)
                    {
                        continue;
                    }
                    
                    if (dt.Columns[pName] == null)
                    {
                        continue;
                    }
                    if (dt.Rows[iL].IsNull(pName))
                    {
                        pInfo.SetValue(objItem, null, null);
                    }
                    else
                    {
                        switch (sType)
                        {
                            case "String":
                                {
                                    pInfo.SetValue(objItem, dt.Rows[iL][pName].ToString(), null);
                                    break;
                                }
                            case "List`1":
                                {
                                    break;
                                }
                            case "Boolean":
                                {
                                    pInfo.SetValue(objItem, dt.Rows[iL][pName], null);
                                    break;
                                }
                            case "Decimal":
                                {
                                    pInfo.SetValue(objItem, dt.Rows[iL][pName], null);
                                    break;
                                }
                            case "Int32":
                                {
                                    pInfo.SetValue(objItem, dt.Rows[iL][pName], null);
                                    break;
                                }
                            case "Guid":
                                {
                                    pInfo.SetValue(objItem, dt.Rows[iL][pName], null);
                                    break;
                                }
                            case "DateTime":
                                {
                                    pInfo.SetValue(objItem, dt.Rows[iL][pName], null);
                                    break;
                                }
                            case "Nullable`1"://可空类型处理
                                {
                                    if (dt.Rows[iL].IsNull(pName))
                                    {
                                        pInfo.SetValue(objItem, null, null);
                                    }
                                    else
                                    {
                                        pInfo.SetValue(objItem, dt.Rows[iL][pName], null);
                                    }
                                    break;
                                }
                        }
                    }

                    
                }
                tmpList.Add(objItem);
              }
            return tmpList.ConvertAll<T>(z=>(T)z);
        }

        /// <summary>
        /// Runs sql as written and returns every row as a new instance. As with the procedure
        /// overload, no rows or a null DataSet returns null.
        /// </summary>
        public List<T> GetDatas(string sql)
        {
            List<T> lst = null;
            DataSet ds = objSQLDbHelper.funDataset_SQLExecuteNonQuery(sql);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                lst = GetDatasInfo(ds.Tables[0]);
                hasData = true;
            }
            else
            {
                hasData = false;
            }
            return lst;
        }

        /// <summary>
        /// Answers a grid request. Paging, sorting and search values come from the current request
        /// and are passed to SP_getGridPages_Spec, and the rows plus the total count are formatted
        /// by JqGridData.getGridData. A non-null where replaces the request's single-field search,
        /// and columns is passed through unchanged as the column list.
        /// </summary>
        public string GetJsonDatas(string where, string columns)
        {

            // HttpContext.Current is null outside a request being served, so this method only has
            // input while handling one.
            HttpContext context = HttpContext.Current;
            JavaScriptSerializer jsr = new JavaScriptSerializer();

            int CurrentPage = Function.StringToInt(Function.GetRequestOrFormValue(context, "page"), 0);
            int PageSize = Function.StringToInt(Function.GetRequestOrFormValue(context, "rows"), 0);
            // The sort column is wrapped in brackets with every ] doubled, so the name cannot end
            // the bracketed identifier early: sidx "a]b" becomes "[a]]b]", and a missing sidx
            // becomes "[]".
            string SortCol = "[" + (Function.GetRequestOrFormValue(context, "sidx" ) ?? "").Replace("]", "]]") + "]";
            // Only "desc", in any letter case, sorts descending; anything else, including a
            // missing value, becomes "asc".
            string SortType = (Function.GetRequestOrFormValue(context, "sord") ?? "").ToLower() == "desc" ? "desc" : "asc";
            bool _search = Function.StringToBoolean(Function.GetRequestOrFormValue(context, "_search"));

            string searchField = "";
            searchField = Function.GetRequestOrFormValue(context, "searchField");

            string searchString = "";
            searchString = Function.GetRequestOrFormValue(context, "searchString");
            JqGridData model = new JqGridData();

            string filters = Function.GetRequestOrFormValue(context, "filters");
            string strSearch = "";
            // filters is parsed as a JSON object and turned by JqGridData into a separate search
            // string, checked against objectUnit. It travels in its own parameter, not in
            // strWhere.
            if (filters != null && filters != "")
            {
                Dictionary<string, object> obj = jsr.Deserialize<Dictionary<string, object>>(filters);
                strSearch = model.funString_FilterReturn(obj, objectUnit);
            }

            string strWhere = "";
            if (_search)
            {
                if (searchField != null && searchField != "")
                {
                    // Single quotes in the value are doubled: searchField "Name" with searchString
                    // "O'Neil" gives [Name]='O''Neil'.
                    strWhere = "[" + searchField.Replace("]", "]]") + "]='" + (searchString ?? "").Replace("'", "''") + "'";
                }
            }


            // Any non-null where, even an empty string, discards the clause built from the
            // request; pass null to keep the request's search.
            if (where != null )
            {
                strWhere = where;
            }

            // The values carry no names, so their order alone ties each one to a procedure
            // parameter and must stay in step with the procedure. The first value is objectUnit's
            // class name, used as the table.
            List<object> lst = new List<object>();
            lst.Add(objectUnit.GetType().Name);
            lst.Add(SortCol);
            lst.Add(columns);
            lst.Add(CurrentPage);
            lst.Add(PageSize);
            lst.Add(strWhere);
            lst.Add(SortType);
            lst.Add(strSearch);
            // Final slot for the procedure's TotalCount value, which the helper hands back through
            // the ref argument.
            lst.Add(0);
            object TotalCount = 0;
            DataTable dt = objSQLDbHelper.funDataTable_SPExecuteNonQuery(lst, "SP_getGridPages_Spec", "TotalCount", ref TotalCount);
            // TotalCount comes back as an object and is turned into an int through its string form
            // before formatting.
            return model.getGridData(CurrentPage, PageSize, false, "", dt, Function.StringToInt(TotalCount.ToString(), 0));
        }

        /// <summary>
        /// Same request handling as GetJsonDatas(where, columns), but calls the procedure SpName
        /// and passes scolumns as an extra value just before the TotalCount slot, so the list holds
        /// ten values instead of nine.
        /// </summary>
        public string GetJsonDatasSpeclColumns(string where, string columns, string SpName, string scolumns)
        {

            HttpContext context = HttpContext.Current;
            JavaScriptSerializer jsr = new JavaScriptSerializer();

            int CurrentPage = Function.StringToInt(Function.GetRequestOrFormValue(context, "page"), 0);
            int PageSize = Function.StringToInt(Function.GetRequestOrFormValue(context, "rows"), 0);
            string SortCol = "[" + (Function.GetRequestOrFormValue(context, "sidx") ?? "").Replace("]", "]]") + "]";
            string SortType = (Function.GetRequestOrFormValue(context, "sord") ?? "").ToLower() == "desc" ? "desc" : "asc";
            bool _search = Function.StringToBoolean(Function.GetRequestOrFormValue(context, "_search"));

            string searchField = "";
            searchField = Function.GetRequestOrFormValue(context, "searchField");

            string searchString = "";
            searchString = Function.GetRequestOrFormValue(context, "searchString");
            JqGridData model = new JqGridData();

            string filters = Function.GetRequestOrFormValue(context, "filters");
            string strSearch = "";
            if (filters != null && filters != "")
            {
                Dictionary<string, object> obj = jsr.Deserialize<Dictionary<string, object>>(filters);
                strSearch = model.funString_FilterReturn(obj, objectUnit);
            }

            string strWhere = "";
            if (_search)
            {
                if (searchField != null && searchField != "")
                {
                    strWhere = "[" + searchField.Replace("]", "]]") + "]='" + (searchString ?? "").Replace("'", "''") + "'";
                }
            }


            if (where != null)
            {
                strWhere = where;
            }

            List<object> lst = new List<object>();
            lst.Add(objectUnit.GetType().Name);
            lst.Add(SortCol);
            lst.Add(columns);
            lst.Add(CurrentPage);
            lst.Add(PageSize);
            lst.Add(strWhere);
            lst.Add(SortType);
            lst.Add(strSearch);
            lst.Add(scolumns);
            lst.Add(0);
            object TotalCount = 0;
            DataTable dt = objSQLDbHelper.funDataTable_SPExecuteNonQuery(lst, SpName, "TotalCount", ref TotalCount);
            return model.getGridData(CurrentPage, PageSize, false, "", dt, Function.StringToInt(TotalCount.ToString(), 0));
        }

        /// <summary>
        /// Grid query that reads nothing from the request: the caller supplies the page, page size
        /// and sort column, the direction is always desc, and the filter search is empty. SortCol
        /// and where reach the procedure as given, without the bracket wrapping applied to sidx.
        /// Calls Util.SP_GetGridPages and formats the result with getGridDataRowNumber instead of
        /// getGridData.
        /// </summary>
        public string GetJsonDatasgetGridDataRowNumber(string where, string columns, int CurrentPage, int PageSize, string SortCol)
        {

            JqGridData model = new JqGridData();

            List<object> lst = new List<object>();
            lst.Add(objectUnit.GetType().Name);
            lst.Add(SortCol);
            lst.Add(columns);
            lst.Add(CurrentPage);
            lst.Add(PageSize);
            lst.Add(where);
            lst.Add("desc");
            lst.Add("");
            lst.Add(0);
            object TotalCount = 0;
            DataTable dt = objSQLDbHelper.funDataTable_SPExecuteNonQuery(lst, Util.SP_GetGridPages, "TotalCount", ref TotalCount);
            return model.getGridDataRowNumber(CurrentPage, PageSize, false, "", dt, Function.StringToInt(TotalCount.ToString(), 0));
        }

        /// <summary>
        /// Row-number variant that calls the caller's SpName and adds scolumns before the
        /// TotalCount slot, with the same fixed desc direction and empty filter search.
        /// </summary>
        public string GetJsonDatasgetGridDataRowNumberSpecial(string where, string columns, int CurrentPage, int PageSize, string SortCol, string SpName, string scolumns)
        {

            JqGridData model = new JqGridData();

            List<object> lst = new List<object>();
            lst.Add(objectUnit.GetType().Name);
            lst.Add(SortCol);
            lst.Add(columns);
            lst.Add(CurrentPage);
            lst.Add(PageSize);
            lst.Add(where);
            lst.Add("desc");
            lst.Add("");
            lst.Add(scolumns);
            lst.Add(0);
            object TotalCount = 0;
            DataTable dt = objSQLDbHelper.funDataTable_SPExecuteNonQuery(lst, SpName, "TotalCount", ref TotalCount);
            return model.getGridDataRowNumber(CurrentPage, PageSize, false, "", dt, Function.StringToInt(TotalCount.ToString(), 0));
        }

        /// <summary>
        /// Identical to GetJsonDatas(where, columns), except that the paging procedure is spName
        /// instead of SP_getGridPages_Spec. The nine values must match that procedure's order.
        /// </summary>
        public string GetJsonDatas(string where, string columns, string spName)
        {

            HttpContext context = HttpContext.Current;
            JavaScriptSerializer jsr = new JavaScriptSerializer();

            int CurrentPage = Function.StringToInt(Function.GetRequestOrFormValue(context, "page"), 0);
            int PageSize = Function.StringToInt(Function.GetRequestOrFormValue(context, "rows"), 0);
            string SortCol = "[" + (Function.GetRequestOrFormValue(context, "sidx") ?? "").Replace("]", "]]") + "]";
            string SortType = (Function.GetRequestOrFormValue(context, "sord") ?? "").ToLower() == "desc" ? "desc" : "asc";
            bool _search = Function.StringToBoolean(Function.GetRequestOrFormValue(context, "_search"));

            string searchField = "";
            searchField = Function.GetRequestOrFormValue(context, "searchField");

            string searchString = "";
            searchString = Function.GetRequestOrFormValue(context, "searchString");
            JqGridData model = new JqGridData();

            string filters = Function.GetRequestOrFormValue(context, "filters");
            string strSearch = "";
            if (filters != null && filters != "")
            {
                Dictionary<string, object> obj = jsr.Deserialize<Dictionary<string, object>>(filters);
                strSearch = model.funString_FilterReturn(obj, objectUnit);
            }

            string strWhere = "";
            if (_search)
            {
                if (searchField != null && searchField != "")
                {
                    strWhere = "[" + searchField.Replace("]", "]]") + "]='" + (searchString ?? "").Replace("'", "''") + "'";
                }
            }


            if (where != null)
            {
                strWhere = where;
            }

            List<object> lst = new List<object>();
            lst.Add(objectUnit.GetType().Name);
            lst.Add(SortCol);
            lst.Add(columns);
            lst.Add(CurrentPage);
            lst.Add(PageSize);
            lst.Add(strWhere);
            lst.Add(SortType);
            lst.Add(strSearch);
            lst.Add(0);
            object TotalCount = 0;
            DataTable dt = objSQLDbHelper.funDataTable_SPExecuteNonQuery(lst, spName, "TotalCount", ref TotalCount);
            return model.getGridData(CurrentPage, PageSize, false, "", dt, Function.StringToInt(TotalCount.ToString(), 0));
        }

        #region 动态设置对象的属性

        /// <summary>
        /// Assigns dictionary values to objectUnit's public properties by exact key name,
        /// converting each value from its string form to the property's type. Keys with no matching
        /// property are ignored, and unlisted types such as Int64 leave the property unchanged.
        /// </summary>
        public void SetValues(CDictionary<string, object> dic)
        {
            try
            {
                Type type = objectUnit.GetType();
                foreach (KeyValuePair<string, object> j in dic)
                {
                    // GetProperty with only a name is case-sensitive, so a key "name" does not set
                    // a property Name.
                    PropertyInfo pInfo = type.GetProperty(j.Key);
                    if (pInfo != null)
                    {
                        object pValue = j.Value;

                        //切记分支属性之间的关系
                        string sType = pInfo.PropertyType.Name;
                        // A null value clears the property, whatever its type.
                        if (pValue == null)
                        {
                            pInfo.SetValue(objectUnit, null, null);
                        }
                        else
                        {
                            switch (sType)
                            {
                                case "String":
                                    {
                                        pInfo.SetValue(objectUnit, pValue.ToString(), null);
                                        break;
                                    }
                                case "List`1":
                                    {
                                        break;
                                    }
                                case "Boolean":
                                    {
                                        // Unlike the row mappers, these branches convert from the
                                        // value's ToString(), so a value such as "12" can fill an
                                        // Int32 property.
                                        pInfo.SetValue(objectUnit, Function.StringToBoolean(pValue.ToString()), null);
                                        break;
                                    }
                                case "Decimal":
                                    {
                                        pInfo.SetValue(objectUnit, Function.StringToDecimal(pValue.ToString(), 0), null);
                                        break;
                                    }
                                case "Int32":
                                    {
                                        pInfo.SetValue(objectUnit, Function.StringToInt(pValue.ToString(), 0), null);
                                        break;
                                    }
                                case "Guid":
                                    {
                                        // Guid.Parse throws FormatException on text that is not a
                                        // GUID, including an empty string, and that exception
                                        // reaches the caller.
                                        pInfo.SetValue(objectUnit, Guid.Parse(pValue.ToString()), null);
                                        break;
                                    }
                                case "DateTime":
                                    {
                                        pInfo.SetValue(objectUnit, Function.StringToDatetime(pValue.ToString()), null);
                                        break;
                                    }
                                case "Nullable`1"://可空类型处理
                                    {
                                        if (pValue == null)
                                        {
                                            pInfo.SetValue(objectUnit, null, null);
                                        }
                                        else
                                        {
                                            // The FullName of a nullable type contains its
                                            // argument's full name, which is what these checks
                                            // look for. Nullable types not listed here stay
                                            // unchanged.
                                            if (pInfo.PropertyType.FullName.IndexOf("System.DateTime") >= 0)
                                            {
                                                pInfo.SetValue(objectUnit, Function.StringToDatetime(pValue.ToString()), null);
                                            }
                                            if (pInfo.PropertyType.FullName.IndexOf("System.Guid") >= 0)
                                            {
                                                // Only nullable Guids treat an empty string as null;
                                                // the other nullable cases pass empty text on to
                                                // their converters.
                                                if (string.IsNullOrEmpty(pValue.ToString()))
                                                {
                                                    pInfo.SetValue(objectUnit, null, null);
                                                }
                                                else
                                                {
                                                    pInfo.SetValue(objectUnit, Guid.Parse(pValue.ToString()), null);
                                                }
                                            }
                                            if (pInfo.PropertyType.FullName.IndexOf("System.Int32") >= 0)
                                            {
                                                pInfo.SetValue(objectUnit, Function.StringToInt(pValue.ToString(), 0), null);
                                            }
                                            if (pInfo.PropertyType.FullName.IndexOf("System.Boolean") >= 0)
                                            {
                                                pInfo.SetValue(objectUnit, Function.StringToBoolean(pValue.ToString()), null);
                                            }
                                            if (pInfo.PropertyType.FullName.IndexOf("System.Decimal") >= 0)
                                            {
                                                pInfo.SetValue(objectUnit, Function.StringToDecimal(pValue.ToString(), 0), null);
                                            }
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, so a failure stops the loop with earlier
                // properties already assigned.
                throw;
            }
        }

        /// <summary>
        /// Always throws NotSupportedException; only the single-dictionary overload does any work.
        /// </summary>
        public void SetValues(CDictionary<object, object>[] ParamsList)
        {
            throw new NotSupportedException();
        }
        #endregion


    }
}
