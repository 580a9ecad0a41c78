/*
 * Holds one device's system information as text, one field per key of the answer, with PLATFORM as
 * the only typed field. Every string starts empty, so a key the answer lacks reads as an empty
 * string rather than null. Values stay text, so any number in them must be parsed by the caller.
 */
namespace EVVADEX
{
    /// <summary>
    /// SYSTEM_INFO answer ("Key = value" lines), filled by FUNC_DATA.SYSTEM_INFO.
    /// </summary>
    public class SYSTEM_INFO
    {
        /// <summary>
        /// FW_RULE lists the first seven characters of a firmware version per platform, for example
        /// "ENR-100" for ENRG1.
        /// </summary>
        public string FIRMWARE_VERSION = string.Empty;
        public string MAC_ADDRESS = string.Empty;
        public string PRODUCTION_ID = string.Empty;
        public string NB_PRODUCTION_ID = string.Empty;
        public string MODEL_NUMBER = string.Empty;
        public string FACTORY_DEFAULT_TYPE = string.Empty;
        public string COMPANY_NAME = string.Empty;
        public string WEB_SITE = string.Empty;
        public string BUILD_REVISION = string.Empty;
        public string SENSOR_BOARD = string.Empty;
        public string VIDEO_DECODER = string.Empty;
        public string VIDEO_PROCESSOR = string.Empty;
        public string VIDEO_ENCODER = string.Empty;
        public string PTZ_IMAGE = string.Empty;
        public string PT_ENABLE = string.Empty;
        public string NETWORK_PORTS = string.Empty;
        public string NETWORK_MODE = string.Empty;
        public string UNIT_TYPE = string.Empty;
        public string DI = string.Empty;
        public string DO = string.Empty;
        public string SERIAL_PORT = string.Empty;
        /// <summary>
        /// Inside this class PLATFORM names both this field and the enum type; C# resolves
        /// PLATFORM.UNKNOW in the initializer to the enum member. As XData.PlatformBySysInfo shows,
        /// turning the Platform letter into this enum can also take the firmware name and the
        /// channel count, and some letters fail without the firmware name.
        /// </summary>
        public PLATFORM PLATFORM = PLATFORM.UNKNOW;
        public string ISP_GENERATION = string.Empty;
        public string CHANNEL = string.Empty;
        public string AUDIO = string.Empty;
        public string AUDIO_TYPE = string.Empty;
        public string AUDIO_CAP = string.Empty;
        public string AUDIO_MIC_OPTIONS = string.Empty;
        public string AUDIO_IN_LEVEL_OPTION = string.Empty;
        public string MOTIONS = string.Empty;
        public string ZOOM_CAP = string.Empty;
        public string ZOOM_LENS = string.Empty;
        public string VIDEO_RESOLUTION_CAP = string.Empty;
        public string VIDEO2_RESOLUTION_CAP = string.Empty;
        public string VIDEO3_RESOLUTION_CAP = string.Empty;
        public string VIDEO_FPS_CAP = string.Empty;
        public string VIDEO_BITRATE_CAP = string.Empty;
        public string STREAMING_METHOD_CAP = string.Empty;
        public string ENCODER_CAP = string.Empty;
        public string VIDEO_RESOLUTION_CURRENT = string.Empty;
        public string VIDEO_FPS_CURRENT = string.Empty;
        public string VIDEO_BITRATE_CURRENT = string.Empty;
        public string STREAMING_METHOD_CURRENT = string.Empty;
        public string ENCODER_CURRENT = string.Empty;
        public string PROTOCOL = string.Empty;
        public string STREAMING_MODE = string.Empty;
        public string MAX_VIDEO_STREAMS = string.Empty;
        public string HIGH_FRAME_MODE_CAP = string.Empty;
        public string STORAGE = string.Empty;
        public string DN_CONTROL = string.Empty;
        public string DN_ELEMENT = string.Empty;
        public string MD_CAP = string.Empty;
        public string MD_SRC_CURRENT = string.Empty;
        public string MD_PRIVACY_MASK_TYPE = string.Empty;
    }
}
