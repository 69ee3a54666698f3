/*
 * Bundles six opaque state snapshots (sessions, timers, door constructs, alarm zones, call
 * stations and custom scripts) into one Data payload and splits them back out. Each stream is
 * written as a 4-byte length followed by its full contents. The reader takes them back in the same
 * fixed order, using ReadLength to check each length before allocating. Contents are not
 * interpreted here, and each one returns as a new MemoryStream starting at position 0.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
  [Message]
  [AllowSendEngine]
  public class RedundancyConstructStatusMessage : ISMessageBase
  {
    public const short MessageType = 1073;

    public MemoryStream SessionStream { get; private set; }
    public MemoryStream TimerStream { get; private set; }
    public MemoryStream DoorConstructStream { get; private set; }
    public MemoryStream AlarmZoneStream { get; private set; }
    public MemoryStream CallStationStream { get; private set; }
    public MemoryStream CustomScriptStream { get; private set; }

    public RedundancyConstructStatusMessage(MemoryStream sessionStream, MemoryStream timerStream,
      MemoryStream doorConstructStream, MemoryStream alarmZoneStream, MemoryStream callStationStream, MemoryStream customScriptStream)
      : base()
    {
      Type = MessageType;
      SessionStream = sessionStream;
      TimerStream = timerStream;
      DoorConstructStream = doorConstructStream;
      AlarmZoneStream = alarmZoneStream;
      CallStationStream = callStationStream;
      CustomScriptStream = customScriptStream;
      using (MemoryStream m = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(m))
        {
          // All six streams must be non-null. ToArray copies the whole buffer whatever the
          // Position is, so a 3-byte stream writes 3 followed by its 3 bytes, and an empty one
          // writes just 4 zero bytes.
          writer.Write((uint)SessionStream.Length);
          writer.Write(SessionStream.ToArray());
          writer.Write((uint)TimerStream.Length);
          writer.Write(TimerStream.ToArray());
          writer.Write((uint)DoorConstructStream.Length);
          writer.Write(DoorConstructStream.ToArray());
          writer.Write((uint)AlarmZoneStream.Length);
          writer.Write(AlarmZoneStream.ToArray());
          writer.Write((uint)CallStationStream.Length);
          writer.Write(CallStationStream.ToArray());
          writer.Write((uint)CustomScriptStream.Length);
          writer.Write(CustomScriptStream.ToArray());

          Data = m.ToArray();
        }
      }
    }
    
    public RedundancyConstructStatusMessage(MessageBase message)
      : base(message)
    {
      using (MemoryStream m = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(m))
        {
          // Lengths are written as uint but read as int. Each Read then takes exactly the bytes
          // ReadLength has confirmed are present.
          int length = ReadLength(reader);
          byte[] rawSession = new byte[length];
          reader.Read(rawSession, 0, length);
          SessionStream = new MemoryStream(rawSession);
          length = ReadLength(reader);
          byte[] rawTimers = new byte[length];
          reader.Read(rawTimers, 0, length);
          TimerStream = new MemoryStream(rawTimers);
          length = ReadLength(reader);
          byte[] rawConstructs = new byte[length];
          reader.Read(rawConstructs, 0, length);
          DoorConstructStream = new MemoryStream(rawConstructs);
          length = ReadLength(reader);
          byte[] rawAlarmZone = new byte[length];
          reader.Read(rawAlarmZone, 0, length);
          AlarmZoneStream = new MemoryStream(rawAlarmZone);
          length = ReadLength(reader);
          byte[] rawCallStation = new byte[length];
          reader.Read(rawCallStation, 0, length);
          CallStationStream = new MemoryStream(rawCallStation);
          length = ReadLength(reader);
          byte[] rawCustomScripting = new byte[length];
          reader.Read(rawCustomScripting, 0, length);
          CustomScriptStream = new MemoryStream(rawCustomScripting);
        }
      }
    }
    
    /// <summary>
    /// Reads the next 4-byte length and throws EndOfStreamException if it exceeds the bytes left.
    /// For example, a length of 50 with 30 bytes remaining fails.
    /// </summary>
    private static int ReadLength(BinaryReader reader)
    {
      int length = reader.ReadInt32();
      if (length > reader.BaseStream.Length - reader.BaseStream.Position)
        throw new EndOfStreamException();
      return length;
    }

    public override string ToString()
    {
      // Returns fixed text with no stream sizes.
      return "RedundancyConstructStatus";
    }
  }
}
