// DwsPlc's example, used as a DWS program uses it: example IP PORT DELAY; then type 6 (release), 3 (reject), q.
using DwsPlc;
using SYRAREL.DWS.Cfg;

// Static config must be set before DWSPlcSK is built. The arguments are IP, port and delay, and a
// missing or non-numeric argument throws at startup.
PlcCfg.IPAddress = args[0];
PlcCfg.PortUInt16 = ushort.Parse(args[1]);
DwsDefCfg.PlcDodelayTimeInt32 = int.Parse(args[2]);
DWSPlcSK plc = new DWSPlcSK();
plc.PlcConnectSuccessEvent += (s, e) => Console.WriteLine($"PlcConnectSuccessEvent Status={e.Status} Mess={e.Mess}");
plc.PlcConnectErrorEvent += (s, e) => Console.WriteLine($"PlcConnectErrorEvent Status={e.Status} ErrorCode={e.ErrorCode} ErrorMess={e.ErrorMess}");
plc.PlcSendExpressInEvent += (s, e) => Console.WriteLine($"PlcSendExpressInEvent Status={e.Status} Mess={e.Mess}");
plc.PlcResetEven += (s, e) => Console.WriteLine($"PlcResetEven Status={e.Status} Code={e.Code} Mess={e.Mess}");
plc.DwsSendDataOKEvent += (s, e) => Console.WriteLine($"DwsSendDataOKEvent Status={e.Status}");
// If the connection fails, the program returns without calling ClosePlc.
if (!plc.OpenPlc())
{
    return;
}
// The loop ends on "q" or at end of input. Only 6 (release) and 3 (reject) are passed on, and the
// tests expect each to reach register 0.
for (String line; (line = Console.ReadLine()) != null && line != "q";)
{
    if (line == "6" || line == "3")
    {
        plc.plcTemp = int.Parse(line);
    }
}
plc.ClosePlc();
