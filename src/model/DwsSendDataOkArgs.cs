/*
 * Carries the release decision to DwsSendDataOKEvent handlers. Status starts at 0, which is
 * neither release nor reject.
 */
namespace DwsPlc.model
{
    /// <summary>
    /// DWS发送是否允许放行传递的参数
    /// </summary>
    public class DwsSendDataOkArgs
    {
        /// <summary>
        /// 放行状态：6确认放行，3拒绝放行
        /// </summary>
        public int Status
        {
            get { return _status; }
            set { _status = value; }
        }

        private int _status = 0;
    }
}
