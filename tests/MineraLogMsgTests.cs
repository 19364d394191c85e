/*
 * Points the Logentries sink at a local listener through LOGENTRIES_ENDPOINT and checks that
 * logging one message sends the line "token message".
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ixroBex;
using Xunit;

public class MineraLogMsgTests
{
    [Fact]
    public void LogsTheMessageUnderItsTokenToLogentries()
    {
        // Port 0 lets the system pick a free port, read back below for the endpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Environment.SetEnvironmentVariable("LOGENTRIES_ENDPOINT", "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        try
        {
            Serilog.ILogger logger = mineraLogMsg.initializeLogger(null, "test-token");
            mineraLogMsg.logMessage(logger, "folder upload started");

            // The sink connects inside the logging call, so the connection is already waiting
            // here.
            Assert.True(listener.Pending());

            using (TcpClient client = listener.AcceptTcpClient())
            using (StreamReader reader = new StreamReader(client.GetStream()))
            {
                Assert.Equal("test-token folder upload started", reader.ReadLine());
            }
        }
        finally
        {
            // Cleared so later sinks in the process go to the default host again.
            Environment.SetEnvironmentVariable("LOGENTRIES_ENDPOINT", null);
            listener.Stop();
        }
    }
}
