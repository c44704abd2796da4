/*
 * Describes a media file's video and audio streams as plain settable values, with several facts
 * held twice, as a ...String property and a plain one. HasAudioStream is computed from the audio
 * stream count and left out of Json.NET output. Clone returns a copy that callers can change
 * independently of the original.
 */
using Newtonsoft.Json;
using System;

namespace dslrBooth.Core.Classes
{
    public class VideoInfo : ICloneable
    {
        #region Public properties

        public TimeSpan Duration { get; set; }
        public int FrameWidth { get; set; }
        public int FrameHeight { get; set; }
        public double FramesPerSecond { get; set; }
        public string PixelFormatString { get; set; }
        public string PixelFormat { get; set; }
        public string BitRateString { get; set; }
        public string CodecString { get; set; }
        public string Codec { get; set; }
        public string SarString { get; set; }
        public string DarString { get; set; }

        public string AudioBitRateString { get; set; }
        public string AudioFrameFormat { get; set; }
        public string AudioChannelsString { get; set; }
        public int AudioSampleRateInHz { get; set; }
        public string AudioCodecString { get; set; }
        public string AudioCodec { get; set; }
        public int AudioStreamsCount { get; set; }

        public int VideoStreamsCount { get; set; }
        
        #endregion Public properties

        #region Additional properties

        /// <summary>
        /// JsonIgnore keeps this computed value out of serialized JSON. Any count of zero or below
        /// means there is no audio.
        /// </summary>
        [JsonIgnore]
        public bool HasAudioStream
        {
            get { return AudioStreamsCount > 0; }
        }
        #endregion Additional properties

        #region Interface implementations

        public object Clone()
        {
            // MemberwiseClone copies every field, and the fields are only strings and value types,
            // so the copy shares no mutable state with the source.
            var clone = (VideoInfo)this.MemberwiseClone();
            clone.Duration = new TimeSpan(Duration.Ticks);
            return clone;
        }

        #endregion Interface implementations
    }
}
