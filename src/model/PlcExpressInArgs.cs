/*
 * Event data for PlcSendExpressInEvent. The tests raise it by setting register 6 to 1 and expect
 * Status 1; the defaults are 0 and an empty string.
 */
using System;

namespace DwsPlc.model
{
    /// <summary>
    /// Plc快递进信号传递的参数
    /// </summary>
    public class PlcExpressInArgs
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
        /// 信号信息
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
