/*
 * Carries a log message text and, only when built with the two-argument constructor, its
 * timestamp; Timestamp stays null otherwise.
 */
using System;

namespace CaldaVan.CommonUtil
{
  public class LogMessageArgs : EventArgs
  {
    public string Message { get; private set; }
    public DateTime? Timestamp { get; private set; }

    public LogMessageArgs(string message)
    {
      this.Message = message;
    }

    public LogMessageArgs(string message, DateTime timestamp)
      : this(message)
    {
      this.Timestamp = timestamp;
    }

    public override string ToString()
    {
      return "{LogMessageArgs: Message=" + (this.Message == null ? "{null}" : this.Message) + "}";
    }
  }
}
