/*
 * Event data for PlcResetEven. Code is text rather than a number, and the tests expect "1" after
 * setting register 7 to 1. All three values start non-null, at 0 and empty strings.
 */
using System;

namespace DwsPlc.model
{
    /// <summary>
    /// Plc复位信号传递的参数
    /// </summary>
    public class PlcResetArgs
    {
        /// <summary>
        /// 信号状态
        /// </summary>
        public int Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// 信号代码
        /// </summary>
        public String Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// 信号信息
        /// </summary>
        public String Mess
        {
            get { return _mess; }
            set { _mess = value; }
        }

        private int _status = 0;
        private String _code = "";
        private String _mess = "";
    }
}
