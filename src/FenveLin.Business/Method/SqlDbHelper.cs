/*
 * Runs SQL text and stored procedures against SQL Server through one SqlConnection per thread,
 * built from a named connection string in the application configuration. Callers get the shared
 * object from GetInstance. Each command method then calls Open, which opens the connection only if
 * it is closed or broken, runs one command, and closes the connection in a finally block, so no
 * connection is left open between successful calls. Failures inside the try blocks become return
 * values: null for DataSet and DataTable results, the error message followed by the command text
 * for non-query strings, and an empty string for scalar results. Stored procedure methods either
 * ask the server for the parameter list and fill it by position from a list, or build named
 * parameters themselves for two grid procedures and for the dictionary overload.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;

using FenveLin.Business.Frames;
namespace FenveLin.Business.Method
{
    public class SQLDbHelper
    {
        // One shared instance per thread: its connection is never used by two requests at once.
        [ThreadStatic]
        private static SQLDbHelper instance;

        /// <summary>
        /// Each thread builds its own instance, using the DataConnString entry, on its first call.
        /// Later calls on that thread return the same object, whichever overload created it.
        /// </summary>
        public static SQLDbHelper GetInstance()
        {
            if (instance == null)
            {
                instance = new SQLDbHelper();
            }
            return instance;
        }
        /// <summary>
        /// The key is used only by the call that creates the thread's shared instance. Later calls on
        /// that thread get that instance whatever key they pass.
        /// </summary>
        public static SQLDbHelper GetInstance(string ConfigKey)
        {
            if (instance == null)
            {
                instance = new SQLDbHelper(ConfigKey);
            }
            return instance;
        }
        /// <summary>
        /// Replaced in the constructors. If the configuration lookup throws, for example because a
        /// missing entry returns null and ToString fails on it, the empty catch leaves this
        /// connection with no connection string and strConn empty, and every later command fails
        /// when it runs.
        /// </summary>
        SqlConnection conn = new SqlConnection();
        string strConn = "";

        public SQLDbHelper()
        {
            try
            {
                strConn = ConfigurationManager.ConnectionStrings["DataConnString"].ToString();
                conn = new SqlConnection();
                conn.ConnectionString = strConn;
            }
            catch { }

        }
        public SQLDbHelper(string ConfigKey)
        {
            try
            {
                strConn = ConfigurationManager.ConnectionStrings[ConfigKey].ToString();
                conn = new SqlConnection();
                conn.ConnectionString = strConn;
            }
            catch { }

        }
        //連線資料庫。
        //註: 資料庫連線關閉所有方法及副程式皆需判斷連線狀態, 若連線狀態為關閉時則進行開始連線指令。
        void Open()
        {
            // Tries to open only from Closed or Broken, so an already open connection is reused. A
            // failure to open is swallowed here, and the error appears when the caller's command
            // runs.
            if (conn.State == System.Data.ConnectionState.Closed || conn.State == System.Data.ConnectionState.Broken)
            {
                try
                {
                    conn.Open();
                }
                catch { }
            }
        }

        //關閉資料庫。
        //註: 資料庫連線關閉所有方法及副程式皆需判斷連線狀態, 若連線狀態為關閉時則進行開始連線指令。
        void Close()
        {
            try
            {
                // Closing an already closed connection does nothing, so this call can sit in every
                // finally block even when Open failed.
                conn.Close();
            }
            catch { }
        }

        /// <summary>
        /// Runs any SQL text through a data adapter and returns every result set it yields, in
        /// tables named Table, Table1 and so on. Any error, including a connection that cannot be
        /// opened, returns null, so callers must check for null before reading tables.
        /// </summary>
        public DataSet funDataset_SQLExecuteNonQuery(string strSQL)
        {
            DataSet ds = new DataSet();
            try
            {
                SqlCommand cmdLoad = new SqlCommand();
                Open();
                cmdLoad.CommandText = strSQL;
                cmdLoad.Connection = conn;
                // The timeout is in seconds, so 600 allows ten minutes per command. The same value
                // is used by most methods in this class.
                cmdLoad.CommandTimeout = 600;
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmdLoad;
                da.Fill(ds);
            }
            catch (Exception)
            {
                ds = null;
            }
            finally
            {
                Close();
            }
            return ds;
        }
        /// <summary>
        /// 仿照DataSet 的Fil方法。
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="TableName">給輸入TableName會給表中一表</param>
        /// <returns></returns>
        public DataSet funDataset_SQLExecuteNonQuery(string strSQL, string TableName)
        {
            DataSet ds = new DataSet();
            try
            {
                SqlCommand cmdLoad = new SqlCommand();
                Open();
                cmdLoad.CommandText = strSQL;
                cmdLoad.Connection = conn;
                cmdLoad.CommandTimeout = 600;
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmdLoad;
                da.Fill(ds, TableName);
            }
            catch
            {
                ds = null;
            }
            finally
            {
                Close();
            }
            return ds;
        }
        /// <summary>
        /// 此為將 dataset 以回傳參考的方式回傳。
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="TableName">給輸入TableName會給表中一表</param>
        /// <param name="dsMain"></param>
        /// <returns></returns>
        public DataSet funDataset_SQLExecuteNonQuery(string strSQL, string TableName, ref DataSet dsMain)
        {
            try
            {
                SqlCommand cmdLoad = new SqlCommand();
                Open();
                cmdLoad.CommandText = strSQL;
                cmdLoad.Connection = conn;
                cmdLoad.CommandTimeout = 600;
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmdLoad;
                da.Fill(dsMain, TableName);
            }
            catch
            {
                dsMain = null;
            }
            finally
            {
                Close();
            }
            return dsMain;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="intStartRow">起始資料列</param>
        /// <param name="intMaxCount">最多資料列</param>
        /// <returns></returns>
        public DataSet funDataset_SQLExecuteNonQuery(string strSQL, int intStartRow, int intMaxCount)
        {
            DataSet ds = new DataSet();
            try
            {
                SqlCommand cmdLoad = new SqlCommand();
                Open();
                cmdLoad.CommandText = strSQL;
                cmdLoad.Connection = conn;
                cmdLoad.CommandTimeout = 600;
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmdLoad;
                da.Fill(ds, intStartRow, intMaxCount, "TempTable");
            }
            catch
            {
                ds = null;
            }
            finally
            {
                Close();
            }
            return ds;
        }
        //======================發動btn時抓出表格，含有TOTALROW的值
        /// <summary>
        /// 花多一次執行DB時間來抓出資料總數量
        /// </summary>
        /// <param name="TotalRow"></param>
        /// <param name="strSQL"></param>
        /// <param name="intStartRow"></param>
        /// <param name="intMaxCount"></param>
        /// <returns></returns>
        public DataSet funDataset_SQLExecuteNonQuery(ref int TotalRow, string strSQL, int intStartRow, int intMaxCount)
        {
            DataSet ds = new DataSet();
            DataSet ds1 = new DataSet();
            try
            {
                SqlCommand cmdLoad = new SqlCommand();
                Open();
                cmdLoad.CommandText = strSQL;
                cmdLoad.Connection = conn;
                cmdLoad.CommandTimeout = 600;
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmdLoad;
                da.Fill(ds1);

                // TotalRow is written before the second fill, so if that fill fails the caller
                // keeps the count while the result is null. If the query returns no result set,
                // Tables[0] throws and TotalRow stays unchanged.
                TotalRow = ds1.Tables[0].Rows.Count;

                da.Fill(ds, intStartRow, intMaxCount, "TempTable");
            }
            catch
            {
                ds = null;
            }
            finally
            {
                Close();
            }
            return ds;
        }
        //===============================指定Table的Name
        public DataSet funDataset_SQLExecuteNonQuery(ref int TotalRow, string strSQL, int intStartRow, int intMaxCount, string TmpDtname)
        {
            DataSet ds = new DataSet();
            DataSet ds1 = new DataSet();
            try
            {
                SqlCommand cmdLoad = new SqlCommand();
                Open();
                cmdLoad.CommandText = strSQL;
                cmdLoad.Connection = conn;
                cmdLoad.CommandTimeout = 600;
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmdLoad;
                da.Fill(ds1);

                TotalRow = ds1.Tables[0].Rows.Count;

                da.Fill(ds, intStartRow, intMaxCount, TmpDtname);
            }
            catch
            {
                ds = null;
            }
            finally
            {
                Close();
            }
            return ds;
        }
        //single string by sql
        /// <summary>
        /// string型態 cmd.ExecuteNonQuery，除select外均可使用。
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public string funString_SQLExecuteNonQuery(string strSQL)
        {
            string s = "";
            try
            {
                SqlCommand cmdLoad = new SqlCommand();
                Open();
                cmdLoad.CommandText = strSQL;
                cmdLoad.CommandType = CommandType.Text;
                cmdLoad.CommandTimeout = 600;
                cmdLoad.Connection = conn;
                cmdLoad.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                s = ex.Message + "\n" + strSQL;
            }
            finally
            {
                Close();
            }
            return s;
        }
        /// <summary>
        /// Returns the first column of the first row as text. With no rows the scalar is null, and
        /// its ToString throws and is caught. A database NULL converts to an empty string. So no
        /// row, NULL and any error all give the same empty result.
        /// </summary>
        public string funString_SQLExecuteScalar(string strSQL)
        {
            string s = "";
            try
            {
                SqlCommand cmdLoad = new SqlCommand();
                Open();
                cmdLoad.CommandText = strSQL;
                cmdLoad.Connection = conn;
                cmdLoad.CommandTimeout = 600;
                s = cmdLoad.ExecuteScalar().ToString();
            }
            catch
            {
                s = "";
            }
            finally
            {
                Close();
            }
            return s;
        }
        

        /// <summary>
        /// Positional stored procedure call: DeriveParameters asks the server for the procedure's
        /// parameter list, then ls[0] fills the first declared parameter, ls[1] the second, and so
        /// on. Open and DeriveParameters run before the try block, so an error there, or an ls
        /// longer than the declared list, reaches the caller without passing through the Close in
        /// the finally.
        /// </summary>
        public string funString_SPExecuteNonQuery(List<object> ls, string spName)
        {
            string mReturn = "";
            Open();
            SqlCommand cmdLoad = new SqlCommand();
            cmdLoad.CommandType = CommandType.StoredProcedure;
            cmdLoad.Connection = conn;
            cmdLoad.CommandText = spName;
            // The derived collection starts with the return value parameter, which is why list
            // items go to index i + 1. A procedure with three parameters therefore accepts up to
            // three list items.
            SqlCommandBuilder.DeriveParameters(cmdLoad);
            for (int i = 0; i < ls.Count; i++)
            {
                // A null list item is sent as DBNull.Value, which reaches the procedure as SQL
                // NULL.
                cmdLoad.Parameters[i + 1].Value = ls[i] == null ? DBNull.Value : ls[i];

                //TableType的參數不能判斷那一個DB 所以要指定YOURDBNAME.DBO.TABLE_NAME
                if (cmdLoad.Parameters[i + 1].SqlDbType == SqlDbType.Structured)
                {
                    string typeName = cmdLoad.Parameters[i + 1].TypeName;
                    // Drops the segment before the first dot only when a dot remains after it. For
                    // example, Db.dbo.TypeX becomes dbo.TypeX, while dbo.TypeX is kept because
                    // TypeX alone has no dot.
                    int indexTypeName = typeName.IndexOf(".");
                    if (indexTypeName != -1)
                    {
                        typeName = typeName.Substring(indexTypeName + 1);
                        if (typeName.Contains("."))
                            cmdLoad.Parameters[i + 1].TypeName = typeName;
                    }
                }
            }
            try
            {
                cmdLoad.ExecuteNonQuery();
            }
            catch (Exception ex1)
            {
                mReturn = ex1.Message + "\n" + spName;
            }
            finally
            {
                Close();
            }
            return mReturn;
        }
        /// <summary>
        /// Named stored procedure call: each key becomes a parameter named @ plus the key's text,
        /// so keys must match the procedure's parameter names without the @, and their order does
        /// not matter. No timeout is set, so the SqlCommand default of 30 seconds applies. Only
        /// ExecuteNonQuery can fail here, and it does so inside the try.
        /// </summary>
        public string funString_SPExecuteNonQuery(Dictionary<Object, Object> dic, string spName)
        {
            string mReturn = "";
            Open();
            SqlCommand cmdLoad = new SqlCommand();
            cmdLoad.CommandType = CommandType.StoredProcedure;
            cmdLoad.Connection = conn;
            cmdLoad.CommandText = spName;
            foreach (KeyValuePair<Object, Object> d in dic)
            {
                SqlParameter p = null;
                if (d.Value == null)
                {
                    // A null value is replaced with DBNull.Value, so the parameter is sent as SQL
                    // NULL.
                    p = new SqlParameter("@" + d.Key.ToString(), DBNull.Value);
                }
                else
                {
                    p = new SqlParameter("@" + d.Key.ToString(), d.Value);
                }
                cmdLoad.Parameters.Add(p);
            }
            try
            {
                cmdLoad.ExecuteNonQuery();
            }
            catch (Exception ex1)
            {
                mReturn = ex1.Message + "\n" + spName;
            }
            finally
            {
                Close();
            }
            return mReturn;
        }
        /// <summary>
        /// Positional call like funString_SPExecuteNonQuery, but it returns the first column of the
        /// first row as text and uses a 90 second timeout. No row, NULL and execution errors all
        /// give an empty string, while errors from DeriveParameters reach the caller.
        /// </summary>
        public string funString_SPExecuteScalar(List<object> ls, string spName)
        {
            string mReturn = "";
            Open();
            SqlCommand cmdLoad = new SqlCommand();
            cmdLoad.CommandType = CommandType.StoredProcedure;
            cmdLoad.Connection = conn;
            cmdLoad.CommandTimeout = 90;
            cmdLoad.CommandText = spName;
            SqlCommandBuilder.DeriveParameters(cmdLoad);
            for (int i = 0; i < ls.Count; i++)
            {
                cmdLoad.Parameters[i + 1].Value = ls[i] == null ? DBNull.Value : ls[i];

                //TableType的參數不能判斷那一個DB 所以要指定YOURDBNAME.DBO.TABLE_NAME
                if (cmdLoad.Parameters[i + 1].SqlDbType == SqlDbType.Structured)
                {
                    string typeName = cmdLoad.Parameters[i + 1].TypeName;
                    int indexTypeName = typeName.IndexOf(".");
                    if (indexTypeName != -1)
                    {
                        typeName = typeName.Substring(indexTypeName + 1);
                        if (typeName.Contains("."))
                            cmdLoad.Parameters[i + 1].TypeName = typeName;
                    }
                }
            }
            try
            {
                mReturn = cmdLoad.ExecuteScalar().ToString();
            }
            catch
            {
                mReturn = "";
            }
            finally
            {
                Close();
            }
            return mReturn;
        }

        /// <summary>
        /// Positional stored procedure call that returns every result set. Here Open and
        /// DeriveParameters sit inside the try, so any error, including an ls longer than the
        /// parameter list, yields null and the connection is still closed.
        /// </summary>
        public DataSet funDataSet_SPExecuteNonQuery(List<object> ls, string spName)
        {
            DataSet ds = null;
            try
            {
                Open();
                SqlCommand cmdLoad = new SqlCommand();
                cmdLoad.CommandType = CommandType.StoredProcedure;
                cmdLoad.Connection = conn;
                cmdLoad.CommandText = spName;
                cmdLoad.CommandTimeout = 600;
                SqlCommandBuilder.DeriveParameters(cmdLoad);
                for (int i = 0; i < ls.Count; i++)
                {
                    cmdLoad.Parameters[i + 1].Value = ls[i] == null ? DBNull.Value : ls[i];

                    //TableType的參數不能判斷那一個DB 所以要指定YOURDBNAME.DBO.TABLE_NAME
                    if (cmdLoad.Parameters[i + 1].SqlDbType == SqlDbType.Structured)
                    {
                        string typeName = cmdLoad.Parameters[i + 1].TypeName;
                        int indexTypeName = typeName.IndexOf(".");
                        if (indexTypeName != -1)
                        {
                            typeName = typeName.Substring(indexTypeName + 1);
                            if (typeName.Contains("."))
                                cmdLoad.Parameters[i + 1].TypeName = typeName;
                        }
                    }
                }
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmdLoad;
                ds = new DataSet();
                da.Fill(ds);
            }
            catch (Exception)
            {
                ds = null;
            }
            finally
            {
                Close();
            }

            return ds;
        }
        /// <summary>
        /// 傳回第一個DataTable
        /// </summary>
        /// <param name="ls"></param>
        /// <param name="spName"></param>
        /// <returns></returns>
        public DataTable funDataTable_SPExecuteNonQuery(List<object> ls, string spName)
        {
            DataTable dt = null;
            try
            {
                Open();
                SqlCommand cmdLoad = new SqlCommand();
                cmdLoad.CommandType = CommandType.StoredProcedure;
                cmdLoad.Connection = conn;
                cmdLoad.CommandText = spName;
                cmdLoad.CommandTimeout = 600;

                if (spName == Util.SP_GetDataGrid)
                {
                    SqlParameter sp = new SqlParameter("@ObjName", SqlDbType.NVarChar);
                    sp.Value = ls[0];
                    sp.Direction = ParameterDirection.Input;
                    cmdLoad.Parameters.Add(sp);

                    sp = new SqlParameter("@Columns", SqlDbType.NVarChar);
                    sp.Value = ls[1];
                    sp.Direction = ParameterDirection.Input;
                    cmdLoad.Parameters.Add(sp);

                    sp = new SqlParameter("@Where", SqlDbType.NVarChar);
                    sp.Value = ls[2];
                    sp.Direction = ParameterDirection.Input;
                    cmdLoad.Parameters.Add(sp);
                }
                else
                {

                    SqlCommandBuilder.DeriveParameters(cmdLoad);
                    for (int i = 0; i < ls.Count; i++)
                    {
                        cmdLoad.Parameters[i + 1].Value = ls[i] == null ? DBNull.Value : ls[i];

                        //TableType的參數不能判斷那一個DB 所以要指定YOURDBNAME.DBO.TABLE_NAME
                        if (cmdLoad.Parameters[i + 1].SqlDbType == SqlDbType.Structured)
                        {
                            string typeName = cmdLoad.Parameters[i + 1].TypeName;
                            int indexTypeName = typeName.IndexOf(".");
                            if (indexTypeName != -1)
                            {
                                typeName = typeName.Substring(indexTypeName + 1);
                                if (typeName.Contains("."))
                                    cmdLoad.Parameters[i + 1].TypeName = typeName;
                            }
                        }
                    }
                }
                DataSet ds = new DataSet();
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmdLoad;
                da.Fill(ds);
                // A procedure with no result set leaves the DataSet without tables, so this index
                // throws and the method returns null.
                dt = ds.Tables[0];
            }
            catch (Exception)
            {
                dt = null;
            }
            finally
            {
                Close();
            }

            return dt;

        }

        public DataTable funDataTable_SPExecuteNonQuery(List<object> ls, string spName, string ReturnName, ref Object ReturnValue)
        {
            DataTable dt = null;
            try
            {
                Open();
                SqlCommand cmdLoad = new SqlCommand(spName, conn);
                cmdLoad.CommandTimeout = 600;
                cmdLoad.CommandType = CommandType.StoredProcedure;
                if (spName == Util.SP_GetGridPages)
                {
                    SqlParameter sp = new SqlParameter("@Tables", SqlDbType.NVarChar);
                    sp.Value = ls[0];
                    sp.Direction = ParameterDirection.Input;
                    cmdLoad.Parameters.Add(sp);

                    sp = new SqlParameter("@ColName", SqlDbType.NVarChar);
                    sp.Value = ls[1];
                    sp.Direction = ParameterDirection.Input;
                    cmdLoad.Parameters.Add(sp);

                    sp = new SqlParameter("@Fields", SqlDbType.NVarChar);
                    sp.Value = ls[2];
                    sp.Direction = ParameterDirection.Input;
                    cmdLoad.Parameters.Add(sp);

                    sp = new SqlParameter("@Pageindex", SqlDbType.Int);
                    sp.Value = ls[3];
                    sp.Direction = ParameterDirection.Input;
                    cmdLoad.Parameters.Add(sp);

                    sp = new SqlParameter("@PageSize", SqlDbType.Int);
                    sp.Value = ls[4];
                    sp.Direction = ParameterDirection.Input;
                    cmdLoad.Parameters.Add(sp);

                    sp = new SqlParameter("@Filter", SqlDbType.NVarChar);
                    sp.Value = ls[5];
                    sp.Direction = ParameterDirection.Input;
                    cmdLoad.Parameters.Add(sp);

                    sp = new SqlParameter("@Sort", SqlDbType.NVarChar);
                    sp.Value = ls[6];
                    sp.Direction = ParameterDirection.Input;
                    cmdLoad.Parameters.Add(sp);

                    sp = new SqlParameter("@SQLCont", SqlDbType.NVarChar);
                    sp.Value = ls[7];
                    sp.Direction = ParameterDirection.Input;
                    cmdLoad.Parameters.Add(sp);

                    // ls must hold nine items, ls[8] included, or this indexing throws and the
                    // method returns null.
                    sp = new SqlParameter("@TotalCount", SqlDbType.Int);
                    sp.Value = ls[8];
                    sp.Direction = ParameterDirection.Output;
                    cmdLoad.Parameters.Add(sp);

                }
                else
                {
                    SqlCommandBuilder.DeriveParameters(cmdLoad);
                    for (int i = 0; i < ls.Count; i++)
                    {
                        cmdLoad.Parameters[i + 1].Value = ls[i] == null ? DBNull.Value : ls[i];

                        //TableType的參數不能判斷那一個DB 所以要指定YOURDBNAME.DBO.TABLE_NAME
                        if (cmdLoad.Parameters[i + 1].SqlDbType == SqlDbType.Structured)
                        {
                            string typeName = cmdLoad.Parameters[i + 1].TypeName;
                            int indexTypeName = typeName.IndexOf(".");
                            if (indexTypeName != -1)
                            {
                                typeName = typeName.Substring(indexTypeName + 1);
                                if (typeName.Contains("."))
                                    cmdLoad.Parameters[i + 1].TypeName = typeName;
                            }
                        }
                    }
                }

                 DataSet ds = new DataSet();
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmdLoad;
                da.Fill(ds);
                dt = ds.Tables[0];
                // Output values are available only after the reader used by the fill has been
                // closed, so this read must stay after Fill. A name missing from the collection
                // throws, which leaves ReturnValue unchanged and returns null.
                ReturnValue = cmdLoad.Parameters["@" + ReturnName].Value.ToString();
            }
            catch (Exception)
            {
                dt = null;
            }
            finally
            {
                Close();
            }

            return dt;

        }
    }
}
