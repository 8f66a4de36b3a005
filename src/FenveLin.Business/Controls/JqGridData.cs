/*
 * Converts between jqGrid requests and responses and plain SQL text and JSON.
 * funString_FilterReturn turns a parsed filters object into one parenthesized SQL condition over
 * bracketed column names, keeping only fields that are properties of a sample object. getGridData
 * and getGridDataRowNumber both delegate to funString_GridJson, which serializes a DataTable page
 * plus paging totals. No state is kept, so calls may come in any order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.Script.Serialization;

namespace FenveLin.Business.Controls
{
    /// <summary>
    /// jqGrid 的 JSON 数据 {"page","total","records","rows"} 与搜索条件 filters 的转换
    /// </summary>
    public class JqGridData
    {
        /// <summary>
        /// filters: {"groupOp":"AND","rules":[{"field":"Name","op":"eq","data":"x"}]}
        /// 不是 objectUnit 属性的 field 被忽略
        /// </summary>
        public string funString_FilterReturn(Dictionary<string, object> filters, object objectUnit)
        {
            // A groupOp other than OR in any case, or no groupOp at all, joins the conditions with
            // AND.
            string strGroupOp = filters.ContainsKey("groupOp") && filters["groupOp"].ToString().ToUpper() == "OR" ? " OR " : " AND ";
            List<string> lstCont = new List<string>();
            // Only an ArrayList is taken as the rule list; a missing key or another type returns
            // an empty string, meaning no condition.
            ArrayList rules = filters.ContainsKey("rules") ? filters["rules"] as ArrayList : null;
            if (rules == null)
            {
                return "";
            }
            // Each rule must be a Dictionary<string, object> with field, op and data keys. Another
            // element type throws InvalidCastException, and a missing key throws
            // KeyNotFoundException, even for nu and nn.
            foreach (Dictionary<string, object> rule in rules)
            {
                string strField = rule["field"].ToString();
                // GetProperty matches public properties by exact, case-sensitive name, so only
                // columns the model declares reach the SQL.
                if (objectUnit.GetType().GetProperty(strField) == null)
                {
                    continue;
                }
                // Any ] inside the name is doubled so the bracket quoting holds; for example,
                // field a]b gives [a]]b].
                string strCol = "[" + strField.Replace("]", "]]") + "]";
                // Quotes in the value are doubled, and null data becomes empty text. Every value
                // is compared as a quoted string, even for numeric columns.
                string strData = (rule["data"] ?? "").ToString().Replace("'", "''");
                string strCont = "";
                switch (rule["op"].ToString())
                {
                    case "eq": strCont = strCol + "='" + strData + "'"; break;
                    case "ne": strCont = strCol + "<>'" + strData + "'"; break;
                    case "lt": strCont = strCol + "<'" + strData + "'"; break;
                    case "le": strCont = strCol + "<='" + strData + "'"; break;
                    case "gt": strCont = strCol + ">'" + strData + "'"; break;
                    case "ge": strCont = strCol + ">='" + strData + "'"; break;
                    case "bw": strCont = strCol + " like '" + strData + "%'"; break;
                    case "bn": strCont = strCol + " not like '" + strData + "%'"; break;
                    case "ew": strCont = strCol + " like '%" + strData + "'"; break;
                    case "en": strCont = strCol + " not like '%" + strData + "'"; break;
                    case "cn": strCont = strCol + " like '%" + strData + "%'"; break;
                    case "nc": strCont = strCol + " not like '%" + strData + "%'"; break;
                    // The data is split on commas; for example, 1,2 gives [Id] in ('1','2'). A
                    // space after a comma stays part of the next value.
                    case "in": strCont = strCol + " in ('" + strData.Replace(",", "','") + "')"; break;
                    case "ni": strCont = strCol + " not in ('" + strData.Replace(",", "','") + "')"; break;
                    case "nu": strCont = strCol + " is null"; break;
                    case "nn": strCont = strCol + " is not null"; break;
                    default: break;
                }
                // An unknown op leaves strCont empty, so the rule is dropped.
                if (strCont != "")
                {
                    lstCont.Add(strCont);
                }
            }
            // For example, rules eq Name x and cn Category y with groupOp OR give ([Name]='x' OR
            // [Category] like '%y%'). When no rule is kept, the result is an empty string.
            return lstCont.Count > 0 ? "(" + string.Join(strGroupOp, lstCont) + ")" : "";
        }

        /// <summary>
        /// blID 为 true 时每行加 "id", 取自 strIDColumn 列
        /// </summary>
        public string getGridData(int page, int rows, bool blID, string strIDColumn, DataTable dt, int records)
        {
            return funString_GridJson(page, rows, blID, strIDColumn, dt, records, false);
        }

        /// <summary>
        /// 同 getGridData, 每行另加跨页的行号 "RowNumber"
        /// </summary>
        public string getGridDataRowNumber(int page, int rows, bool blID, string strIDColumn, DataTable dt, int records)
        {
            return funString_GridJson(page, rows, blID, strIDColumn, dt, records, true);
        }

        /// <summary>
        /// Builds one dictionary per row, keyed by column name with DBNull turned into null, then
        /// wraps the list with page, total and records. A null table gives an empty rows list, but
        /// the totals are still computed from records.
        /// </summary>
        private string funString_GridJson(int page, int rows, bool blID, string strIDColumn, DataTable dt, int records, bool blRowNumber)
        {
            List<Dictionary<string, object>> lstRows = new List<Dictionary<string, object>>();
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Dictionary<string, object> dicRow = new Dictionary<string, object>();
                    if (blRowNumber)
                    {
                        // Numbering runs across pages, assuming page starts at 1; for example,
                        // page 3 with 10 rows gives 21 for the first row.
                        dicRow.Add("RowNumber", (page - 1) * rows + i + 1);
                    }
                    foreach (DataColumn col in dt.Columns)
                    {
                        dicRow[col.ColumnName] = dt.Rows[i].IsNull(col) ? null : dt.Rows[i][col];
                    }
                    // If strIDColumn is missing, no id is added even when blID is true. Because id
                    // is set after the columns, it replaces a column that is itself named id.
                    if (blID && dt.Columns.Contains(strIDColumn))
                    {
                        dicRow["id"] = dicRow[strIDColumn];
                    }
                    lstRows.Add(dicRow);
                }
            }
            Dictionary<string, object> dicGrid = new Dictionary<string, object>();
            dicGrid.Add("page", page);
            // Rounds up; for example, 25 records at 10 rows gives 3 pages. A rows value of 0 or
            // less gives 0 instead of dividing by zero.
            dicGrid.Add("total", rows > 0 ? (records + rows - 1) / rows : 0);
            dicGrid.Add("records", records);
            dicGrid.Add("rows", lstRows);
            JavaScriptSerializer jsr = new JavaScriptSerializer();
            // The default limit would make Serialize throw InvalidOperationException on large
            // tables, so the limit is raised to the largest int.
            jsr.MaxJsonLength = Int32.MaxValue;
            return jsr.Serialize(dicGrid);
        }
    }
}
