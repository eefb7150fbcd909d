/*
 * Property bags that carry data to and from stored procedures. DbMsSQL.setProcParam turns each
 * non-null public property into a parameter named "@" plus the property name, and mDT2List fills
 * properties from result columns with matching names, so renaming a property changes the parameter
 * or column it binds to.
 */
using System;

namespace MelreVo.ENTITIES
{
    public class PacketHeader
    {
        public string strCmd { get; set; }
        public string strPointNum { get; set; }
        public string strActive { get; set; }
        public string strTime { get; set; }
        public string strDataLen { get; set; }
        public string strData { get; set; }
        public string strCount { get; set; }
        public string strIP { get; set; }
    }

    internal class Common
    {
        /// <summary>
        /// Both stay null when DXProc.Set creates a Common, so setProcParam skips them and sends
        /// only its own output parameters with these names.
        /// </summary>
        public string TotalQuery { get; set; }
        public string sVal { get; set; }
    }

    /// <summary>
    /// COUNT 프로시져 
    /// </summary>
    public class PCOUNT
    {
        public int REC_NO { get; set; }
        public string Q78IP { get; set; }
        public string REC_DATE { get; set; }
        public string MAC_CODE { get; set; }
        public int LAMP_G { get; set; }
        public int LAMP_Y { get; set; }
        public int LAMP_R { get; set; }
        public TimeSpan CYCLE_TIME { get; set; }
        public int ITEM_COUNT { get; set; }
        public int TOTAL_COUNT { get; set; }
        public int CONFIRM_NO { get; set; }
    }
    /// <summary>
    /// 데이터 타입
    /// </summary>
    public class P_DATA
    {
        public string ip { get; set; }
        public int cnt { get; set; }        
        public int total_cnt { get; set; }
        public string plc_cd { get; set; }
        public DateTime cdt { get; set; }
    }
}
