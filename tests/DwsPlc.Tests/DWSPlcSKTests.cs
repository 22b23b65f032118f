using System.Collections.Concurrent;
using DwsPlc.model;
using PlcSimulator;
using SYRAREL.DWS.Cfg;

namespace DwsPlc.Tests
{
    /// <summary>
    /// DWSPlcSK against the PLC stand-in; PlcCfg is static, so these run one at a time.
    /// </summary>
    public class DWSPlcSKTests : IDisposable
    {
        private readonly PlcServer server = new PlcServer(0);
        private readonly BlockingCollection<object> events = new BlockingCollection<object>();
        private readonly DWSPlcSK plc;

        public DWSPlcSKTests()
        {
            PlcCfg.PortUInt16 = (ushort)server.Port;
            // 300 is the value OpenPlcConnectsAndWritesTheDelay later expects in register 5.
            DwsDefCfg.PlcDodelayTimeInt32 = 300;
            plc = new DWSPlcSK();
            plc.PlcConnectSuccessEvent += (s, e) => events.Add(e);
            plc.PlcConnectErrorEvent += (s, e) => events.Add(e);
            plc.PlcSendExpressInEvent += (s, e) => events.Add(e);
            plc.PlcResetEven += (s, e) => events.Add(e);
            plc.DwsSendDataOKEvent += (s, e) => events.Add(e);
        }

        public void Dispose()
        {
            plc.ClosePlc();
            server.Stop();
        }

        private T Next<T>()
        {
            // Waits up to 5 s. A missing event fails the test, and an event of another type fails
            // in IsType instead of being skipped.
            Assert.True(events.TryTake(out object e, 5000), "no event within 5 s");
            return Assert.IsType<T>(e);
        }

        private static void Until(Func<Boolean> condition)
        {
            Assert.True(SpinWait.SpinUntil(condition, 5000));
        }

        private void Open()
        {
            Assert.True(plc.OpenPlc());
            Assert.Equal(1, Next<PlcConnectSuccessArgs>().Status);
        }

        [Fact]
        public void OpenPlcConnectsAndWritesTheDelay()
        {
            Open();
            Until(() => server.Registers[5] == 300);
        }

        [Fact]
        public void OpenPlcFailsWithNoPlcListening()
        {
            // Stopping the listener first leaves nothing on the port, so the connect must fail
            // with status -1 and an error event.
            server.Stop();
            Assert.False(plc.OpenPlc());
            PlcConnectErrorArgs e = Next<PlcConnectErrorArgs>();
            Assert.Equal(-1, e.Status);
            Assert.Equal("连接PLC失败", e.ErrorMess);
        }

        [Fact]
        public void ParcelInIsRaisedAndAcknowledged()
        {
            Open();
            // The test writes the register directly, as the PLC would, and expects the client to
            // raise the event and write 2 back as the acknowledgement.
            server.Registers[6] = 1;
            Assert.Equal(1, Next<PlcExpressInArgs>().Status);
            Until(() => server.Registers[6] == 2);
        }

        [Fact]
        public void ResetRequestIsRaisedAndAcknowledged()
        {
            Open();
            server.Registers[7] = 1;
            Assert.Equal("1", Next<PlcResetArgs>().Code);
            Until(() => server.Registers[7] == 2);
        }

        [Fact]
        public void ReleaseAndRejectAreWrittenToRegister0()
        {
            Open();
            foreach (int code in new[] { 6, 3 })
            {
                plc.plcTemp = code;
                Assert.Equal(code, Next<DwsSendDataOkArgs>().Status);
                // Also waits for plcTemp to return to 0, so the second code starts from a cleared
                // request.
                Until(() => server.Registers[0] == code && plc.plcTemp == 0);
            }
        }

        [Fact]
        public void LostLinkIsReported()
        {
            Open();
            // Closing the server's sockets acts as a pulled cable, and the lost link is expected
            // as status -2 with code "-2".
            server.Drop();
            PlcConnectErrorArgs e = Next<PlcConnectErrorArgs>();
            Assert.Equal(-2, e.Status);
            Assert.Equal("-2", e.ErrorCode);
        }

        [Fact]
        public void ClosePlcReportsTheCloseAndNoLostLink()
        {
            Open();
            Assert.True(plc.ClosePlc());
            PlcConnectErrorArgs e = Next<PlcConnectErrorArgs>();
            Assert.Equal(0, e.Status);
            Assert.Equal("PLC关闭成功", e.ErrorMess);
            // A further 500 ms of silence checks that closing raises no lost-link error as well.
            Assert.False(events.TryTake(out object _, 500), "an event after the close");
        }
    }
}
