/*
 * Maps the model held in objectUnit onto a database table named after the model's runtime type
 * name, and writes rows through the inherited objSQLDbHelper. Update and the first two Save
 * overloads read property types by reflection and concatenate SQL text. Each value is rendered by
 * its type: strings are quoted with single quotes doubled, booleans go through StringBoolToInt,
 * numbers stay bare, and null becomes NULL. A trailing comma is then trimmed. recordExistWhere is
 * the shared row key: Save counts matching rows to choose between UPDATE and INSERT, and Update
 * and Delete() reuse it as their WHERE text. The stored-procedure overloads instead hand
 * name/value collections to the helper.
 */
using System;
using System.Data;
using System.Reflection;
using FenveLin.Business.Method;
using System.Text;
using System.Collections.Generic;

namespace FenveLin.Business.Frames
{
    /// <summary>
    /// T is the model type. No table name is ever passed in; every statement uses
    /// objectUnit.GetType().Name, so an instance of a subclass of T targets the subclass's name.
    /// </summary>
    public class CTable<T> : CView<T>, IDBable
    {
        public CTable() { }
        public CTable(T objectUnit) : base(objectUnit) { }

        public CTable(T objectUnit, string configKey) : base(objectUnit, configKey) { }

        /// <summary>
        /// Condition text appended verbatim after WHERE by IsRecordExist, Update, both SQL Save
        /// overloads and Delete(). It must be set before any of those calls, because they all read
        /// it.
        /// </summary>
        public string recordExistWhere { get; set; }

        /// <summary>
        /// Always issues an UPDATE, with no existence check, writing only the named columns. Each
        /// name must be a public property of the model, or GetProperty returns null and the call
        /// throws. Example: aryCols {"Name","Age"} with Name O'Neil and Age 3 yields update T set
        /// Name='O''Neil',Age=3 where followed by recordExistWhere.
        /// </summary>
        public string Update(String[] aryCols)
        {
            Type t = objectUnit.GetType();
            string strCol = "";
            StringBuilder strB = new StringBuilder();
            //             分2步进行：
            // 将MODEL类中对应要修改的属性取出打包成SQL语句
            // 执行打包SQL语句:update 
            for (int i = 0; i < aryCols.Length; i++)
            {
                Object obj = t.GetProperty(aryCols[i]).GetValue(objectUnit, null);
                // Matches on the short type name only, so columns of any other type are skipped
                // without error. That includes nullable types, whose short name is Nullable`1, as
                // well as DateTime and Guid.
                switch (t.GetProperty(aryCols[i]).PropertyType.Name)
                {
                    case "String":
                        if (obj != null)
                            strCol = aryCols[i] + "='" + obj.ToString().Replace("'", "''") + "',";
                        else
                            strCol = aryCols[i] + "=NULL,";
                        strB.Append(strCol);
                        break;
                    // Unlike the numeric case, the converted boolean is wrapped in quotes.
                    case "Boolean":
                        if (obj != null)
                            strCol = aryCols[i] + "='" + obj.ToString().StringBoolToInt() + "',";
                        else
                            strCol = aryCols[i] + "=NULL,";
                        strB.Append(strCol);
                        break;
                    case "Decimal":
                    case "Int32":
                        if (obj != null)
                            strCol = aryCols[i] + "=" + obj.ToString() + ",";
                        else
                            strCol = aryCols[i] + "=NULL,";

                        strB.Append(strCol);
                        break;
                    default:
                        break;
                }
            }


            // The prefix is inserted after the loop so that the loop only has to append
            // comma-terminated assignments.
            strB = strB.Insert(0, "update " + objectUnit.GetType().Name + " set ");

            string strSQL = strB.ToString();

            // Removes the comma left by the last assignment before the WHERE clause is attached.
            strSQL = strSQL.Substring(0, strSQL.Length - 1) ?? "";
            strSQL = strSQL + " where " + recordExistWhere;
            // Returns the helper's result string unchanged.
            return objSQLDbHelper.funString_SQLExecuteNonQuery(strSQL);
        }

