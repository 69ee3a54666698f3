namespace CaldaVan.AxisMediaControl.Data
{
    /// <summary>
    /// The stream a camera's "MediaType" property asks for. AUTODETECT passes the address to the
    /// viewer unchanged; the others add the codec's path and scheme.
    /// </summary>
    public enum AXISMEDIACONTROL_MediaType
    {
        MEDIA_TYPE_AUTODETECT,
        MEDIA_TYPE_MJPEG,
        MEDIA_TYPE_MPEG4,
        MEDIA_TYPE_H264,
        MEDIA_TYPE_HEVC
    }
}
