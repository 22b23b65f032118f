/*
 * Wraps a Plc object for a parcel-sorting line and turns its Modbus TCP register traffic into .NET
 * events. The constructor routes the Plc's error and receive callbacks to private handlers.
 * OpenPlc connects and writes a delay setting, and ClosePlc tears the connection down. The receive
 * handler polls registers 6 and 7 for reset and parcel-in signals, and writes a release decision
 * to register 0 when the public plcTemp field holds 6 or 3. PlcConnectErrorEvent carries Status -1
 * for a failed open, -2 for a dropped link and 0 for a deliberate close.
 */
using EquipmentFoundations;
using SYRAREL.DWS.Cfg;
using DwsPlc.model;
using System;
using System.Threading;

namespace DwsPlc
{
    /// <summary>
    /// SK包裹分拣Plc协议
    /// </summary>
    public class DWSPlcSK
    {
        private Plc plc;
        /// <summary>
        /// Both flags are set from the connect result and cleared together in ClosePlc.
        /// </summary>
        private Boolean isOpenPlc = false;//是否打开Plc
        private Boolean isConnect = false;//是否连接

        /// <summary>
        /// 连接Plc成功委托
        /// </summary>
        public delegate void PlcConnectSuccessEventHandler(object sender, PlcConnectSuccessArgs e);
        /// <summary>
        /// 连接Plc成功事件
        /// </summary>
        public event PlcConnectSuccessEventHandler PlcConnectSuccessEvent;

        /// <summary>
        /// 连接Plc失败委托
        /// </summary>
        public delegate void PlcConnectErrorEventHandler(object sender, PlcConnectErrorArgs e);
        /// <summary>
        /// 连接Plc失败事件
        /// </summary>
        public event PlcConnectErrorEventHandler PlcConnectErrorEvent;

        /// <summary>
        /// 是否快递进委托
        /// </summary>
        public delegate void PlcSendExpressInEventHandler(object sender, PlcExpressInArgs e);
        /// <summary>
        /// 是否快递进事件
        /// </summary>
        public event PlcSendExpressInEventHandler PlcSendExpressInEvent;

        /// <summary>
        /// 设备复位委托
        /// </summary>
        public delegate void PlcResetEventHandler(object sender, PlcResetArgs e);
        /// <summary>
        /// 设备复位事件
        /// </summary>
        public event PlcResetEventHandler PlcResetEven;

        /// <summary>
        /// DWS发送格口码委托
        /// </summary>
        public delegate void DwsSendLatticeMessEventHandler(object sender, DwsSendMessArgs e);
        /// <summary>
        /// DWS发送格口码事件
        /// </summary>
        public event DwsSendLatticeMessEventHandler DwsSendLatticeMessEvent;

        /// <summary>
        /// DWS发送是否允许放行委托
        /// </summary>
        public delegate void DwsSendDataOKEventHandler(object sender, DwsSendDataOkArgs e);
        /// <summary>
        /// DWS发送是否允许放行事件
        /// </summary>
        public event DwsSendDataOKEventHandler DwsSendDataOKEvent;



        /// <summary>
        /// DWSPlcSK构造函数
        /// </summary>
        public DWSPlcSK()
        {
            // Only the constructor assigns plc, so one Plc instance serves every OpenPlc and
            // ClosePlc call; its callbacks are attached before PlcInitialization runs.
            plc = new Plc();
            plc.PlcErrorMessage += MyPlc_PlcErrorMessage;//Plc异常通知
            plc.ModbusTcpReceiveLogic += MyPlc_ModbusTcpReceiveLogic;//Plc接收逻辑
            plc.PlcInitialization(0, 5000);
        }

        /// <summary>
        /// Command for the next receive pass: 0 polls, 6 allows release and 3 refuses it. This
        /// class only ever resets it to 0, so 6 and 3 have to be written through this public field;
        /// any other value makes the handler do nothing.
        /// </summary>
        public int plcTemp = 0;
        /// <summary>
        /// Plc接收逻辑
        /// </summary>
        private void MyPlc_ModbusTcpReceiveLogic()
        {
            // Each call takes one action. A release decision is sent once, then plcTemp returns to
            // 0 so the following call polls again. For example, plcTemp = 3 writes 3 to register
            // 0, raises DwsSendDataOKEvent with Status 3, and the next call reads registers.
            switch (plcTemp)
            {
                case 0://读取PLC信号
                    // Reads registers 0 to 9, and the checks on indices 6 and 7 depend on this
                    // 10-register window. The read is started with a Begin call, and the buffer is
                    // inspected after a 10 ms pause.
                    plc.myTcp.BeginReadHoldingRegister(PlcCfg.SlaveAddressUInt16, 0, 10);
                    Thread.Sleep(10);
                    if (plc.myTcp.ReadWordValue[7] == 1)//Plc上位机复位信号
                    {
                        // Writing 2 over the 1 acknowledges the reset before the event is raised,
                        // so a later poll that reads 2 skips it.
                        plc.myTcp.BeginWriteSingleRegister(PlcCfg.SlaveAddressUInt16, 7, 2);
                        tarPlcResetEven(new PlcResetArgs { Status = 1, Code = "1", Mess = "复位信号" });
                    }
                    // This is checked independently of the reset signal, so one poll can raise
                    // both events, with reset first.
                    if (plc.myTcp.ReadWordValue[6] == 1)//Plc快递进信号
                    {
                        plc.myTcp.BeginWriteSingleRegister(PlcCfg.SlaveAddressUInt16, 6, 2);
                        tarPlcSendExpressInEvent(new PlcExpressInArgs { Status = 1, Mess = "Plc货进信号。。。。" });
                    }
                    break;
                case 6://确认放行
                    plc.myTcp.BeginWriteSingleRegister(PlcCfg.SlaveAddressUInt16, 0, 6);
                    tarDwsSendDataOKEvent(new DwsSendDataOkArgs { Status = 6 });
                    plcTemp = 0;
                    break;
                case 3://拒绝放行
                    plc.myTcp.BeginWriteSingleRegister(PlcCfg.SlaveAddressUInt16, 0, 3);
                    tarDwsSendDataOKEvent(new DwsSendDataOkArgs { Status = 3 });
                    plcTemp = 0;
                    break;
            }
        }

