/*
 * Logging levels None, Error and Info, valued 0, 1 and 2.
 */
namespace Kingdee.BOS.Log
{
    public enum LogLevel
    {
        None,
        Error,
        Info,
    }
}
