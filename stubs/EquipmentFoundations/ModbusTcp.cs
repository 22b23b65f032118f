// Stand-in for the maker's XD_BasicCommunication library (not served by any registry): only what DwsPlc calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace XD_BasicCommunication
{
    /// <summary>
    /// A Modbus TCP client: requests are sent at once, replies are read on a receive thread.
    /// </summary>
    public class ModbusTcp
    {
        /// <summary>
        /// Holding register values from read replies, indexed by register address.
        /// </summary>
        public short[] ReadWordValue = new short[65536];
        private readonly TcpClient client = new TcpClient();
        private readonly Dictionary<ushort, ushort> pending = new Dictionary<ushort, ushort>();//transaction id -> start address
        private NetworkStream stream;
        private Action<String> lost;
        private ushort transaction = 0;
        private DateTime waitingSince;
        private int timeout;
        private int closed = 0;

        internal Boolean IsOpen
        {
            get { return closed == 0; }
        }

        internal Boolean Connect(String ip, ushort port, int timeout, Action<String> lost)
        {
            try
            {
                if (client.ConnectAsync(ip, port).Wait(timeout))
                {
                    this.timeout = timeout;
                    this.lost = lost;
                    client.ReceiveTimeout = timeout;
                    stream = client.GetStream();
                    new Thread(Receive) { IsBackground = true }.Start();
                    return true;
                }
            }
            catch (Exception) { }
            client.Close();
            return false;
        }

        /// <summary>
        /// Sends function 03; the reply's values go to ReadWordValue[start + i].
        /// </summary>
        public void BeginReadHoldingRegister(ushort slave, ushort start, ushort count)
        {
            Send(slave, 3, start, count);
        }

        /// <summary>
        /// Sends function 06.
        /// </summary>
        public void BeginWriteSingleRegister(ushort slave, ushort address, short value)
        {
            Send(slave, 6, address, (ushort)value);
        }

        internal void Close()
        {
            Interlocked.Exchange(ref closed, 1);
            client.Close();
        }

        private void Send(ushort slave, byte function, ushort address, ushort value)
        {
            try
            {
                lock (pending)
                {
                    if (pending.Count == 0)
                    {
                        waitingSince = DateTime.Now;
                    }
                    pending[++transaction] = address;
                    byte[] frame = { (byte)(transaction >> 8), (byte)transaction, 0, 0, 0, 6, (byte)slave,
                        function, (byte)(address >> 8), (byte)address, (byte)(value >> 8), (byte)value };
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception ex)
            {
                Lose("send failed: " + ex.Message);
            }
        }

        private void Receive()
        {
            while (IsOpen)
            {
                try
                {
                    byte[] head = Read(7);
                    byte[] pdu = Read((head[4] << 8 | head[5]) - 1);
                    ushort start;
                    lock (pending)
                    {
                        ushort id = (ushort)(head[0] << 8 | head[1]);
                        if (!pending.TryGetValue(id, out start))
                        {
                            continue;
                        }
                        pending.Remove(id);
                    }
                    for (int i = 0; pdu[0] == 3 && i < pdu[1] / 2; i++)
                    {
                        ReadWordValue[start + i] = (short)(pdu[2 + 2 * i] << 8 | pdu[3 + 2 * i]);
                    }
                }
                catch (IOException ex) when ((ex.InnerException as SocketException)?.SocketErrorCode == SocketError.TimedOut && !Overdue())
                {
                }
                catch (Exception ex)
                {
                    Lose(Overdue() ? "no reply in " + timeout + " ms" : "receive failed: " + ex.Message);
                }
            }
        }

        private Boolean Overdue()
        {
            lock (pending)
            {
                return pending.Count > 0 && (DateTime.Now - waitingSince).TotalMilliseconds >= timeout;
            }
        }

        private byte[] Read(int count)
        {
            byte[] data = new byte[count];
            for (int done = 0, n; done < count; done += n)
            {
                n = stream.Read(data, done, count - done);
                if (n == 0)
                {
                    throw new IOException("the PLC closed the connection");
                }
            }
            return data;
        }

        private void Lose(String message)
        {
            if (Interlocked.Exchange(ref closed, 1) == 0)
            {
                client.Close();
                lost(message);
            }
        }
    }
}
