/*
 * Pairs a log file path with the settings stored for that log.
 */
namespace WelreMex.Config
{
    internal class LogSession
    {
        public string LogFile { get; set; } = null;

        public LogSettings Settings { get; set; } = null;
    }
}
