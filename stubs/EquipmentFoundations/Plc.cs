// Stand-in for the maker's EquipmentFoundations library (not served by any registry): only what DwsPlc calls.
using System;
using System.Threading;
using XD_BasicCommunication;

namespace EquipmentFoundations
{
    /// <summary>
    /// A PLC reached over Modbus TCP, with a receive cycle raised on a background thread.
    /// </summary>
    public class Plc
    {
        /// <summary>
        /// The open connection; null until OpenPlc succeeds.
        /// </summary>
        public ModbusTcp myTcp;
        public event EventHandler<ErrorMessageEventArgs> PlcErrorMessage;
        public event Action ModbusTcpReceiveLogic;
        private int timeout = 5000;

        /// <summary>
        /// kind 0 is Modbus TCP, the only kind here; timeout (ms) is for connecting and for a reply.
        /// </summary>
        public void PlcInitialization(int kind, int timeout)
        {
            this.timeout = timeout;
        }

        /// <summary>
        /// Connects in up to tries attempts; on success starts the receive thread and the cycle,
        /// pause ms between one cycle's end and the next, and returns 0, else -1.
        /// </summary>
        public int OpenPlc(String ip, ushort port, int tries, int pause)
        {
            for (int i = 0; i < tries; i++)
            {
                ModbusTcp tcp = new ModbusTcp();
                if (tcp.Connect(ip, port, timeout, LinkLost))
                {
                    myTcp = tcp;
                    new Thread(() => Cycle(tcp, pause)) { IsBackground = true }.Start();
                    return 0;
                }
            }
            return -1;
        }

        /// <summary>
        /// Stops the cycle and closes the socket, with no PlcErrorMessage.
        /// </summary>
        public void ClosePlc()
        {
            myTcp?.Close();
        }

        private void Cycle(ModbusTcp tcp, int pause)
        {
            while (tcp.IsOpen)
            {
                try { ModbusTcpReceiveLogic?.Invoke(); } catch (Exception) { }
                Thread.Sleep(pause);
            }
        }

        private void LinkLost(String message)
        {
            try { PlcErrorMessage?.Invoke(this, new ErrorMessageEventArgs { ErrorID = -2, Message = message }); } catch (Exception) { }
        }
    }
}
