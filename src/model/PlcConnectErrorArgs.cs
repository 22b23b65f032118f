/*
 * Carries connection-failure details from DWSPlcSK to PlcConnectErrorEvent handlers. Status
 * separates a failed open, a dropped link and a close.
 */
using System;

namespace DwsPlc.model
{
    /// <summary>
    /// 连接失败后传递的参数
    /// </summary>
    public class PlcConnectErrorArgs
    {
        /// <summary>
        /// 连接状态
        /// </summary>
        public int Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// 连接错误代码
        /// </summary>
        public String ErrorCode
        {
            get { return _errcode; }
            set { _errcode = value; }
        }

        /// <summary>
        /// 连接错误信息
        /// </summary>
        public String ErrorMess
        {
            get { return _errmess; }
            set { _errmess = value; }
        }


        /// <summary>
        /// With these defaults, a property never set reads as 0 or an empty string rather than
        /// null.
        /// </summary>
        private int _status = 0;
        private String _errcode = "";
        private String _errmess = "";
    }
}
