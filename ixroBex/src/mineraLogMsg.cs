/*
 * Builds a Serilog logger that sends events to Logentries with the given token, and logs messages
 * at Information level through a supplied logger.
 */
namespace ixroBex
{
    public class mineraLogMsg
    {
        static public Serilog.ILogger initializeLogger(Serilog.ILogger logger, string token)
        {
            logger = new Serilog.LoggerConfiguration()
                                .WriteTo.Logentries(token, true)
                                .CreateLogger();

            // The incoming logger argument is replaced, not changed, so callers must keep this
            // returned instance.
            return logger;
        }
        static public void logMessage(Serilog.ILogger logger, string msg)
        {
            logger.Information(msg);
        }
    }
}
