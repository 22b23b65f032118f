namespace DwsPlc.model
{
    /// <summary>
    /// DWS发送格口码传递的参数
    /// </summary>
    public class DwsSendMessArgs
    {
    }
}
