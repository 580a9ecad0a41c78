/*
 * Holds the requested settings for one video stream and for audio, which Setting3 copies and sends
 * to devices. Fps, VideoMode and VideoBitRate are compared there against literal strings.
 */
namespace IP_Utility.Function
{
    internal class VideoFormat
    {
        /// <summary>
        /// 1-based stream index. When it is 0, Run skips streams 2 and 3.
        /// </summary>
        public int StreamNum { get; set; }
        public string Encoder { get; set; }
        public string Resolution { get; set; }
        public string Fps { get; set; }
        public string VideoMode { get; set; }
        public string VideoBitRate { get; set; }
        public string VideoBitRateAvg { get; set; }
        public string VideoQuality { get; set; }
        public int VideoGop { get; set; }
    }
    internal class AudioFormat
    {
        public int Enable { get; set; }
        public string Mode { get; set; }
        public int Volume { get; set; }
    }
}