        /// <summary>
        /// 取出Model中的属性生成插入或修改语句并执行，
        ///          以 _ 开始的属性和List类型的属性被忽略
        /// </summary>
        /// <returns></returns>
        public string Save()
        {
            // strBSQL holds the SET assignments when the row exists, or the VALUES list when it
            // does not. strBColName is filled only in the insert case, in the same order as the
            // values, so the two lists line up column for column.
            StringBuilder strBSQL = new StringBuilder();
            StringBuilder strBColName = new StringBuilder();

            string strReturn = "";

            Type thisType = this.objectUnit.GetType();
            PropertyInfo[] modelPros = thisType.GetProperties();

            //判断记录是否存在
            bool blIsRecordExist = this.IsRecordExist();

            string strPropertyName = "";
            string strCol = "";

            // The existence check above runs one count query before any SQL is built, so update or
            // insert mode is fixed for the whole loop. Column order follows the order of
            // GetProperties.
            for (int i = 0; i < modelPros.Length; i++)
            {
                strPropertyName = modelPros[i].Name;
                Object obj = null;
                if (strPropertyName.Substring(0, 1) != "_")
                {
                    obj = thisType.GetProperty(strPropertyName).GetValue(objectUnit, null);

                    switch (modelPros[i].PropertyType.Name)
                    {
                        case "String":
                            if (blIsRecordExist)
                            {
                                // The value is unescaped first and its quotes are doubled
                                // afterwards, so quotes produced by UnEscapeDataString are doubled
                                // as well.
                                strCol = (strPropertyName + "="
                                    + (obj != null ? "'"
                                    + obj.ToString().UnEscapeDataString().Replace("'", "''") + "'" + "," : "NULL,"));
                                strBSQL.Append(strCol);
                            }
                            else
                            {
                                strCol = obj != null ? "'" + obj.ToString().UnEscapeDataString().Replace("'", "''") + "'" : "NULL";
                                strBSQL.Append(strCol + ",");
                                strBColName.Append(strPropertyName + ",");
                            }
                            break;
                        case "List`1":
                            break;
                        case "Boolean":
                            // The update form quotes the converted boolean, while the insert form
                            // at the else branch appends it bare.
                            if (blIsRecordExist)
                            {
                                strCol = (strPropertyName + "="
                                    + (obj == null ? "NULL,"
                                    : ("'" + obj.ToString().StringBoolToInt() + "'" + ",")));
                                strBSQL.Append(strCol);
                            }
                            else
                            {
                                strCol = obj != null ? obj.ToString().StringBoolToInt().ToString() : "NULL";
                                strBSQL.Append(strCol + ",");
                                strBColName.Append(strPropertyName + ",");
                            }
                            break;
                        case "Decimal":
                        case "Int32":
                            if (blIsRecordExist)
                            {
                                strCol = (strPropertyName + "="
                                    + (obj != null ? obj.ToString() + "," : "NULL,"));
                                strBSQL.Append(strCol);
                            }
                            else
                            {
                                strCol = obj != null ? obj.ToString() : "NULL";
                                strBSQL.Append(strCol + ",");
                                strBColName.Append(strPropertyName + ",");
                            }
                            break;
                        // Types not named above land here, notably DateTime, Guid and every
                        // Nullable<T>. Testing FullName by substring matches both plain and
                        // nullable forms; for example, the full name of int? contains
                        // System.Int32. A type matching none of the four tests adds nothing to
                        // either list.
                        default:
                            if (blIsRecordExist)
                            {
                                if (modelPros[i].PropertyType.FullName.IndexOf("System.DateTime") >= 0)
                                {
                                    // In update mode the date text goes through StringToDatetime
                                    // before quoting; in insert mode (below) it is quoted straight
                                    // from ToString.
                                    strCol = strPropertyName + "="
                                        + (obj != null ? "'" + (obj.ToString().StringToDatetime()) + "'," : "NULL,");
                                    strBSQL.Append(strCol);
                                }
                                if (modelPros[i].PropertyType.FullName.IndexOf("System.Guid") >= 0)
                                {

                                    strCol = strPropertyName + "="
                                        + (obj != null ? "'" + obj.ToString() + "'" + "," : "NULL,");
                                    strBSQL.Append(strCol);
                                }
                                if (modelPros[i].PropertyType.FullName.IndexOf("System.Int32") >= 0)
                                {
                                    strCol = strPropertyName + "="
                                        + (obj != null ? obj.ToString() + "," : "NULL,");
                                    strBSQL.Append(strCol);
                                }
                                if (modelPros[i].PropertyType.FullName.IndexOf("System.Boolean") >= 0)
                                {
                                    // This boolean form is appended without quotes, unlike the
                                    // Boolean case above.
                                    strCol = strPropertyName + "="
                                        + (obj != null ? obj.ToString().StringBoolToInt() + ","
                                        : "NULL,");
                                    strBSQL.Append(strCol);
                                }

                            }
                            else
                            {
                                if (modelPros[i].PropertyType.FullName.IndexOf("System.DateTime") >= 0)
                                {
                                    strCol = (obj != null ? "'" + obj.ToString() + "'" : "NULL");
                                    strBSQL.Append(strCol + ",");
                                    strBColName.Append(strPropertyName + ",");
                                }
                                if (modelPros[i].PropertyType.FullName.IndexOf("System.Guid") >= 0)
                                {
                                    strCol = obj != null ? "'" + obj.ToString() + "'" : "NULL";
                                    strBSQL.Append(strCol + ",");
                                    strBColName.Append(strPropertyName + ",");
                                }
                                if (modelPros[i].PropertyType.FullName.IndexOf("System.Int32") >= 0)
                                {
                                    strCol = obj != null ? obj.ToString() : "NULL";
                                    strBSQL.Append(strCol + ",");
                                    strBColName.Append(strPropertyName + ",");
                                }
                                if (modelPros[i].PropertyType.FullName.IndexOf("System.Boolean") >= 0)
                                {
                                    strCol = obj != null ? obj.ToString().StringBoolToInt().ToString() : "NULL";
                                    strBSQL.Append(strCol + ",");
                                    strBColName.Append(strPropertyName + ",");
                                }
                            }

                            break;
                    }

                }

            }
            //进行条件查询
            if (strBSQL.ToString() != "")
            {
                //判断是否插入
                if (blIsRecordExist)
                {//对表的记录进行修改
                    //Step 1:对先前添充好的SQL语句进行修饰
                    strBSQL = strBSQL.Insert(0, "update " + objectUnit.GetType().Name + " set ");
                    //Step 2:将SQL语句链进行信息初始化
                    strReturn = strBSQL.ToString();
                    // Trims the comma after the last assignment so that the WHERE clause follows
                    // directly.
                    strReturn = strReturn.Substring(0, strReturn.Length - 1) ?? "";
                    strReturn = strReturn + " where " + recordExistWhere;

                    //执行SQL操作
                    strReturn = objSQLDbHelper.funString_SQLExecuteNonQuery(strReturn);
                }
                else
                {
                    //对表进行记录插入
                    string lastBSQLInsert = strBColName.ToString();
                    // A column list exists whenever the VALUES list is non-empty, because in
                    // insert mode every value append is paired with a name append.
                    if (lastBSQLInsert != "")
                    {
                        lastBSQLInsert = lastBSQLInsert.Substring(0, lastBSQLInsert.Length - 1);
                        strBSQL = strBSQL.Insert(0, "insert into " + objectUnit.GetType().Name + "(" + lastBSQLInsert + ") VALUES (");
                        strReturn = strBSQL.ToString();
                        // Replaces the final comma of the value list with the closing parenthesis.
                        // Example: insert into T(Name,Age) VALUES ('A',3).
                        strReturn = strReturn.Substring(0, strReturn.Length - 1) + ")";

                        //执行操作
                        strReturn = objSQLDbHelper.funString_SQLExecuteNonQuery(strReturn);
                    }
                }
            }
            else
            {
                // Returned when no property produced any SQL, in which case nothing is sent to the
                // database after the existence query.
                strReturn = "Error";
            }
            return strReturn;
        }

