/*
 * The library's example: logs one message under a Logentries token.
 * Usage: ixroBex.Example.exe TOKEN MESSAGE
 */
namespace ixroBex.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Serilog.ILogger logger = mineraLogMsg.initializeLogger(null, args[0]);
            mineraLogMsg.logMessage(logger, args[1]);
        }
    }
}
