/*
 * Event data carrying an untyped camera-info object; handlers must cast it.
 */
using System;


namespace CaldaVan.WinForms.VideoView
{
    public class SetupChangedArgs : EventArgs
    {

        public object CameraInfo { get; set; }
        public SetupChangedArgs(object cameraInfo)
        {
            CameraInfo = cameraInfo;
        }

        public override string ToString()
        {
            // Returns fixed text, leaving out the camera info.
            return "SetupChangedArgs";
        }
    }
}