        /// <summary>
        /// Uses the same rendering rules as Save(), but writes only the dictionary's keys, and the
        /// values come from the dictionary rather than the model. The model still supplies the
        /// table name and the property types. Returns the helper's result, or Error when nothing
        /// was rendered.
        /// </summary>
        public string Save(CDictionary<string, Object> dic)
        {
            bool blIsRecordExist = this.IsRecordExist();
            string strReturn = "";
            StringBuilder strBSQL = new StringBuilder();
            StringBuilder strBColName = new StringBuilder();
            string strSQLReturn = "";

            Type t = this.objectUnit.GetType();
            
            string strPropertyName = "";
            string strCol = "";

            foreach (KeyValuePair<string, Object> kv in dic)
            {
                // Every key must name a public property of the model type; otherwise GetProperty
                // returns null and the next line throws.
                System.Reflection.PropertyInfo modelPros = t.GetProperty(kv.Key);
                strPropertyName = modelPros.Name;
                Object obj = null;
                if (strPropertyName.Substring(0, 1) != "_")
                {
                    // The value is rendered under the property's declared type using ToString, so
                    // a dictionary value of another type is formatted by that type's rules. For
                    // example, a string under an Int32 property is written bare.
                    obj = kv.Value;

                    switch (modelPros.PropertyType.Name)
                    {
                        case "String":
                            if (blIsRecordExist)
                            {
                                strCol = (strPropertyName + "="
                                    + (obj != null ? "'"
                                    + obj.ToString().UnEscapeDataString().Replace("'", "''") + "'" + "," : "NULL,"));
                                strBSQL.Append(strCol);
                            }
                            else
                            {
                                strCol = obj != null ? "'" + obj.ToString().UnEscapeDataString().Replace("'", "''") + "'" : "NULL";
                                strBSQL.Append(strCol + ",");
                                strBColName.Append(strPropertyName + ",");
                            }
                            break;
                        // List properties are skipped here too, even when named explicitly in the
                        // dictionary.
                        case "List`1":
                            break;
                        case "Boolean":
                            if (blIsRecordExist)
                            {
                                strCol = (strPropertyName + "="
                                    + (obj == null ? "NULL,"
                                    : ("'" + obj.ToString().StringBoolToInt() + "'" + ",")));
                                strBSQL.Append(strCol);
                            }
                            else
                            {
                                strCol = obj != null ? obj.ToString().StringBoolToInt().ToString() : "NULL";
                                strBSQL.Append(strCol + ",");
                                strBColName.Append(strPropertyName + ",");
                            }
                            break;
                        case "Decimal":
                        case "Int32":
                            if (blIsRecordExist)
                            {
                                strCol = (strPropertyName + "="
                                    + (obj != null ? obj.ToString() + "," : "NULL,"));
                                strBSQL.Append(strCol);
                            }
                            else
                            {
                                strCol = obj != null ? obj.ToString() : "NULL";
                                strBSQL.Append(strCol + ",");
                                strBColName.Append(strPropertyName + ",");
                            }
                            break;
                        default:
                            if (blIsRecordExist)
                            {
                                // As in Save(), this substring test covers the nullable form of
                                // each type as well as the plain one.
                                if (modelPros.PropertyType.FullName.IndexOf("System.DateTime") >= 0)
                                {

                                    strCol = strPropertyName + "="
                                        + (obj != null ? "'" + (obj.ToString().StringToDatetime()) + "'," : "NULL,");
                                    strBSQL.Append(strCol);

                                }
                                if (modelPros.PropertyType.FullName.IndexOf("System.Guid") >= 0)
                                {

                                    strCol = strPropertyName + "="
                                        + (obj != null ? "'" + obj.ToString() + "'" + "," : "NULL,");
                                    strBSQL.Append(strCol);
                                }
                                if (modelPros.PropertyType.FullName.IndexOf("System.Int32") >= 0)
                                {
                                    strCol = strPropertyName + "="
                                        + (obj != null ? obj.ToString() + "," : "NULL,");
                                    strBSQL.Append(strCol);
                                }
                                if (modelPros.PropertyType.FullName.IndexOf("System.Boolean") >= 0)
                                {
                                    strCol = strPropertyName + "="
                                        + (obj != null ? obj.ToString().StringBoolToInt() + ","
                                        : "NULL,");
                                    strBSQL.Append(strCol);
                                }

                            }
                            else
                            {
                                if (modelPros.PropertyType.FullName.IndexOf("System.DateTime") >= 0)
                                {
                                    strCol = (obj != null ? "'" + obj.ToString() + "'" : "NULL");
                                    strBSQL.Append(strCol + ",");
                                    strBColName.Append(strPropertyName + ",");
                                }
                                if (modelPros.PropertyType.FullName.IndexOf("System.Guid") >= 0)
                                {
                                    strCol = obj != null ? "'" + obj.ToString() + "'" : "NULL";
                                    strBSQL.Append(strCol + ",");
                                    strBColName.Append(strPropertyName + ",");
                                }
                                if (modelPros.PropertyType.FullName.IndexOf("System.Int32") >= 0)
                                {
                                    strCol = obj != null ? obj.ToString() : "NULL";
                                    strBSQL.Append(strCol + ",");
                                    strBColName.Append(strPropertyName + ",");
                                }
                                if (modelPros.PropertyType.FullName.IndexOf("System.Boolean") >= 0)
                                {
                                    strCol = obj != null ? obj.ToString().StringBoolToInt().ToString() : "NULL";
                                    strBSQL.Append(strCol + ",");
                                    strBColName.Append(strPropertyName + ",");
                                }
                            }

                            break;
                    }
                }
            }
            //进行条件查询
            if (strBSQL.ToString() != "")
            {
                //判断是否插入
                if (blIsRecordExist)
                {//对表的记录进行修改
                    //Step 1:对先前添充好的SQL语句进行修饰
                    strBSQL = strBSQL.Insert(0, "update " + objectUnit.GetType().Name + " set ");
                    //Step 2:将SQL语句链进行信息初始化
                    strReturn = strBSQL.ToString();
                    // Trims the last comma, then appends the same recordExistWhere condition that
                    // IsRecordExist used to decide on the update.
                    strReturn = strReturn.Substring(0, strReturn.Length - 1) ?? "";
                    strReturn = strReturn + " where " + recordExistWhere;
                    //Step 3:执行修改
                    strSQLReturn = objSQLDbHelper.funString_SQLExecuteNonQuery(strReturn);
                }
                else
                {
                    //对表进行记录插入
                    string lastBSQLInsert = strBColName.ToString();
                    if (lastBSQLInsert != "")
                    {
                        lastBSQLInsert = lastBSQLInsert.Substring(0, lastBSQLInsert.Length - 1);
                        strBSQL = strBSQL.Insert(0, "insert into " + objectUnit.GetType().Name + "(" + lastBSQLInsert + ") VALUES (");
                        strReturn = strBSQL.ToString();
                        // Closes the VALUES list by swapping its trailing comma for a parenthesis.
                        strReturn = strReturn.Substring(0, strReturn.Length - 1) + ")";
                        strSQLReturn = objSQLDbHelper.funString_SQLExecuteNonQuery(strReturn);
                    }
                }
            }
            else
            {
                // Returned when no key produced SQL, for example when the dictionary is empty or
                // holds only list properties.
                strSQLReturn = "Error";
            }
            return strSQLReturn;
        }

