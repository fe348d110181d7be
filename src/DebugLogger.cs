using UnityEngine;

/// <summary>
/// The game's log, gathered in memory for the developer console: each message on its line, with
/// the stack trace after errors and exceptions.
/// </summary>
public class DebugLogger
{
    public string stack = string.Empty;

    public void OnLogMessageReceived(string condition, string stackTrace, LogType type)
    {
        stack += condition + "\n";
        if ((type == LogType.Error || type == LogType.Exception) && stackTrace.Length > 0)
        {
            stack += stackTrace + "\n";
        }
    }
}
