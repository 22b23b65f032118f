/*
 * Static, process-wide connection settings shared by every DWSPlcSK. Changing them affects any
 * client created later, so code that sets them, like the tests, cannot run in parallel.
 */
using System;

namespace SYRAREL.DWS.Cfg
{
    /// <summary>
    /// Plc连接配置，创建DWSPlcSK之前设置
    /// </summary>
    public static class PlcCfg
    {
        /// <summary>
        /// Plc的IP地址
        /// </summary>
        public static String IPAddress
        {
            get { return _ipaddress; }
            set { _ipaddress = value; }
        }

        /// <summary>
        /// Plc的端口
        /// </summary>
        public static ushort PortUInt16
        {
            get { return _port; }
            set { _port = value; }
        }

        /// <summary>
        /// Plc的从站地址
        /// </summary>
        public static ushort SlaveAddressUInt16
        {
            get { return _slaveaddress; }
            set { _slaveaddress = value; }
        }

        /// <summary>
        /// The defaults are the local host, 502 (the standard Modbus TCP port) and slave address 1,
        /// so only the port needs setting against a loopback PLC.
        /// </summary>
        private static String _ipaddress = "127.0.0.1";
        private static ushort _port = 502;
        private static ushort _slaveaddress = 1;
    }
}
