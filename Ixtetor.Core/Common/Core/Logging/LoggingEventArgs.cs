/*
 * Declares the read-only payload of a log event: the message, the writing activity, its time and
 * its level.
 */
namespace Ixtetor.Common.Core.Logging;

public class LoggingEventArgs : EventArgs
{
    public LoggingEventArgs(string Message, string ActivityName, DateTime Timestamp, LogLevel Level)
    {
        this.Message = Message;
        this.ActivityName = ActivityName;
        this.Timestamp = Timestamp;
        this.Level = Level;
    }

    public string Message { get; }
    public string ActivityName { get; }
    public DateTime Timestamp { get; }
    public LogLevel Level { get; }
}
