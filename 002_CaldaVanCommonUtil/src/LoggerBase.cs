using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Diagnostics;
using CaldaVan.CommonUtil.Extensions;

namespace CaldaVan.CommonUtil
{
  public class LoggerBase : DisposableBase
  {
    public static Encoding DefaultEncoding
    {
      get
      {
        return _defaultEncoding;
      }
    }

    /// <summary>
    ///   Defines how telegrams are going to be handled.
    /// </summary>
    [Flags]
    public enum NewLineOptions
    {
      /// <summary>
      /// Default is 3, both flags set.
      /// </summary>
      TranslateToCurrentPlatform = 1,
      AppendNewLine = 2,
      None = 0,
      Default = TranslateToCurrentPlatform | AppendNewLine
    };

    /// <summary>
    ///     Contains the text encoding to use.
    /// </summary>
    public Encoding Encoding { get; set; }

    /// <summary>
    ///     Determines whether the timestamp should be automatically added in front of messages.
    /// </summary>
    public bool IncludeTimestamp { get; set; }

    /// <summary>
    ///     Gets access for synchronized retrieval of the log file.
    /// </summary>
    public string Filename
    {
      get
      {
        lock (this.filenameLock)
        {
          return this.filename;
        }
      }
      set
      {
        lock (this.filenameLock)
        {
          this.filename = value;
        }
      }
    }

    /// <summary>
    ///   Whether the messages are also sent to Debug.Write.
    /// </summary>
    public bool DebugWrite { get; set; }

    /// <summary>
    ///   Defines how to handle telegrams.
    /// </summary>
    public NewLineOptions NewLineHandling { get; set; }

    /// <summary>
    ///   Asynchronous event that is called whenever a message has to be logged.
    /// </summary>
    protected event EventHandler<LogMessageArgs> WriteMessage;

    /// <summary>
    ///     Contains the log filename.
    /// </summary>
    private string filename;

    /// <summary>
    ///     Guards the log filename and the file; the name itself may be null or replaced.
    /// </summary>
    private readonly object filenameLock = new object();

    /// <summary>
    ///     A working queue for writing to the file.
    /// </summary>
    private Queue<string> queue;

    /// <summary>
    ///     Event used to trigger the file writer.
    /// </summary>
    private AutoResetEvent writeEvent;

    /// <summary>
    ///   The wait handle that is being set when a new message needs to be written.
    /// </summary>
    private RegisteredWaitHandle writeWaitHandle;

    /// <summary>
    ///   The default encoding.
    /// </summary>
    private static Encoding _defaultEncoding = new UTF8Encoding(false, true);

    /// <summary>
    ///     Default implementation constructors - do nothing.
    /// </summary>
    protected LoggerBase()
    {
    }

    /// <summary>
    ///   Constructor.
    /// </summary>
    public LoggerBase(string filename, Encoding encoding = null, bool includeTimestamp = true)
    {
      if (filename == null) throw new ArgumentNullException("filename");

      this.filename = filename;

      this.WriteMessage = null;
      // UTF-8 without a byte order mark that throws on invalid characters instead of substituting
      // them.
      this.Encoding = (encoding != null) ? encoding : _defaultEncoding;
      this.IncludeTimestamp = includeTimestamp;
      this.DebugWrite = true;
      this.NewLineHandling = NewLineOptions.Default;

      this.queue = new Queue<string>();

      this.writeEvent = new AutoResetEvent(false);
      // Runs WriteCallback on the thread pool at each Set and also every 3000 ms with timedOut
      // true, which does nothing. Several Sets before the callback runs collapse into one, which
      // is enough because one run drains the whole queue.
      this.writeWaitHandle = ThreadPool.RegisterWaitForSingleObject(this.writeEvent,
                                                                    this.WriteCallback, this,
                                                                    3000, false);
    }

    /// <summary>
    ///   Generic constructor, where the file must be maintained outside the class.
    /// </summary>
    public LoggerBase(EventHandler<LogMessageArgs> writeMessageHandler, Encoding encoding = null, bool includeTimestamp = true)
    {
      this.WriteMessage += writeMessageHandler;

      this.Encoding = (encoding != null) ? encoding : _defaultEncoding;
      this.IncludeTimestamp = includeTimestamp;
      this.DebugWrite = true;
      // In this mode there is no file writer, so NewLineHandling only chooses between
      // Debug.WriteLine and Debug.Write.
      this.NewLineHandling = NewLineOptions.AppendNewLine;
    }

