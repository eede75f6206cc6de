/*
 * Declares the two severities a workflow log message can carry.
 */
namespace Ixtetor.Common.Core.Logging;

public enum LogLevel
{
    Trace,
    Info,
}
