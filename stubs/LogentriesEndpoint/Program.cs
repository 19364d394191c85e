/*
 * Stand-in for Logentries' token input: listens on 127.0.0.1 (port 10000, or the first argument)
 * and prints each line it receives as "[token] message" until it is stopped.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace LogentriesEndpoint
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 10000);
            listener.Start();
            Console.WriteLine("Listening on " + listener.LocalEndpoint);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (StreamReader reader = new StreamReader(client.GetStream()))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int space = line.IndexOf(' ');
                        Console.WriteLine(space < 0 ? "[] " + line : "[" + line.Substring(0, space) + "] " + line.Substring(space + 1));
                    }
                }
            }
        }
    }
}