    ~LoggerBase()
    {
      Dispose(false);
    }

    protected override void Dispose(bool disposing)
    {
      // Done even from the finalizer so the thread pool stops calling back into this object.
      // Nulling the handle makes Write drop entries instead of setting the disposed event.
      if (writeWaitHandle != null)
      {
        writeWaitHandle.Unregister(null);
        writeWaitHandle = null;
        if (disposing) WriteCallback(this, false);
      }
      if (disposing)
      {
        if (writeEvent != null)
        {
          writeEvent.Dispose();
          writeEvent = null;
        }
        // Only on explicit Dispose, so the finalizer does not run again later.
        GC.SuppressFinalize(this);
      }
    }

    /// <summary>
    /// Adds an entry to the logging file (asynchronously).
    /// </summary>
    public void Write(object logEntry)
    {
      // A null entry throws NullReferenceException here.
      Write(logEntry.ToString());
    }

    /// <summary>
    /// Adds an entry to the logging file (asynchronously).
    /// </summary>
    public void Write(string logEntry)
    {
      // Null, empty and whitespace-only entries are dropped before any output.
      if (String.IsNullOrWhiteSpace(logEntry))
        return;

      var now = DateTime.Now;
      string text = logEntry;
      if (DebugWrite)
      {
        // Debug output gets the entry without the timestamp.
        if (NewLineHandling.HasFlag(NewLineOptions.AppendNewLine))
          System.Diagnostics.Debug.WriteLine(logEntry);
        else
          System.Diagnostics.Debug.Write(logEntry);
      }
      if (IncludeTimestamp)
        text = now.ToString("yyyy/MM/dd HH:mm:ss.FFF") + ": " + text;

      var wm = WriteMessage;
      // A handler takes precedence over the file queue and is invoked on the calling thread. With
      // neither a handler nor a registered wait, the entry is lost.
      if (wm != null)
      {
        wm(this, new LogMessageArgs(text, now));
      }
      else if (writeWaitHandle != null)
      {
        lock (this.queue)
        {
          this.queue.Enqueue(text);
        }
        this.writeEvent.Set();
      }
    }

    /// <summary>
    ///     Adds an entry to the logging file using <see cref="String.Format(string,object[])"/> and the given arguments and format.
    /// </summary>
    public void Write(string format, params object[] args)
    {
      // Formatting happens before the whitespace check, so a null format or a bad placeholder
      // throws even for entries that would be dropped.
      Write(String.Format(format, args));
    }

    public void WriteCallback(Object state, bool timedOut)
    {
      if (!timedOut)
        lock (this.filenameLock)
        {
          NewLineOptions newLineHandling = NewLineHandling;
          bool translateToCurrentPlatform = newLineHandling.HasFlag(NewLineOptions.TranslateToCurrentPlatform);
          bool appendNewLine = newLineHandling.HasFlag(NewLineOptions.AppendNewLine);

          // Up to four attempts 250 ms apart. Only IOException is retried, and any other exception
          // leaves the callback.
          int cnt = 4;
          while (cnt > 0)
          {
            try
            {
              using (FileStream stream = new FileStream(this.filename, FileMode.Append, FileAccess.Write, FileShare.Read))
              {
                using (StreamWriter sw = new StreamWriter(stream, this.Encoding))
                {
                  for (;;)
                  {
                    string[] texts;
                    lock (this.queue)
                    {
                      // Taking a snapshot keeps the queue lock short, so writers are not blocked
                      // during file I/O.
                      texts = this.queue.ToArray();
                      this.queue.Clear();
                    }
                    // The only normal exit. Once the queue is empty, the method returns without
                    // sleeping.
                    if (texts.Length == 0)
                      return;

                    if (translateToCurrentPlatform)
                    {
                      for (int i = 0, iMax = texts.Length; i < iMax; i++)
                        texts[i] = Regex.Replace(texts[i], @"\r?\n", Environment.NewLine);
                    }

                    if (appendNewLine)
                    {
                      foreach (var text in texts)
                        sw.WriteLine(text);
                    }
                    else
                    {
                      foreach (var text in texts)
                        sw.Write(text);
                    }
                    sw.Flush();
                    stream.Flush();
                  }
                }
              }
            }
            catch (IOException)
            {
            }

            Thread.Sleep(250); cnt--;
          }

          // Reached only when all four attempts threw IOException. Entries taken from the queue in
          // a failed attempt are not written again.
          if (cnt == 0)
            Debug.WriteLine("Failed to write to log.");
        }
    }
  }
}
