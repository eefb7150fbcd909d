/*
 * Runs a stored procedure for one entity, returning 1 on success or 0 on failure and logging any
 * error text; the rows the procedure returns are discarded.
 */
using System;

namespace MelreVo.LIB
{
     public static class DXProc
     {
        public static int Set<T>(eSP esp, T item)
        {
            try
            {
                string strErr = string.Empty;
                int? TotalQuery = 0;

                ENTITIES.Common _common = new ENTITIES.Common();
                DbMsSQL.mProcDT(esp, item, _common, ref strErr, ref TotalQuery);

                // Holds the @sVal output or an "Exception :" message from mProcDS; a DBNull output
                // becomes an empty string and counts as success.
                if (strErr != "")
                {
                    DXMainWindow.lp_errorlog.Write("프로시져 SET ERROR: " + strErr);
                    return 0;
                }

                return 1;
            }
            catch (Exception ex)
            {
                DXMainWindow.lp_errorlog.Write("프로시져 EXCEPTION: " + ex.Message);
                return 0;
            }

        }

     }
}
