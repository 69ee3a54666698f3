/*
 * Defines wire messages that each turn their fields into a byte payload, `Data`, with a
 * `BinaryWriter` in one constructor and rebuild the fields in another constructor that takes a
 * `MessageBase`. The rebuilding constructor reads fields in the same order the building
 * constructor writes them. Every message class sets `Type` to its own `MessageType` constant
 * before writing. The helper classes `CacheInfo`, `VersionInfo`, `LicenseCapacity` and
 * `LicenseDriverClass` are entries that are flattened into those payloads. `RTUEntry` is a
 * separate holder of type, class name, vendors and device lists, with a copy constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using CaldaVan.CommonUtil;


namespace CaldaVan.ZendeTro
{
  /// <summary>
  /// Payload layout: a 16-byte session GUID, a UInt32 zone, two one-byte booleans, a 16-byte
  /// personnel GUID, then last and first name as length-prefixed strings. With the default names
  /// the payload is 16+4+1+1+16+1+1 = 40 bytes, and the last two bytes are zero-length prefixes.
  /// </summary>
  [MessageAttribute]
  public class ZoneReportMessage : ISMessageBase
  {
    public const Int16 MessageType = 1063;

    public Guid SessionID { get; private set; }
    public UInt32 ZoneID { get; private set; }
    public Boolean Muster { get; private set; }
    public Boolean ZoneUpdate { get; private set; }
    public Guid PersonnelID { get; private set; }
    public String LastName { get; private set; }
    public String FirstName { get; private set; }


    /// <summary>
    /// The optional parameters let a caller send only session, zone and muster flag. When they are
    /// left out, the personnel GUID is `default(Guid)` and both names become empty.
    /// </summary>
    public ZoneReportMessage(Guid sessionID, UInt32 zoneID, Boolean muster, 
      Boolean zoneUpdate = false, Guid personnelID = new Guid(), String lastName = null, String firstName = null)
    {
      // `BinaryWriter.Write(string)` throws on null, so null names are swapped for empty strings
      // before writing. The properties receive the swapped values too, so `LastName` and
      // `FirstName` are never null on the sending side.
      if (lastName == null)
        lastName = string.Empty;
      if (firstName == null)
        firstName = string.Empty;

      Type = MessageType;
      SessionID = sessionID;
      ZoneID = zoneID;
      Muster = muster;
      ZoneUpdate = zoneUpdate;
      PersonnelID = personnelID;
      LastName = lastName;
      FirstName = firstName;

      // `Data` is built once here from the arguments. The properties have private setters, so
      // payload and properties cannot drift apart afterwards.
      using (MemoryStream stream = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
          writer.Write(sessionID.ToByteArray());
          writer.Write(zoneID);
          writer.Write(muster);
          writer.Write(zoneUpdate);
          writer.Write(personnelID.ToByteArray());
          writer.Write(lastName);
          writer.Write(firstName);

          Data = stream.ToArray();
        }
      }
    }


    /// <summary>
    /// Any change to the field order or types in the building constructor must be mirrored here, or
    /// every later field is read from the wrong offset.
    /// </summary>
    public ZoneReportMessage(MessageBase message) : base(message)
    {
      using (MemoryStream stream = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(stream))
        {
          // At the end of the data, `ReadBytes` returns fewer than 16 bytes, and the `Guid`
          // constructor then throws `ArgumentException`. The UInt32 and boolean reads throw
          // `EndOfStreamException` instead.
          SessionID = new Guid(reader.ReadBytes(16));
          ZoneID = reader.ReadUInt32();
          Muster = reader.ReadBoolean();
          ZoneUpdate = reader.ReadBoolean();
          PersonnelID = new Guid(reader.ReadBytes(16));
          LastName = reader.ReadString();
          FirstName = reader.ReadString();
        }
      }
    }


    public override string ToString()
    {
      // The plain report text shows session, zone and muster flag. The update text shows zone and
      // the two names but leaves out session and muster flag.
      if (!ZoneUpdate)
        return String.Format(@"ZoneReport: Session: {0} Zone: {1} Muster: {2}",
          SessionID, ZoneID, Muster);
      else
        return String.Format(@"ZoneReport: Update: Zone: {0} Name: {1}, {2}",
          ZoneID, LastName, FirstName);
    }
  }


  /// <summary>
  /// Payload is 16 + 4 + 1 = 21 bytes: session GUID, UInt32 report ID and a one-byte print flag.
  /// </summary>
  [MessageAttribute]
  public class ReportMessage : ISMessageBase
  {
    public const Int16 MessageType = 1062;

    public Guid SessionID { get; private set; }
    public UInt32 ReportID { get; private set; }
    public Boolean Print { get; private set; }


    public ReportMessage(Guid sessionID, UInt32 reportID, Boolean print)
    {
      Type = MessageType;
      SessionID = sessionID;
      ReportID = reportID;
      Print = print;

      using (MemoryStream stream = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
          writer.Write(sessionID.ToByteArray());
          writer.Write(reportID);
          writer.Write(print);

          Data = stream.ToArray();
        }
      }
    }


    public ReportMessage(MessageBase message) : base(message)
    {
      using (MemoryStream stream = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(stream))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          ReportID = reader.ReadUInt32();
          Print = reader.ReadBoolean();
        }
      }
    }


    public override string ToString()
    {
      return String.Format(@"Report: Session: {0} Report: {1} Print: {2}",
        SessionID, ReportID, Print);
    }
  }


  /// <summary>
  /// Payload layout: session GUID, request flag, an Int32 entry count, then for each entry a
  /// filename string, a version string and an Int64 file time.
  /// </summary>
  [MessageAttribute]
  public class VersionInfoMessage : ISMessageBase
  {
    public const Int16 MessageType = 1061;


    /// <summary>
    /// One entry of the version list. Its setters are public and nothing here validates the values,
    /// but they must satisfy the writer's rules once the message is built.
    /// </summary>
    public class VersionInfo
    {
      public String Filename { get; set; }
      public String Version { get; set; }
      public DateTime Date { get; set; }


      public VersionInfo(String filename, String version, DateTime date)
      {
        Filename = filename;
        Version = version;
        Date = date;
      }


      public override string ToString()
      {
        return Filename + @": " + Version + @" " + Date;
      }
    }


    public Guid SessionID { get; private set; }
    public Boolean Request { get; private set; }
    public List<VersionInfo> VersionInfoList { get; private set; }


    /// <summary>
    /// With the defaults, the message is a request with no entries: count 0 is written and the
    /// payload is 16 + 1 + 4 = 21 bytes.
    /// </summary>
    public VersionInfoMessage(Guid sessionID, Boolean request = true, List<VersionInfo> versionInfoList = null)
    {
      Type = MessageType;
      SessionID = sessionID;
      Request = request;
      VersionInfoList = versionInfoList;

      using (MemoryStream stream = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
          writer.Write(sessionID.ToByteArray());
          writer.Write(request);

          // The count is written even when the list is null, so the reader always finds the Int32
          // before any entries.
          Int32 count = 0;
          if (versionInfoList != null)
            count = versionInfoList.Count;
          writer.Write(count);

          if (versionInfoList != null)
          {
            foreach (VersionInfo v in versionInfoList)
            {
              // `Filename` and `Version` must be non-null, because `Write(string)` throws on null.
              writer.Write(v.Filename);
              writer.Write(v.Version);
              // `ToFileTimeUtc` converts a Local date to UTC and takes Utc or Unspecified ticks as
              // they are. It throws for dates before 1601 UTC. The reader gets back a date of Kind
              // Utc.
              writer.Write(v.Date.ToFileTimeUtc());
            }
          }

          Data = stream.ToArray();
        }
      }
    }


    public override string ToString()
    {
      return @"VersionInfo: SessionID: " + SessionID + (Request ? @" Request" : @" Response");
    }


    public VersionInfoMessage(MessageBase message) : base(message)
    {
      using (MemoryStream stream = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(stream))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          Request = reader.ReadBoolean();
          // A count of zero or less skips the block, so `VersionInfoList` stays null rather than
          // empty when the sender had no entries.
          Int32 count = reader.ReadInt32();
          if (count > 0)
          {
            VersionInfoList = new List<VersionInfo>();
            for (int i = 0; i < count; ++i)
            {
              String filename = reader.ReadString();
              String version = reader.ReadString();
              DateTime time = DateTime.FromFileTimeUtc(reader.ReadInt64());
              VersionInfoList.Add(new VersionInfo(filename, version, time));
            }
          }
        }
      }
    }
  }


  /// <summary>
  /// Cache entry flattened by `ValidateCacheMessage` into 4 + 8 + 8 = 20 bytes: UInt32 ID, Int64
  /// file time, Int64 size.
  /// </summary>
  public class CacheInfo
  {
    public UInt32 ID { get; set; }
    public DateTime Date { get; set; }
    public Int64 Size { get; set; }


    public CacheInfo(UInt32 id, DateTime date, Int64 size)
    {
      ID = id;
      Date = date;
      Size = size;
    }


    public override string ToString()
    {
      return String.Format(@"[{0}] Date: {1} Size: {2}", ID, Date.ToString(), Size);
    }
  }


  /// <summary>
  /// Payload is an Int32 count followed by that many 20-byte `CacheInfo` entries.
  /// </summary>
  [MessageAttribute]
  [AllowSendEngine]
  public class ValidateCacheMessage : ISMessageBase
  {
    public const Int16 MessageType = 1060;

    public List<CacheInfo> CacheInfoList { get; set; }


    /// <summary>
    /// `cacheInfoList` must be non-null, since its `Count` is read directly. Two entries give 4 +
    /// 2×20 = 44 bytes. `CacheInfoList` has a public setter, but replacing it later does not
    /// rebuild `Data`.
    /// </summary>
    public ValidateCacheMessage(List<CacheInfo> cacheInfoList)
    {
      Type = MessageType;
      CacheInfoList = cacheInfoList;

      using (MemoryStream stream = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
          Int32 count = cacheInfoList.Count;
          writer.Write(count);
          foreach (CacheInfo c in cacheInfoList)
          {
            writer.Write(c.ID);
            // `Date` must be on or after 1601 UTC for `ToFileTimeUtc`; it returns as Kind Utc on
            // the other side.
            writer.Write(c.Date.ToFileTimeUtc());
            writer.Write(c.Size);
          }
          Data = stream.ToArray();
        }
      }
    }


    public ValidateCacheMessage(MessageBase message) : base(message)
    {
      using (MemoryStream stream = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(stream))
        {
          // The list is always created, so a count of zero yields an empty list, not null.
          CacheInfoList = new List<CacheInfo>();
          Int32 count = reader.ReadInt32();
          for (int i = 0; i < count; ++i)
          {
            UInt32 id = reader.ReadUInt32();
            Int64 fileTime = reader.ReadInt64();
            DateTime date = DateTime.FromFileTimeUtc(fileTime);
            Int64 size = reader.ReadInt64();
            CacheInfoList.Add(new CacheInfo(id, date, size));
          }
        }
      }
    }


    public override string ToString()
    {
      return @"ValidateCache";
    }
  }


  /// <summary>
  /// Payload layout: session GUID, `UpdateType` as Int16, file name, error text, an Int32 length,
  /// then that many activation-file bytes.
  /// </summary>
  [MessageAttribute]
  public class UpdateLicenseMessage : ISMessageBase
  {
    public const Int16 MessageType = 1052;

    /// <summary>
    /// Values are 0 through 4 in declared order and travel as Int16 numbers. Inserting or
    /// reordering members changes what a received number means.
    /// </summary>
    public enum UpdateTypes
    {
      CreateUpdateFile,
      UpdateFileCreated,
      ActivateLicense,
      Success,
      Error
    }


    public Guid SessionID { get; private set; }
    public UpdateTypes UpdateType { get; private set; }
    public String FileName { get; private set; }
    public MemoryStream ActivationFile { get; private set; }
    public String Error { get; private set; }


    public UpdateLicenseMessage(Guid sessionID, UpdateTypes updateType,
      String fileName = null, MemoryStream activationFile = null, String error = null)
    {
      Type = MessageType;
      SessionID = sessionID;
      UpdateType = updateType;
      // Null file name and error are stored and sent as empty strings, so neither property is null
      // after construction.
      FileName = fileName ?? String.Empty;
      ActivationFile = activationFile;
      Error = error ?? String.Empty;

      using (MemoryStream stream = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
          writer.Write(SessionID.ToByteArray());
          writer.Write((Int16)UpdateType);
          writer.Write(FileName);
          writer.Write(Error);

          // A null stream and an empty stream both write length 0. The reader turns both into a
          // null `ActivationFile`.
          Int32 activationFileLength = 0;
          if (ActivationFile != null)
            activationFileLength = (Int32)ActivationFile.Length;
          writer.Write(activationFileLength);
          if (activationFileLength > 0)
            writer.Write(ActivationFile.GetBuffer(), 0, (Int32)ActivationFile.Length);

          Data = stream.ToArray();
        }
      }
    }


    public UpdateLicenseMessage(MessageBase message) : base(message)
    {
      using (MemoryStream stream = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(stream))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          // The cast does not check the range, so a number outside 0 to 4 is kept as an unnamed
          // `UpdateTypes` value.
          UpdateType = (UpdateTypes) reader.ReadInt16();
          FileName = reader.ReadString();
          Error = reader.ReadString();

          Int32 activationFileLength = reader.ReadInt32();
          // The length is checked against the bytes left before allocating. For example, with 4
          // bytes remaining, a length of 10 throws `EndOfStreamException` instead of building a
          // short buffer.
          if (activationFileLength < 0 || activationFileLength > stream.Length - stream.Position)
            throw new EndOfStreamException();
          if (activationFileLength != 0)
          {
            Byte[] bytes = new Byte[activationFileLength];
            reader.Read(bytes, 0, activationFileLength);
            ActivationFile = new MemoryStream(bytes);
          }
        }
      }
    }


    public override string ToString()
    {
      return @"UpdateLicense: SessionID: " + SessionID + @" Type: " + UpdateType;
    }
  }


  /// <summary>
  /// Payload layout: brand, model, three strings, validity and expiry data, three counted lists,
  /// then SMA data and the warranty flag. The reading constructor follows the same order field by
  /// field.
  /// </summary>
  [MessageAttribute]
  public class LicenseInfoMessage : ISMessageBase
  {
    public const Int16 MessageType = 1051;

    /// <summary>
    /// Each member's value is its position, so `Total` equals the number of members before it (10).
    /// `Brand` is sent as an Int32.
    /// </summary>
    public enum Brands
    {
      CaldaVan = 0,
      LiNCPlus,
      Unused1,
      DoorTekIS,
      Infinity2000,
      Unused2,
      Sentient,
      MASC,
      Standard,
      Partner,
      
      Total
    }


    /// <summary>
    /// `Total` is 4, the number of capacities before it. Each capacity goes on the wire as one
    /// byte.
    /// </summary>
    public enum Capacities
    {
      Session = 0,
      Reader,
      IO,
      Camera,

      Total
    }


    /// <summary>
    /// Values run from 0 (`AccessControl`) to 12 (`None`), all within the single byte the writer
    /// uses for them.
    /// </summary>
    public enum DriverClasses
    {
      AccessControl = 0,
      Alarm,
      CommonControlProtocol,
      Video,
      FireAlarm,
      IntercomTelephony,
      Miscellaneous,
      PLC,
      RFID,
      Perimeter,
      CustomProtocol,
      To_Be_Determined,

      None
    }


    /// <summary>
    /// `Camera` is an alias with `LiveVideo`'s value 6, so `RedundantServers` is 7 and `Total` is
    /// 13 although 14 names precede it. A received 6 cannot say which of the two names the sender
    /// used.
    /// </summary>
    public enum Modules
    {
      AccessManagement = 0,
      Badging,
      Enterprise,
      EventFormatting,
      Fingerprint,
      ISMonCtrlAPI,
      LiveVideo,
      Camera = LiveVideo,
      RedundantServers,
      RFIDTagEncoding,
      Training,
      VisitorManagement,
      Biometrics,
      WIFI,

      Total
    }


    /// <summary>
    /// Sent as 1 + 4 + 4 = 9 bytes: the capacity as a byte, then licensed and used amounts as
    /// Int32.
    /// </summary>
    public class LicenseCapacity
    {
      public Capacities Capacity { get; private set; }
      public Int32 AmountLicensed { get; private set; }
      public Int32 AmountUsed { get; private set; }


      public LicenseCapacity(Capacities capacity, Int32 amountLicensed, Int32 amountUsed)
      {
        Capacity = capacity;
        AmountLicensed = amountLicensed;
        AmountUsed = amountUsed;
      }
    }


    /// <summary>
    /// Same 9-byte shape as `LicenseCapacity`, with the driver class in the leading byte.
    /// </summary>
    public class LicenseDriverClass
    {
      public DriverClasses DriverClass { get; private set; }
      public Int32 AmountLicensed { get; private set; }
      public Int32 AmountUsed { get; private set; }


      public LicenseDriverClass(DriverClasses driverClass, Int32 amountLicensed, Int32 amountUsed)
      {
        DriverClass = driverClass;
        AmountLicensed = amountLicensed;
        AmountUsed = amountUsed;
      }
    }


    public Brands Brand { get; private set; }
    public Byte Model { get; private set; }
    public String KeyNumber { get; private set; }
    public String LicenseNumber { get; private set; }
    public String SMANumber { get; private set; }

    public Boolean LicenseValid { get; private set; }
    public Boolean IsDemoMode
    {
      get
      {
        // Demo mode means the license is not valid, can expire, and its expiry has passed.
        // LicenseExpiration comes back from FromFileTimeUtc with Kind Utc, so both sides are
        // compared in UTC.
        return !LicenseValid && LicenseCanExpire && LicenseExpiration.ToUniversalTime() < DateTime.UtcNow;
      }
    }
    public Boolean LicenseCanExpire { get; private set; }
    public DateTime LicenseExpiration { get; private set; }

    public List<LicenseCapacity> LicenseCapacities { get; private set; }
    public List<Modules> LicenseModules { get; private set; }
    public List<LicenseDriverClass> LicenseDriverClasses { get; private set; }

    public Boolean SMAValid { get; private set; }
    public DateTime SMAExpiration { get; private set; }

    public Boolean IsWarrantySMA { get; private set; }


    /// <summary>
    /// Preconditions: `keyNumber` and the three lists must be non-null, and both dates must be on
    /// or after 1601 UTC. `licenseNumber` and `smaNumber` may be null; they are sent as "" while
    /// the properties keep the null.
    /// </summary>
    public LicenseInfoMessage(Brands brand, Byte model,
      String keyNumber, String licenseNumber, String smaNumber,
      Boolean licenseValid, Boolean licenseCanExpire,
      DateTime licenseExpiration, List<LicenseCapacity> licenseCapacities,
      List<Modules> licenseModules, List<LicenseDriverClass> licenseDriverClasses,
      Boolean smaValid, DateTime smaExpiration, Boolean isWarrantySMA)
    {
      Type = MessageType;
      Brand = brand;
      Model = model;
      KeyNumber = keyNumber;
      LicenseNumber = licenseNumber;
      SMANumber = smaNumber;
      LicenseValid = licenseValid;
      LicenseCanExpire = licenseCanExpire;
      LicenseExpiration = licenseExpiration;
      LicenseCapacities = licenseCapacities;
      LicenseModules = licenseModules;
      LicenseDriverClasses = licenseDriverClasses;
      SMAValid = smaValid;
      SMAExpiration = smaExpiration;
      IsWarrantySMA = isWarrantySMA;

      using (MemoryStream stream = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
          // `Brand` takes four bytes, but capacities, modules and driver classes are cast to one
          // byte each, which holds every declared value of those enums.
          writer.Write((Int32) Brand);
          writer.Write(Model);

          writer.Write(KeyNumber);
          writer.Write(LicenseNumber != null ? LicenseNumber : "");
          writer.Write(SMANumber != null ? SMANumber : "");

          writer.Write(LicenseValid);
          writer.Write(LicenseCanExpire);
          writer.Write(LicenseExpiration.ToFileTimeUtc());

          // Each list is prefixed by a UInt16 count, and the reader uses the same UInt16 prefix to
          // know how many entries follow.
          UInt16 count = (UInt16)LicenseCapacities.Count;
          writer.Write(count);
          for (int i = 0; i < LicenseCapacities.Count; i++)
          {
            writer.Write((Byte)LicenseCapacities[i].Capacity);
            writer.Write(LicenseCapacities[i].AmountLicensed);
            writer.Write(LicenseCapacities[i].AmountUsed);
          }

          count = (UInt16)LicenseModules.Count;
          writer.Write(count);
          for (int i = 0; i < LicenseModules.Count; i++)
            writer.Write((Byte)LicenseModules[i]);

          count = (UInt16)LicenseDriverClasses.Count;
          writer.Write(count);
          for (int i = 0; i < LicenseDriverClasses.Count; i++)
          {
            writer.Write((Byte)LicenseDriverClasses[i].DriverClass);
            writer.Write(LicenseDriverClasses[i].AmountLicensed);
            writer.Write(LicenseDriverClasses[i].AmountUsed);
          }

          writer.Write(SMAValid);
          writer.Write(SMAExpiration.ToFileTimeUtc());

          writer.Write(IsWarrantySMA);

          Data = stream.ToArray();
        }
      }
    }


    /// <summary>
    /// Decoded `LicenseNumber` and `SMANumber` are "" where the sender had null. Both expiry dates
    /// come back with Kind Utc.
    /// </summary>
    public LicenseInfoMessage(MessageBase message) : base(message)
    {
      using (MemoryStream stream = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(stream))
        {
          Brand = (Brands) reader.ReadInt32();
          Model = reader.ReadByte();
          KeyNumber = reader.ReadString();
          LicenseNumber = reader.ReadString();
          SMANumber = reader.ReadString();
          LicenseValid = reader.ReadBoolean();
          LicenseCanExpire = reader.ReadBoolean();
          Int64 fileTime = reader.ReadInt64();
          LicenseExpiration = DateTime.FromFileTimeUtc(fileTime);

          UInt16 count = reader.ReadUInt16();
          LicenseCapacities = new List<LicenseCapacity>();
          for (UInt16 i = 0; i < count; ++i)
          {
            Capacities capacity = (Capacities) reader.ReadByte();
            Int32 licenseCount = reader.ReadInt32();
            Int32 usedCount = reader.ReadInt32();
            LicenseCapacities.Add(new LicenseCapacity(capacity, licenseCount, usedCount));
          }

          count = reader.ReadUInt16();
          LicenseModules = new List<Modules>();
          for (UInt16 i = 0; i < count; ++i)
            LicenseModules.Add((Modules) reader.ReadByte());

          count = reader.ReadUInt16();
          LicenseDriverClasses = new List<LicenseDriverClass>();
          for (UInt16 i = 0; i < count; ++i)
          {
            DriverClasses driverClass = (DriverClasses) reader.ReadByte();
            Int32 licenseCount = reader.ReadInt32();
            Int32 usedCount = reader.ReadInt32();
            LicenseDriverClasses.Add(new LicenseDriverClass(driverClass, licenseCount, usedCount));
          }

          SMAValid = reader.ReadBoolean();
          fileTime = reader.ReadInt64();
          SMAExpiration = DateTime.FromFileTimeUtc(fileTime);

          IsWarrantySMA = reader.ReadBoolean();
        }
      }
    }


    public override string ToString()
    {
      return @"LicenseInfo: Key #:" + KeyNumber + @" License #:" + LicenseNumber + @" SMA #: " + SMANumber;
    }
  }


  /// <summary>
  /// Payload layout: UInt32 panel ID, panel type string, UInt32 special-data ID, an Int32 length,
  /// then the raw bytes.
  /// </summary>
  [MessageAttribute]
  public class PanelSpecialMessage : ISMessageBase
  {
    public const Int16 MessageType = 1050;

    public UInt32 PanelID { get; private set; }
    public String PanelType { get; private set; }
    public UInt32 SpecialDataID { get; private set; }
    public Byte[] SpecialData { get; private set; }


    public override object Target
    {
      get { return PanelID; }
    }


    /// <summary>
    /// `panelType` must be non-null, because `Write(string)` throws on null; `specialData` may be
    /// null.
    /// </summary>
    public PanelSpecialMessage(UInt32 panelID, String panelType, UInt32 specialDataID, Byte[] specialData)
    {
      Type = MessageType;
      PanelID = panelID;
      PanelType = panelType;
      SpecialDataID = specialDataID;
      SpecialData = specialData;

      using (MemoryStream stream = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
          writer.Write(panelID);
          writer.Write(panelType);
          writer.Write(specialDataID);

          // Null and empty `specialData` both write length 0 and no bytes.
          Int32 length = 0;
          if (specialData != null)
            length = specialData.Length;
          writer.Write(length);
          if (specialData != null)
            writer.Write(specialData);

          Data = stream.ToArray();
        }
      }
    }


    public PanelSpecialMessage(MessageBase message) : base(message)
    {
      using (MemoryStream stream = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(stream))
        {
          PanelID = reader.ReadUInt32();
          PanelType = reader.ReadString();
          SpecialDataID = reader.ReadUInt32();
          Int32 length = reader.ReadInt32();
          // A length larger than the bytes left throws before `ReadBytes`, so a truncated payload
          // is not accepted as a shorter array.
          if (length > stream.Length - stream.Position)
            throw new EndOfStreamException();
          // A zero length leaves `SpecialData` null, so an empty array sent by the other side
          // arrives as null.
          if (length > 0)
            SpecialData = reader.ReadBytes(length);
        }
      }
    }


    public override string ToString()
    {
      return @"PanelSpecialMessage: PanelID: " + PanelID + @" PanelType: " + PanelType + 
        @" SpecialDataID: " + SpecialDataID;
    }
  }


  /// <summary>
  /// Payload is 16 + 4 + 4 = 24 bytes: session GUID, new parent ID, target ID.
  /// </summary>
  [MessageAttribute]
  [AllowSendEngine]
  public class ReparentNodeMessage : ISMessageBase
  {
    public const Int16 MessageType = 1049;

    public Guid SessionID { get; private set; }
    public UInt32 NewParentID { get; private set; }
    public UInt32 TargetID { get; private set; }


    public ReparentNodeMessage(Guid sessionID, UInt32 newParentID, UInt32 targetID)
    {
      Type = MessageType;
      SessionID = sessionID;
      NewParentID = newParentID;
      TargetID = targetID;

      using (MemoryStream stream = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
          writer.Write(sessionID.ToByteArray());
          writer.Write(newParentID);
          writer.Write(targetID);

          Data = stream.ToArray();
        }
      }
    }


    public ReparentNodeMessage(MessageBase message) : base(message)
    {
      using (MemoryStream stream = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(stream))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          NewParentID = reader.ReadUInt32();
          TargetID = reader.ReadUInt32();
        }
      }
    }


    public override string ToString()
    {
      return @"ReparentNode: Session: " + SessionID + @" New Parent: [" + NewParentID + @"] Target: [" +
        TargetID + @"]";
    }
  }


  /// <summary>
  /// Same 24-byte shape as `ReparentNodeMessage`: session GUID, target ID, user level ID.
  /// </summary>
  [MessageAttribute]
  [AllowSendEngine]
  public class ReplaceAllUserLevelsMessage : ISMessageBase
  {
    public const Int16 MessageType = 1025;

    public Guid SessionID { get; private set; }
    public UInt32 TargetID { get; private set; }
    public UInt32 UserLevelID { get; private set; }


    public ReplaceAllUserLevelsMessage(Guid sessionID, UInt32 targetID, UInt32 userLevelID)
    {
      Type = MessageType;
      SessionID = sessionID;
      TargetID = targetID;
      UserLevelID = userLevelID;

      using (MemoryStream stream = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
          writer.Write(sessionID.ToByteArray());
          writer.Write(targetID);
          writer.Write(userLevelID);

          Data = stream.ToArray();
        }
      }
    }


    public ReplaceAllUserLevelsMessage(MessageBase message) : base(message)
    {
      using (MemoryStream stream = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(stream))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          TargetID = reader.ReadUInt32();
          UserLevelID = reader.ReadUInt32();
        }
      }
    }


    public override string ToString()
    {
      return @"ReplaceAllUserLevels: Session: " + SessionID + @" [" + TargetID + @"] Level ID: [" +
        UserLevelID + @"]";
    }
  }


  /// <summary>
  /// Payload layout: session GUID, UInt32 parent ID, a UInt16 count, then that many length-prefixed
  /// strings.
  /// </summary>
  [MessageAttribute]
  public class DriverListMessage : ISMessageBase
  {
    public const Int16 MessageType = 1030;


    public Guid SessionID { get; private set; }
    public UInt32 ParentID { get; private set; }
    public List<String> DriverList { get; set; }


    /// <summary>
    /// `driverList` and each string in it must be non-null. `DriverList` has a public setter, but
    /// replacing it after construction does not rebuild `Data`.
    /// </summary>
    public DriverListMessage(Guid sessionID, UInt32 parentID, List<String> driverList)
    {
      Type = MessageType;
      SessionID = sessionID;
      ParentID = parentID;
      DriverList = driverList;

      using (MemoryStream stream = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
          writer.Write(sessionID.ToByteArray());
          writer.Write(parentID);
          
          // The count travels as UInt16, matching the `ReadUInt16` in the reading constructor.
          UInt16 count = (UInt16) driverList.Count;
          writer.Write(count);

          foreach (String r in driverList)
          {
            writer.Write(r);
          }
         
          Data = stream.ToArray();
        }
      }
    }


    public DriverListMessage(MessageBase message) : base(message)
    {
      using (MemoryStream stream = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(stream))
        {
          SessionID = new Guid(reader.ReadBytes(16));
          ParentID = reader.ReadUInt32();

          UInt16 count = reader.ReadUInt16();
          // Always created, so a zero count gives an empty list rather than null.
          DriverList = new List<String>();
          for (int i = 0; i < count; ++i)
            DriverList.Add(reader.ReadString());
        }
      }
    }


    public override string ToString()
    {
      return @"DriverList: Session: " + SessionID + @" Parent: " + ParentID;
    }
  }


  /// <summary>
  /// Payload is the UInt32 RTU ID followed by the version as a length-prefixed string.
  /// </summary>
  [MessageAttribute]
  [AllowSendEngine]
  public class FirmwareVersionMessage : ISMessageBase
  {
    public const Int16 MessageType = 1037;

    public UInt32 RtuID { get; private set; }
    public String Version { get; private set; }


    /// <summary>
    /// `version` must be non-null, because `Write(string)` throws on null.
    /// </summary>
    public FirmwareVersionMessage(UInt32 rtuID, String version)
    {
      Type = MessageType;
      RtuID = rtuID;
      Version = version;

      using (MemoryStream stream = new MemoryStream())
      {
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
          writer.Write(rtuID);
          writer.Write(version);

          Data = stream.ToArray();
        }
      }
    }


    public FirmwareVersionMessage(MessageBase message) : base(message)
    {
      using (MemoryStream stream = new MemoryStream(Data))
      {
        using (BinaryReader reader = new BinaryReader(stream))
        {
          RtuID = reader.ReadUInt32();
          Version = reader.ReadString();
        }
      }
    }


    public override string ToString()
    {
      return String.Format(@"FirmwareVersion: RtuID: {0} Version: {1}", RtuID, Version);
    }
  }


  /// <summary>
  /// Plain holder with no wire format. `Devices` holds one string list per device, in parallel with
  /// nothing enforced by this class.
  /// </summary>
  public class RTUEntry
  {
    public Type RTUType { get; set; }
	  public String ClassName { get; set; }
	  public List<String> Vendors { get; set; }
	  public List<List<String>> Devices { get; set; }

    /// <summary>
    /// Leaves every list null, so such an entry cannot be passed to the copy constructor until
    /// `Vendors` and `Devices` are set.
    /// </summary>
    public RTUEntry()
    {
    }


    /// <summary>
    /// `Vendors` and `Devices` of the source must be non-null, since `AddRange` and `foreach` are
    /// called on them directly. `RTUType` and `ClassName` are shared references.
    /// </summary>
    public RTUEntry(RTUEntry rtuEntry)
    {
      RTUType = rtuEntry.RTUType;

      ClassName = rtuEntry.ClassName;

      Vendors = new List<string>();
      Vendors.AddRange(rtuEntry.Vendors);

      // Each inner list is copied into a new list, so adding to or removing from a device list in
      // the copy leaves the source untouched. The strings themselves are shared, being immutable.
      Devices = new List<List<string>>();
      foreach (List<string> rtu in rtuEntry.Devices)
      {
        List<string> newRtu = new List<string>();
        newRtu.AddRange(rtu);
        Devices.Add(newRtu);
      }
    }
  } // End RTUEntry
} // End namespace CaldaVan.ISMessaging
