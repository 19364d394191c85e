/*
 * Small working replacement for the Serilog Logentries sink, which no package registry serves.
 * WriteTo.Logentries(token, useSsl) sends each event's rendered message as one line
 * "token message" to Logentries' token input, data.logentries.com, on port 443 over TLS or on
 * port 80 without. The environment variable LOGENTRIES_ENDPOINT=host:port sends the lines to that
 * address over plain TCP instead, for example to the stand-in in stubs/LogentriesEndpoint.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Serilog
{
    public static class LogentriesLoggerConfigurationExtensions
    {
        public static LoggerConfiguration Logentries(this LoggerSinkConfiguration sinkConfiguration, string token, bool useSsl)
        {
            return sinkConfiguration.Sink(new Sinks.Logentries.LogentriesSink(token, useSsl));
        }
    }
}

namespace Serilog.Sinks.Logentries
{
    public class LogentriesSink : ILogEventSink
    {
        private readonly string token;
        private readonly string host = "data.logentries.com";
        private readonly int port;
        private readonly bool useSsl;

        public LogentriesSink(string token, bool useSsl)
        {
            this.token = token;
            this.useSsl = useSsl;
            port = useSsl ? 443 : 80;
            string endpoint = Environment.GetEnvironmentVariable("LOGENTRIES_ENDPOINT");
            if (!string.IsNullOrEmpty(endpoint))
            {
                host = endpoint.Substring(0, endpoint.LastIndexOf(':'));
                port = int.Parse(endpoint.Substring(endpoint.LastIndexOf(':') + 1));
                this.useSsl = false;
            }
        }

        /// <summary>Sends the event at once, on a connection of its own.</summary>
        public void Emit(LogEvent logEvent)
        {
            byte[] line = Encoding.UTF8.GetBytes(token + " " + logEvent.RenderMessage() + "\n");
            using (TcpClient client = new TcpClient(host, port))
            using (Stream stream = useSsl ? new SslStream(client.GetStream()) : (Stream)client.GetStream())
            {
                if (useSsl)
                    ((SslStream)stream).AuthenticateAsClient(host);
                stream.Write(line, 0, line.Length);
            }
        }
    }
}
