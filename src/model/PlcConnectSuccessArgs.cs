/*
 * Event data for PlcConnectSuccessEvent. The defaults are 0 and an empty string, so Mess starts
 * non-null, and the tests expect Status 1 after a successful open.
 */
using System;

namespace DwsPlc.model
{
    /// <summary>
    /// 连接成功后传递的参数
    /// </summary>
    public class PlcConnectSuccessArgs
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
        /// 连接信息
        /// </summary>
        public String Mess
        {
            get { return _mess; }
            set { _mess = value; }
        }

        private int _status = 0;
        private String _mess = "";
    }
}