        /// <summary>
        /// 创建Plc连接
        /// </summary>
        /// <param name="mess">错误信息</param>
        /// <returns></returns>
        private bool CreatePlcConnect(out string mess)
        {
            // A result of 0 means success. Any other value counts as failure, and no detail is
            // passed on.
            if (plc.OpenPlc(PlcCfg.IPAddress, PlcCfg.PortUInt16, 2, 50) == 0)
            {
                mess = "连接PLC成功";
                isConnect = true;
                // Sends the configured delay to register 5 on each successful connect. The cast
                // keeps only the low 16 bits, so 40000 would be written as -25536.
                plc.myTcp.BeginWriteSingleRegister(PlcCfg.SlaveAddressUInt16, 5, (short)DwsDefCfg.PlcDodelayTimeInt32);
            }
            else
            {
                mess = "连接PLC失败";
                isConnect = false;
            }
            return isConnect;
        }

        /// <summary>
        /// Plc异常通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyPlc_PlcErrorMessage(object sender, XD_BasicCommunication.ErrorMessageEventArgs e)
        {
            // Only error ID -2 becomes a connection-error event, and every other ID is dropped
            // here.
            if (e.ErrorID == -2)//网线断掉或者Plc异常断开
            {
                tarPlcConnectErrorEvent(new PlcConnectErrorArgs { Status = -2, ErrorCode = "-2", ErrorMess = "PLC异常断开: " + e.Message });
            }
        }


        /// <summary>
        /// 连接Plc成功事件
        /// </summary>
        /// <param name="e"></param>
        private void tarPlcConnectSuccessEvent(PlcConnectSuccessArgs e)
        {
            // Every tar* helper follows this pattern: it raises the event with a null sender and
            // does nothing when no handler is subscribed.
            if (PlcConnectSuccessEvent != null)
            {
                PlcConnectSuccessEvent(null, e);
            }
        }

        /// <summary>
        /// 连接Plc失败事件
        /// </summary>
        /// <param name="e"></param>
        private void tarPlcConnectErrorEvent(PlcConnectErrorArgs e)
        {
            if (PlcConnectErrorEvent != null)
            {
                PlcConnectErrorEvent(null, e);
            }
        }

        /// <summary>
        /// Plc是否可以快递进
        /// </summary>
        /// <param name="e"></param>
        private void tarPlcSendExpressInEvent(PlcExpressInArgs e)
        {
            if (PlcSendExpressInEvent != null)
            {
                PlcSendExpressInEvent(null, e);
            }
        }

        /// <summary>
        /// Plc是否复位
        /// </summary>
        /// <param name="e"></param>
        private void tarPlcResetEven(PlcResetArgs e)
        {
            if (PlcResetEven != null)
            {
                PlcResetEven(null, e);
            }
        }

        /// <summary>
        /// DWS发送格口码
        /// </summary>
        /// <param name="e"></param>
        private void tarDwsSendLatticeMessEvent(DwsSendMessArgs e)
        {
            if (DwsSendLatticeMessEvent != null)
            {
                DwsSendLatticeMessEvent(null, e);
            }
        }

        /// <summary>
        /// DWS发送允许放行
        /// </summary>
        /// <param name="e"></param>
        private void tarDwsSendDataOKEvent(DwsSendDataOkArgs e)
        {
            if (DwsSendDataOKEvent != null)
            {
                DwsSendDataOKEvent(null, e);
            }
        }



        /// <summary>
        /// 打开Plc连接
        /// </summary>
        /// <returns>是否打开Plc连接</returns>
        public Boolean OpenPlc()
        {
            String mess = "";
            // The result is reported both as the return value and as one event: Status 1 on
            // success, or Status -1 with the failure text.
            isOpenPlc = CreatePlcConnect(out mess);
            if (isOpenPlc)
            {
                tarPlcConnectSuccessEvent(new PlcConnectSuccessArgs { Status = 1, Mess = mess });
            }
            else
            {
                tarPlcConnectErrorEvent(new PlcConnectErrorArgs { Status = -1, ErrorMess = mess });
            }
            return isOpenPlc;
        }



        /// <summary>
        /// 关闭Plc连接
        /// </summary>
        /// <returns>是否关闭Plc连接</returns>
        public bool ClosePlc()
        {
            // Flags are cleared first and any exception from plc.ClosePlc is swallowed, so the
            // close notification below is always raised.
            isOpenPlc = false;
            isConnect = false;
            Thread.Sleep(80);
            try
            {
                plc.ClosePlc();
            }
            catch
            {

            }
            // A deliberate close goes out through the error event with Status 0, which sets it
            // apart from -1 and -2.
            tarPlcConnectErrorEvent(new PlcConnectErrorArgs { Status = 0, ErrorCode = "", ErrorMess = "PLC关闭成功" });
            // isOpenPlc was set to false above, so this always returns true.
            return !isOpenPlc;
        }

    }
}
