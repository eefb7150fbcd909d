/*
 * Wraps SQL Server stored-procedure calls and maps results onto objects by reflection. mProcDS
 * opens a connection from the shared static connection string, builds parameters with setProcParam
 * from a model object and a common object, fills a DataSet and hands back the @sVal and
 * @TotalQuery outputs through ref arguments. mProcDT narrows that result to its first table, and
 * mDT2List converts a DataTable into typed objects. Failures are caught and reported as a null
 * result plus a message instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

namespace MelreVo.LIB
{
    public class DbMsSQL
    {
        /// <summary>
        /// Holds the last exception message; mProcDS and mDT2List reset it to empty when they
        /// start.
        /// </summary>
        private static string _mSqlErrorMsg;
        public static string _mConString = "Password=YOUR_PASSWORD; Persist Security Info=True;User ID=YOUR_USER;Initial Catalog=POP_DB;Data Source=192.168.100.11,1433";

        public static void setConString(string Password, string UserID, string Database, string IP)
        {
            // Replaces the shared string used by every later mProcDS call. IP goes into Data
            // Source and may include a port after a comma.
            _mConString = "Password=" + Password + "; Persist Security Info=True;User ID=" + UserID + "; Initial Catalog=" + Database + "; Data Source=" + IP;
        }
        /// <summary>
        /// Returns null both when mProcDS failed and when the procedure produced no result set, so
        /// callers must check strError to tell the two apart.
        /// </summary>
        public static DataTable mProcDT(eSP procedure, object ModelField, object CommonField, ref string strError, ref int? TotalQuery)
        {
            DataSet result = mProcDS(procedure, ModelField, CommonField, ref strError, ref TotalQuery);
            if (result == null) return null;
            if (result.Tables.Count == 0) return null;
            return result.Tables[0];
        }

        public static DataSet mProcDS(eSP procedure, object ModelField, object CommonField, ref string strError, ref int? TotalQuery)
        {
            try
            {
                _mSqlErrorMsg = "";

                SqlConnection Conn = new SqlConnection();
                Conn.ConnectionString = _mConString;
                Conn.Open();

                // The enum member's name is the procedure name: eSP.SP_COUNT runs SP_COUNT.
                SqlDataAdapter adapter = new SqlDataAdapter(procedure.ToString(), Conn);
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                foreach (SqlParameter param in setProcParam(ModelField, CommonField))
                {
                    adapter.SelectCommand.Parameters.Add(param);
                }

                DataSet result = new DataSet();
                adapter.Fill(result);
                // Output values can be read only after Fill has consumed the results.
                strError = adapter.SelectCommand.Parameters["@sVal"].Value.ToString();

                TotalQuery = Convert.ToInt32(adapter.SelectCommand.Parameters["@TotalQuery"].Value);

                Conn.Close();
                return result;
            }
            catch (Exception ex)
            {
                // Any failure lands here, including a connection error or an error raised by the
                // procedure. strError gets the message and the caller receives null.
                strError = "Exception :" + ex.Message;
                _mSqlErrorMsg = "Exception :" + ex.Message;
                return null;
            }

        }

        /// <summary>
        /// Parameters are ordered as model properties, then common properties, then the two
        /// outputs. Value-type properties such as int or DateTime are never null, so they are
        /// always sent, while null strings are left out.
        /// </summary>
        public static List<SqlParameter> setProcParam(object ModelField, object CommonField = null)
        {
            List<SqlParameter> lstParams = new List<SqlParameter>();

            if (ModelField != null)
            {
                foreach (PropertyInfo pi in ModelField.GetType().GetProperties())
                {
                    var val = pi.GetValue(ModelField, null);
                    if (val != null)
                        lstParams.Add(new SqlParameter("@" + pi.Name, val));
                }

            }
            if (CommonField != null)
            {
                foreach (PropertyInfo pi in CommonField.GetType().GetProperties())
                {
                    var val = pi.GetValue(CommonField, null);
                    if (val != null)
                        lstParams.Add(new SqlParameter("@" + pi.Name, val));
                }
            }

            var TotalQuery = new SqlParameter("@TotalQuery", SqlDbType.Int);
            TotalQuery.Direction = ParameterDirection.Output;

            var sVal = new SqlParameter("@sVal", SqlDbType.VarChar, 200);
            sVal.Direction = ParameterDirection.Output;

            lstParams.Add(TotalQuery);
            lstParams.Add(sVal);

            return lstParams;
        }

        private static T GetNewObject<T>()
        {
            try
            {
                // T needs a public parameterless constructor. Without one, GetConstructor returns
                // null, Invoke throws, and default(T) is returned.
                return (T)typeof(T).GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
            }
            catch (Exception ex)
            {
                _mSqlErrorMsg = "Exception :" + ex.Message;
                return default(T);
            }
        }

        /// <summary>
        /// Only properties whose names match a column are set, and DBNull cells leave a property at
        /// its default. Any exception, such as a failed conversion, discards the whole list and
        /// returns null.
        /// </summary>
        public static List<T> mDT2List<T>(DataTable dt)
        {
            try
            {
                _mSqlErrorMsg = "";

                List<T> list = new List<T>();
                foreach (DataRow dr in dt.Rows)
                {
                    T obj = GetNewObject<T>();

                    foreach (PropertyInfo pi in obj.GetType().GetProperties())
                    {
                        string s = pi.Name;
                        if (dr.Table.Columns.IndexOf(s) > -1)
                        {
                            if (dr[s] != DBNull.Value)
                            {
                                Type t;
                                // For a nullable property the underlying type is the target: an
                                // int? property with a column value of 7 is set through
                                // Convert.ChangeType(7, typeof(int)).
                                if (pi.PropertyType.GetGenericArguments().Count() > 0)
                                    t = pi.PropertyType.GetGenericArguments()[0];
                                else t = pi.PropertyType;
                                pi.SetValue(obj, Convert.ChangeType(dr[s], t), null);
                            }
                        }
                    }
                    list.Add(obj);
                }

                return list;
            }
            catch (Exception ex)
            {
                _mSqlErrorMsg = "Exception :" + ex.Message;
                return null;
            }
        }
    }
}
