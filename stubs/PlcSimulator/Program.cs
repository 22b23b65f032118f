// The PLC stand-in's console: PlcSimulator [PORT]; types 6 (parcel in), 7 (reset request), drop, q.
using PlcSimulator;

PlcServer server = new PlcServer(args.Length > 0 ? int.Parse(args[0]) : 0);
Console.WriteLine($"PLC stand-in on 127.0.0.1:{server.Port}; type 6 (parcel in), 7 (reset request), drop, q");
for (String line; (line = Console.ReadLine()) != null && line != "q";)
{
    if (line == "6" || line == "7")
    {
        server.Registers[int.Parse(line)] = 1;
    }
    else if (line == "drop")
    {
        server.Drop();
    }
}
server.Stop();
