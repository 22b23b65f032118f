// Stand-in for the PLC of a DWS line, a device these machines lack: a Modbus TCP server on 127.0.0.1
// that holds holding registers and answers function 03 (read) and 06 (write, echoed).
using System.Net;
using System.Net.Sockets;

namespace PlcSimulator
{
    /// <summary>
    /// The PLC's Modbus TCP server; port 0 takes a free port.
    /// </summary>
    public class PlcServer
    {
        /// <summary>
        /// Holding registers, indexed by address.
        /// </summary>
        public readonly short[] Registers = new short[65536];
        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();

        public PlcServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Closes every connection, as a pulled cable would.
        /// </summary>
        public void Drop()
        {
            lock (clients)
            {
                clients.ForEach(c => c.Close());
                clients.Clear();
            }
        }

        public void Stop()
        {
            listener.Stop();
            Drop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (clients)
                    {
                        clients.Add(client);
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                //listener stopped
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] head = new byte[7];
                while (true)
                {
                    stream.ReadExactly(head);
                    byte[] pdu = new byte[(head[4] << 8 | head[5]) - 1];
                    stream.ReadExactly(pdu);
                    int address = pdu[1] << 8 | pdu[2], value = pdu[3] << 8 | pdu[4];
                    if (pdu[0] == 6)
                    {
                        Registers[address] = (short)value;
                        Console.WriteLine($"register {address} = {(short)value}");
                        stream.Write([.. head, .. pdu]);
                    }
                    else if (pdu[0] == 3)
                    {
                        byte[] reply = [.. head[..4], 0, (byte)(3 + 2 * value), head[6], 3, (byte)(2 * value)];
                        stream.Write([.. reply, .. Registers.Skip(address).Take(value).SelectMany(r => new[] { (byte)(r >> 8), (byte)r })]);
                    }
                }
            }
            catch (Exception)
            {
                //connection closed
            }
            client.Close();
        }
    }
}