        /// <summary>
        /// Forwards the caller's parameters directly to the named procedure, with no existence
        /// check and no validation.
        /// </summary>
        public string Save(string spName, Dictionary<object, object> dic)
        {
            return objSQLDbHelper.funString_SPExecuteNonQuery(dic, spName);
        }

        /// <summary>
        /// Collects every public property whose name does not start with an underscore, including
        /// lists, and passes them to the procedure. Before any database call, it throws OPException
        /// if a required date or Guid value was left unset.
        /// </summary>
        public string Save(string spName)
        {
            Dictionary<object, object> dic = new Dictionary<object, object>();
            #region 面向对象所需的变量
            Type t = objectUnit.GetType();
            System.Reflection.PropertyInfo[] thisTypeProperty = t.GetProperties(); //获取运行时类型 
            #endregion
            string strKey = "";
            string strType = "";
            for (int i = 0; i < thisTypeProperty.Length; i++)
            {
                strKey = thisTypeProperty[i].Name;
                strType = thisTypeProperty[i].PropertyType.Name;
                if (strKey.Substring(0, 1) != "_")
                {
                    Object thisPropertyValue = null;
                    thisPropertyValue = t.GetProperty(strKey).GetValue(objectUnit, null);
                    switch (strType)
                    {
                        case "DateTime"://传日期为""的检测 
                            // Nullable dates have the short name Nullable`1, so they never reach
                            // this case; only plain DateTime properties are checked here.
                            if (strType != "Nullable`1")
                            {
                                // Any Year below 2 is rejected, which includes default(DateTime),
                                // whose Year is 1.
                                if (((DateTime)thisPropertyValue).Year < 2)
                                {
                                    throw new OPException(strKey + "列为日期类型，没有指定值");
                                }
                            }
                            break;
                        case "Guid": //传GUID为EMPTY的检测
                            // Compares string forms, so only the all-zero Guid.Empty value
                            // triggers the error. A nullable Guid does not reach this case.
                            if (thisPropertyValue.ToString() == Guid.Empty.ToString())
                            {
                                throw new OPException(strKey + "列为GUID，您没有给指定值");
                            }
                            break;
                        case "Boolean":
                            break;
                        default:
                            break;
                    }
                    // The key is the property name and the value is passed as the boxed object,
                    // not rendered to SQL text. Each property name is distinct, so Add never meets
                    // a duplicate key.
                    dic.Add(strKey, thisPropertyValue);
                }
            }
            // Returns the helper's result for the procedure call.
            return objSQLDbHelper.funString_SPExecuteNonQuery(dic, spName);
        }


