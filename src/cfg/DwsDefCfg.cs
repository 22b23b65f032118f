/*
 * Holds a process-wide delay default, shared by every DWSPlcSK, that stays 0 unless set.
 */
namespace SYRAREL.DWS.Cfg
{
    /// <summary>
    /// DWS默认配置，创建DWSPlcSK之前设置
    /// </summary>
    public static class DwsDefCfg
    {
        /// <summary>
        /// Plc延时时间，连接后写入寄存器5
        /// </summary>
        public static int PlcDodelayTimeInt32
        {
            get { return _plcdodelaytime; }
            set { _plcdodelaytime = value; }
        }

        private static int _plcdodelaytime = 0;
    }
}
