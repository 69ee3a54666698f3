/*
 * Base class for camera drivers, with default behaviour for connection, pan-tilt-zoom control,
 * playback and events, which concrete drivers override. CreateDriver turns a driver name into a
 * type name, loads the matching assembly if the type is not found yet, builds the driver with a
 * logger and calls Init. Callers then pass an info object to ChangeCamera, which caches reflection
 * metadata that CameraProperty uses to read the name and credentials. Connect, Start and Live
 * share the IsConnected, InPlaybackMode and Parent state.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CaldaVan.CommonUtil;

namespace CaldaVan.VideoCommon
{
    public class ISCameraBase : IDisposable
    {
        /// <summary>
        /// Each event starts with an empty handler, so the On helpers can raise it without a null
        /// check.
        /// </summary>
        public event EventHandler<VideoStatusArgs> VideoStatus = (a, t) => { };
        public event EventHandler<VideoStatusArgs> VideoSetupInfo = (a, t) => { };

        public event EventHandler<EventArgs> Streaming = (a, t) => { };

        public event EventHandler<EventArgs> PTZAvailable = (a, t) => { };

        public event EventHandler<AutoDetectProgressArgs> AutoDetectProgress = (a, t) => { };
        public event EventHandler<EventArgs> AutoDetectionComplete = (a, t) => { };

        public List<Dictionary<string, string>> AutoDetectedCameras;

        public event EventHandler<TimeChangeEventArgs> PlaybackCurrentTimeChanged = (a, t) => { };
        public event EventHandler ConnectionLost = (a, t) => { };

        public event EventHandler<ErrorArgs> Exception = (a, t) => { };

        /// <summary>
        /// Holds the info type from the last ChangeCamera call, which decides whether the cached
        /// reflection metadata below must be refreshed.
        /// </summary>
        public Type CameraType { get; set; }
        /// <summary>
        /// Points at the info type's "Properties" member, whose collection CameraProperty searches
        /// when no direct property matches.
        /// </summary>
        public PropertyInfo PropertiesProperty { get; set; }
        /// <summary>
        /// Resolved lazily from the first element of the Properties collection, and reset to null
        /// whenever the info type changes.
        /// </summary>
        public PropertyInfo NameProperty { get; set; }
        public PropertyInfo ValueProperty { get; set; }
        private String _message;
        public object CameraInfo { get; set; }
        private bool disposed = false;

        /// <summary>
        /// CreateDriver passes exactly one LoggerBase argument to Activator.CreateInstance, so
        /// derived drivers need a constructor that accepts it.
        /// </summary>
        public ISCameraBase(LoggerBase logger = null)
        {
            this.Logger = logger;
            this.CameraName = null;
            this.UserName = null;
            this.Password = null;
            this.InPlaybackMode = false;
           
            this.disposed = false;
        }

        ~ISCameraBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }


        /// <summary>
        /// The base body does nothing, so derived classes put their cleanup in the disposing branch
        /// of an override.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                }
            }
        }

        /// <summary>
        /// Type.GetType only searches the calling assembly and core library for names without an
        /// assembly, so a failed lookup falls back to every loaded assembly and the first match
        /// wins; the result is null if none has the type.
        /// </summary>
        public static Type GetTypeEx(String fullTypeName)
        {
            var result = Type.GetType(fullTypeName);
            if (result == null)
                result = AppDomain.CurrentDomain.GetAssemblies()
                  .Select(a => a.GetType(fullTypeName))
                  .FirstOrDefault(t => t != null);
            return result;
        }

        public static Type GetTypeFromName(String fullTypeName)
        {
            Type tp = GetTypeEx(fullTypeName);
            if (tp == null)
            {
                // The assembly name is the type name minus a leading "CaldaVan." and its last
                // segment. For example, "CaldaVan.Foo.Driver.FooCamera" gives "Foo.Driver".
                var assemblyName = fullTypeName;

                if (assemblyName.StartsWith("CaldaVan."))
                    assemblyName = assemblyName.Substring("CaldaVan.".Length);

                // If no dot is left, for example "CaldaVan.Foo" becomes "Foo", LastIndexOf returns
                // -1 and Substring throws ArgumentOutOfRangeException.
                var index = assemblyName.LastIndexOf(".");
                assemblyName = assemblyName.Substring(0, index);

                // The lookup is retried after loading, and tp can still be null if the assembly
                // lacked the type.
                ProductInfo.Current.LoadAssemblyFromName(assemblyName);
                tp = GetTypeEx(fullTypeName);
            }

            return tp;
        }

        /// <summary>
        /// Returns null when the type cannot be resolved or when construction or Init throws, and
        /// writes the exception to the console.
        /// </summary>
        public static ISCameraBase CreateDriver(String driverName, LoggerBase logger)
        {
            var fTypeName = driverName;

            // A short name such as "Foo" expands to "CaldaVan.Foo.Driver.FooCamera". Any name
            // starting with "CaldaVan" is used as it stands.
            if (driverName.StartsWith("CaldaVan") == false)
                fTypeName = "CaldaVan." + driverName + ".Driver." + driverName + "Camera";

            // This call sits outside the try block, so any exception raised while deriving or
            // loading the assembly reaches the caller.
            var type = GetTypeFromName(fTypeName);

            if (type != null)
            {
                try
                {
                    var driverInstance = Activator.CreateInstance(type, logger);
                    // A type that does not derive from ISCameraBase gives null here, so Init
                    // throws NullReferenceException, which the catch below turns into a null
                    // result.
                    var driver = driverInstance as ISCameraBase;
                    driver.Init();
                    return driver;
                }
                catch (Exception e)
                {
                    Console.WriteLine("Could not create type {0}, {1}", fTypeName, e.ToString());
                }
            }

            return null;
        }


        public virtual void Init() { }

        /// <summary>
        /// Tries a direct property first, with spaces removed, so "User Name" matches UserName; it
        /// then scans the Properties collection. It returns an empty string when CameraInfo is null
        /// or nothing matches. The fallback needs PropertiesProperty, which ChangeCamera sets.
        /// </summary>
        public String CameraProperty(String name)
        {
            if (this.CameraInfo != null)
            {

                var pi = CameraInfo.GetType().GetProperty(name.Replace(" ", null));
                if (pi != null)
                    return Convert.ToString(pi.GetValue(this.CameraInfo, null));
                var properies = PropertiesProperty.GetValue(CameraInfo, null) as IEnumerable;

                foreach (var p in properies)
                {
                    // The accessors come from the first element's type and are reused for later
                    // elements and later calls, so every element is read through that one type's
                    // Name and Value.
                    if (NameProperty == null)
                    {
                        NameProperty = p.GetType().GetProperty("Name");
                        ValueProperty = p.GetType().GetProperty("Value");
                    }

                    String nameValue = string.Empty;

                    if (NameProperty != null)
                        nameValue = (String)NameProperty.GetValue(p, null);

                    // Case-sensitive comparison against the name as given, spaces included, unlike
                    // the direct-property lookup above.
                    if (nameValue == name)
                    {
                        String val = string.Empty;
                        if (ValueProperty != null)
                            val = (String)ValueProperty.GetValue(p, null);
                        return val;
                    }

                }
            }
            return string.Empty;
        }

        public virtual string CameraName { get; set; }

        /// <summary>
        /// The reflection cache is refreshed only when the info type differs from the previous one.
        /// Username and Password then go through CameraProperty, so they can come from direct
        /// properties or from Properties entries. A null cameraInfo throws on GetType.
        /// </summary>
        public virtual void ChangeCamera(object cameraInfo)
        {
            if (CameraType != cameraInfo.GetType())
            {
                PropertiesProperty = cameraInfo.GetType().GetProperty("Properties");
                this.NameProperty = null;
                this.ValueProperty = null;
            }
            CameraInfo = cameraInfo;
            CameraType = cameraInfo.GetType();

            // Cleared first so that an info object with no Name property leaves CameraName null
            // and not the previous camera's name.
            CameraName = null;
            var nameProp = cameraInfo.GetType().GetProperty("Name");
            if (nameProp != null)
                CameraName = (String)nameProp.GetValue(cameraInfo, null);

            UserName = this.CameraProperty("Username");
            Password = this.CameraProperty("Password");
        }

        public virtual void ChangeSize(Size size)
        {

        }

        public virtual void ChangeLocation(Point point)
        {

        }

        public virtual String UserName { get; set; }

        public virtual String Password { get; set; }


        /// <summary>
        /// The base version only records the parent and sets flags; Live reuses the stored Parent
        /// to reconnect.
        /// </summary>
        public virtual bool Connect(Object parent)
        {
            this.Parent = parent;
            this.InPlaybackMode = false;
            this.IsConnected = true;
            return this.IsConnected;

        }

        public virtual void Reconnect()
        {

        }

        public virtual void Disconnect()
        {
            this.IsConnected = false;
        }

        public virtual void Snapshot()
        {

        }

        public virtual void Record()
        {

        }

        /// <summary>
        /// The base Start succeeds only while connected.
        /// </summary>
        public virtual bool Start()
        {
            return this.IsConnected;
        }
        public virtual bool Stop()
        {
            return true;
        }
        public virtual bool IsPTZSupported
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsRecordingSupported
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsPlaybackSupported
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsAudioReceiveSupported
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsAudioTransmitSupported
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsAlarmsSupported
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsConnected { get; set; }
        public virtual bool IsPTZConnected { get; set; }
        public virtual bool IsRecording { get; set; }
        public virtual bool InPlaybackMode { get; set; }
        /// <summary>
        /// Acts only in playback mode: it reconnects with the stored Parent if needed, calls Start
        /// and clears the playback flag. The result of Start is not checked, so the flag is cleared
        /// even if Start fails.
        /// </summary>
        public virtual void Live()
        {
            if (this.InPlaybackMode)
            {
                if(this.IsConnected == false)
                    this.Connect(this.Parent);

                this.Start();
                this.InPlaybackMode = false;
            }
        }

        public virtual object Parent { get; set; }

        protected void OnVideoStatus(object sender, VideoStatusArgs args)
        {
            VideoStatus(sender, args);
        }

        protected void OnVideoSetupInfo(object sender, VideoStatusArgs args)
        {
            VideoSetupInfo(sender, args);
        }

        protected void OnStreaming(object sender, EventArgs args)
        {
            Streaming(sender, args);
        }

        /// <summary>
        /// The base IsPTZSupported is false, so this returns false unless a derived class reports
        /// support or has already set IsPTZConnected.
        /// </summary>
        public virtual bool PTZConnect()
        {
            if (IsPTZSupported)
                IsPTZConnected = true;
            return IsPTZConnected;
        }
        public virtual void PTZDisconnect()
        {
            if (IsPTZSupported && IsPTZConnected)
                IsPTZConnected = false;
        }
        public virtual void PTZ(PTZCommands ptzCommand, bool start)
        {

        }
        protected void OnPTZAvailable(object sender, EventArgs args)
        {
            PTZAvailable(sender, args);
        }

        public virtual void GoToPreset(String presetInfo)
        {

        }

        public virtual void AutoDetect(object autoDetectParameters)
        {

        }

        protected void OnAutoDetectProgress(object sender, AutoDetectProgressArgs args)
        {
            AutoDetectProgress(sender, args);
        }
        protected void OnAutoDetectionComplete(object sender, EventArgs args)
        {
            AutoDetectionComplete(sender, args);
        }

        public virtual void Play()
        {

        }
        public virtual void Pause()
        {

        }
        public virtual void Forward()
        {

        }

        public virtual void Reverse()
        {

        }

        public virtual void FastFoward()
        {

        }

        public virtual void FastReverse()
        {

        }

        public virtual void SaveClip()
        {

        }

        public virtual DateTime PlaybackStartTime { get; set; }
        public virtual DateTime PlaybackEndTime { get; set; }
        public virtual DateTime PlaybackCurrentTime { get; set; }

        /// <summary>
        /// The base version returns null, not an empty list, so callers must handle null.
        /// </summary>
        public virtual List<VideoAlarm> GetAlarms(DateTime startTime, DateTime endTime, bool systemAlarms, bool bookmarks, bool events, bool alarms)
        {
            return null;
        }

        /// <summary>
        /// Keeps a window around the current time. If the new time falls outside the start and end,
        /// inclusive, the window is recentred to two hours either side; for example, a window of
        /// 10:00–14:00 with a new time of 15:30 becomes 13:30–17:30. The event is raised in every
        /// case.
        /// </summary>
        public void OnPlaybackCurrentTimeChanged(object sender, TimeChangeEventArgs args)
        {
            if (DateTime.Compare(PlaybackStartTime, args.NewTime) > 0 || DateTime.Compare(args.NewTime, PlaybackEndTime) > 0)
            {
                PlaybackStartTime = args.NewTime.AddHours(-2);
                PlaybackEndTime = args.NewTime.AddHours(2);
            }
            PlaybackCurrentTimeChanged(sender, args);
        }

        public void OnConnectionLost(object sender, EventArgs args)
        {
            ConnectionLost(sender, args);
        }

        public virtual Control VideoViewerWinForms { get; set; }

        public LoggerBase Logger { get; set; }

        /// <summary>
        /// Setting Message raises VideoStatus with the new text every time, even when the value has
        /// not changed.
        /// </summary>
        public String Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                this.OnVideoStatus(this, new VideoStatusArgs(value));
            }
        }

        public void OnException(object sender, ErrorArgs args)
        {
            Exception(sender, args);
        }
    }
}