        /// <summary>
        /// Counts the rows matching recordExistWhere in the table named after the model type. The
        /// helper's string result is converted by Function.StringToInt, and any count above zero
        /// means the row exists.
        /// </summary>
        private bool IsRecordExist()
        {
            string strSQL = "";
            strSQL = ("select count(*) from " + objectUnit.GetType().Name
                + " where " + this.recordExistWhere);
            return Function.StringToInt(objSQLDbHelper.funString_SQLExecuteScalar(strSQL), 0) > 0 ? true : false;
        }
        /// <summary>
        /// 通过条件进行记录的删除
        /// </summary>
        /// <param name="condition"></param>
        /// <returns>操作结果</returns>
        public string Delete(string condition)
        {
            // The given condition replaces recordExistWhere. For example, condition Id=5 yields
            // delete T where Id=5, with T being the model's type name.
            string strSQL = "delete " + objectUnit.GetType().Name + " where " + condition;

            return objSQLDbHelper.funString_SQLExecuteNonQuery(strSQL);
        }

        /// <summary>
        /// Deletes by the same recordExistWhere key that Save uses to detect the row.
        /// </summary>
        public string Delete()
        {
            string strSQL = "delete " + objectUnit.GetType().Name + " where " + this.recordExistWhere;

            return objSQLDbHelper.funString_SQLExecuteNonQuery(strSQL);
        }
        /// <summary>
        /// Forwards the positional parameter list to the named procedure; no SQL is built here.
        /// </summary>
        public string Delete(string spName, List<Object> lst)
        {
            return objSQLDbHelper.funString_SPExecuteNonQuery(lst, spName);
        }
    }
}
