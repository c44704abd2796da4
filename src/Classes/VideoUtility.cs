using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using dslrBooth.Localization.Classes;
using Helpers;
using Helpers.Classes;
using log4net;

namespace dslrBooth.Core.Classes
{
    public class VideoUtility
    {
        public static readonly string[] SupportedVideoExtensions = new string[] { ".mov", ".m4v", ".mp4", ".avi" };

        public static readonly string HiresEditedSuffix = "_hires_edited";
        
        /// <summary>
        /// Desired video file size for encoded videos
        /// </summary>
        public static int DesiredEncodedVideoSizeInMB = 5; //Megabytes
        
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static readonly string HighResolutionEditedVideosSubFolder = "high_resolution";

        public static readonly string EncodedVideosSubFolder = "web";

        /// <summary>
        /// </summary>
        /// <param name="videoFile"></param>
        /// <param name="maxVideoLengthInSeconds"></param>
        /// <param name="videoInfo"></param>
        /// <param name="isVideoLengthGreaterThanMaxLength">true if video is valid and its duration is greater than X seconds</param>
        /// <returns></returns>
        public static ValidationResult IsVideoLengthLessThanOrEqualTo(string videoFile, int maxVideoLengthInSeconds, out VideoInfo videoInfo, out bool isVideoLengthGreaterThanMaxLength)
        {
            // A duration exactly equal to the limit passes; only a longer one fails.
            var maxVideoLength = TimeSpan.FromSeconds(maxVideoLengthInSeconds);
            isVideoLengthGreaterThanMaxLength = false;
            try
            {
                videoInfo = VideoUtility.GetVideoInfo(videoFile);
                if (videoInfo.Duration.TotalSeconds <= 0)
                {
                    return ValidationResult.GetFailedValidationResult(GlobalText.Instance.Warning_Message_Invalid_video_file_specified);
                }

                // CompareTo returns 1 only when the duration is strictly longer than the limit.
                if (videoInfo.Duration.CompareTo(maxVideoLength) == 1)
                {
                    isVideoLengthGreaterThanMaxLength = true;
                    return ValidationResult.GetFailedValidationResult(GlobalText.Instance.Warning_Message_The_video_s_duration_is_longer_than_the_maximum_duration_of_maxVideoLengthInSeconds_seconds.Replace("{maxVideoLengthInSeconds}", maxVideoLengthInSeconds.ToString()));
                }

                return ValidationResult.GetSuccessfulValidationResult();
            }
            catch (Exception e)
            {
                videoInfo = null;
                return ValidationResult.GetFailedValidationResult(GlobalText.Instance.Warning_Message_Invalid_video_file_specified);
            }
        }

        public static ValidationResult IsPreRollVideoValid(string videoFile, out VideoInfo videoInfo)
        {
            // Intro and outro clips are limited to 15 seconds, and a clip of exactly 15 seconds
            // passes.
            return IsVideoLengthLessThanOrEqualTo(videoFile, 15, out videoInfo, out var _);
        }

        public static ValidationResult IsPostRollVideoValid(string videoFile, out VideoInfo videoInfo)
        {
            return IsVideoLengthLessThanOrEqualTo(videoFile, 15, out videoInfo, out var _);
        }

        public static ValidationResult IsMp3SoundTrackValid(string videoFile, out VideoInfo audioInfo)
        {
            try
            {
                // With the audio flag set, video streams such as cover art are ignored, so only
                // the audio stream and the duration decide validity.
                audioInfo = VideoUtility.GetVideoInfo(videoFile, true);
                if(!audioInfo.HasAudioStream)
                    return ValidationResult.GetFailedValidationResult(GlobalText.Instance.Warning_Message_Invalid_MP3_file_specified);
                if (audioInfo.Duration.TotalSeconds <= 0)
                    return ValidationResult.GetFailedValidationResult(GlobalText.Instance.Warning_Message_Invalid_MP3_file_specified);
                return ValidationResult.GetSuccessfulValidationResult();
            }
            catch (Exception e)
            {
                audioInfo = null;
                return ValidationResult.GetFailedValidationResult(GlobalText.Instance.Warning_Message_Invalid_MP3_file_specified);
            }
        }

        /// <summary>
        /// The main idea here is to resize the user's overlay with the correct width and height
        /// If we don't resize is, ffmpeg will do it for as but with a linear filter (fast)
        /// We want to use a better filter, using ImageMagick, for example (nearest neighbour)
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static string GenerateVideoOverlayWithAppropriateSize(int width, int height)
        {
            if (string.IsNullOrEmpty(Settings.Instance.VideoOverlay))
                return string.Empty;

            if (!File.Exists(Settings.Instance.VideoOverlay))
            {
                Log.Error("Video overlay image file not found: " + Settings.Instance.VideoOverlay);
                return string.Empty;
            }
            
            // The file name comes from the clock to the millisecond, so each call writes a new
            // temp PNG; these files are not deleted here.
            var destinationFile = string.Format("{0:yyyyMMdd_HHmmss_fff}.PNG", DateTime.Now);
            string resizedOverlayPath = Path.Combine(AppDirectories.Temp, destinationFile);
            WpfImageUtility.ResizeImageHighestQualityPossible(Settings.Instance.VideoOverlay, resizedOverlayPath, width, height, false);

            if (File.Exists(resizedOverlayPath))
                return resizedOverlayPath;

            Log.Error("Resized video overlay image file not found: " + resizedOverlayPath);
            return string.Empty;
        }

        /// <summary>
        /// thumbnail generation is based on perceptual hash of first n frames,
        /// then gets best one
        /// this does not work with gif or mp4
        /// </summary>
        /// <param name="videoFile"></param>
        /// <param name="resultFile"></param>
        /// <returns></returns>
        public static string CreateThumb(string videoFile, string resultFile)
        {
            // A null return tells callers such as CreateAnimatedVideoThumb that no image was
            // attempted.
            if (Path.GetExtension(resultFile).ToLower() == ".mp4")
                return null;

            //-y https://trac.ffmpeg.org/wiki/FFmpegFilters
            string parameters = string.Format("-i \"{0}\" -vf thumbnail -frames:v 1  -f image2 -loglevel error \"{1}\"", videoFile, resultFile);
            ProcessExecutor pe = new ProcessExecutor(Path.Combine(AppDirectories.InstallFolder, "ffmpeg.exe"), parameters);
            ElevatedCommandResult result = pe.Execute();
            // A failed run is only logged, and the path is still returned, so the file may not
            // exist.
            if (result.ExitCode != 0)
                Log.Error(result.StdError);
            return resultFile;
        }

        /// <summary>
        /// Re-encode the input video file into an H264 video (with all subsequent frames in Baseline profile) with a video size equal or lower than 5 MB
        /// </summary>
        /// <param name="videoFile">Input video file</param>
        /// <param name="resultFile">Encoded output video file</param>
        public static void ReEncodeVideo(double videoDurationInSeconds, string videoFile, string resultFile)
        {
            var ffmpegExecutable = Path.Combine(AppDirectories.InstallFolder, "ffmpeg.exe");
            var passesTempFolder = Path.Combine(AppDirectories.Temp, Path.GetFileNameWithoutExtension(videoFile));
            // The target bit rate is the size budget in kilobits divided by the duration, minus
            // 128 kbit/s kept for the AAC audio. For 5 MB over 20 s that gives 5*8*1024/20 - 128 =
            // 1920 kbit/s. A very long clip can make this zero or negative, and a zero duration
            // gives infinity, so callers must pass a real positive duration.
            var desiredBitRateInKBitsPerSecond = (int)Math.Ceiling(VideoUtility.DesiredEncodedVideoSizeInMB * 8 * 1024 / videoDurationInSeconds - 128); //Desired Bit rate for video = desiredSizeInMB * 8192kbits / Duration in seconds - Bitrate of Audio
            // The rate is capped at 2000 kbit/s so short clips do not get a much higher rate than
            // the web copy needs.
            if (desiredBitRateInKBitsPerSecond > 2000)
                desiredBitRateInKBitsPerSecond = 2000;

            var firstPassLogFile = passesTempFolder + "-0.log";
            var firstPassTreeFile = passesTempFolder + "-0.log.mbtree";

            // -pix_fmt yuv420p added as YV12 is not supported on some iPads, YUV420P is the second most supported format
            //  (after YV12): See https://wiki.videolan.org/CrossCompilingForIOs/
            string inputFileParameters = string.Format("-i \"{0}\" -vcodec h264 -b:v {1}k -pix_fmt yuv420p -movflags +faststart -loglevel error -preset veryfast", videoFile, desiredBitRateInKBitsPerSecond);
            // Pass 1 only writes the rate-control statistics. Its output goes to the Windows null
            // device with audio disabled, so nothing is written but the log files.
            var firstPassParameters = string.Format("-y {0} -pass 1 -passlogfile \"{1}\" -an -f mp4 nul ",
                inputFileParameters, passesTempFolder);
            
            try
            {
                ProcessExecutor pe = new ProcessExecutor(ffmpegExecutable, firstPassParameters);
                pe.Execute();

                // Without the pass-1 log the second pass cannot run, so the method returns without
                // an output file; callers must check that the result exists.
                if (!File.Exists(firstPassLogFile))
                    return;

                // The input is listed twice because inputFileParameters starts with its own -i.
                // That gives two inputs, and the output's streams are picked from them by the
                // encoder's default stream selection.
                var secondPassParameters =
                    string.Format(
                        "-i \"{0}\" {1} -pass 2 -passlogfile \"{2}\" -c:a aac -b:a {3}k \"{4}\" ",
                        videoFile, inputFileParameters, passesTempFolder, 128, resultFile);

                ProcessExecutor pe2 = new ProcessExecutor(ffmpegExecutable, secondPassParameters);
                pe2.Execute();
            }
            finally
            {
                // The log names are the temp folder path plus "-0.log" and "-0.log.mbtree", which
                // match the files produced from the -passlogfile prefix. They are removed even
                // when a pass throws.
                DirectoryUtility.DeleteFile(firstPassLogFile);
                DirectoryUtility.DeleteFile(firstPassTreeFile);
            }
        }
        
        /// <summary>
        /// Add silent audio stream to input video file
        /// </summary>
        /// <param name="videoFile">Input video file</param>
        /// <param name="resultFile">Encoded output video file</param>
        public static void AddSilentAudioStreamToVideo(string videoFile, string resultFile)
        {
            // The silent source never ends, so -shortest is what stops the output at the length of
            // the video.
            string parameters = string.Format(
                "-i \"{0}\" {1} -c:v copy {2} -loglevel error \"{3}\"", 
                    videoFile, 
                    "-f lavfi -i anullsrc=r=44100:cl=stereo", 
                    "-c:a aac -shortest", 
                    resultFile);
            ProcessExecutor pe = new ProcessExecutor(Path.Combine(AppDirectories.InstallFolder, "ffmpeg.exe"), parameters);
            pe.Execute();
        }

        public static void AddMp3AudioStreamToVideo(string videoFile, string audioFile, string resultFile)
        {
            //http://stackoverflow.com/a/11783986
            //http://superuser.com/a/683121
            //http://superuser.com/a/681403
            //https://en.wikibooks.org/wiki/FFMPEG_An_Intermediate_Guide/mapping_audio_ffmpeg
            string parameters = string.Format(
                "-i \"{0}\" -stream_loop:1 -1 -i \"{1}\" -map 0:v -map 1:a -c copy -strict -1 -shortest -loglevel error \"{2}\"", 
                    videoFile, 
                    audioFile, 
                    resultFile);
            ProcessExecutor pe = new ProcessExecutor(Path.Combine(AppDirectories.InstallFolder, "ffmpeg.exe"), parameters);
            pe.Execute();
        }
        
        public static void AddOverlayToVideoAndSilentAudioStreamIfNecessary(string videoFile, string resultFile, string overlayImageFile, int videoFrameWidth, int videoFrameHeight, bool addSilentAudioStream)
        {
            //http://superuser.com/a/83803/191662
            string addSilentAudioStreamParameter = addSilentAudioStream ? "-f lavfi -i anullsrc=r=44100:cl=stereo" : string.Empty;
            string addSilentAudioStreamCodecParameter = addSilentAudioStream ? "-c:a aac -shortest" : string.Empty;

            //https://trac.ffmpeg.org/wiki/Placement%20Of%20Text%20And%20Overlays%20On%20Video
            string parameters = string.Format(
                "-i \"{0}\" -i \"{1}\" {2} -filter_complex \"[1:v]scale=w={3}:h={4}:force_original_aspect_ratio=decrease [ovrl], [0:v][ovrl]overlay=x=(main_w-overlay_w)/2:y=(main_h-overlay_h)/2\" -vcodec libx264 -crf 17 -preset veryfast {5} -loglevel error \"{6}\"",//-y https://trac.ffmpeg.org/wiki/FFmpegFilters
                videoFile, overlayImageFile, addSilentAudioStreamParameter, videoFrameWidth, videoFrameHeight, addSilentAudioStreamCodecParameter, resultFile);
            ProcessExecutor pe = new ProcessExecutor(Path.Combine(AppDirectories.InstallFolder, "ffmpeg.exe"), parameters);
            pe.Execute();
        }

        public static string GenerateCommandTextForFilesToConcatenateList(string fileName)
        {
            //https://trac.ffmpeg.org/wiki/Concatenate
            //https://www.ffmpeg.org/ffmpeg-utils.html#quoting_and_escaping

            //The ffmpeg concat AND movie protocols use a quoting/escaping mechanism compatible with libavfilter filtergraph syntax (without the need for further quoting/escaping of the filter option value)
            //While video and audio filenames can usually be safely unquoted inside the filenames and filtergraph option strings, to be able to use certain special characters you need to use this mechanism. In particular this applies to the ' and : special characters. Additionally the ' special character needs to be replaced with the special sequence '\''.

            var quotedFilename = fileName.Replace("'", @"'\''");
            return "file '" + quotedFilename + "'";
        }

        /// <summary>
        /// Concatenate the pre- and post- videos (re-encoded to be compatible settings with the previous video) to the result video
        /// </summary>
        /// <param name="preVideo"></param>
        /// <param name="originalVideo"></param>
        /// <param name="postVideo"></param>
        /// <param name="outputVideo"></param>
        public static void ConcatenatePreAndPostVideosToVideo(string preVideo, string originalVideo, string postVideo, string outputVideo)
        {
            bool hasPreVideo = !string.IsNullOrEmpty(preVideo);
            bool hasPostVideo = !string.IsNullOrEmpty(postVideo);

            // The temp list name comes from the current time to the millisecond, so two calls in
            // the same millisecond would write to the same file.
            var tempFilename = string.Format("{0:yyyyMMdd_HHmmss_fff}.tmp", DateTime.Now);
            var tempFile = Path.Combine(AppDirectories.Temp, tempFilename);

            // The order of lines is the play order: intro, main clip, outro. Stream copy needs all
            // three to share codec and format settings, which is what
            // AreVideosCompatibleForConcatenateOperation checks.
            using (StreamWriter sw = File.CreateText(tempFile))
            {
                if (hasPreVideo)
                {
                    sw.WriteLine(GenerateCommandTextForFilesToConcatenateList(preVideo));
                }
                sw.WriteLine(GenerateCommandTextForFilesToConcatenateList(originalVideo));
                if (hasPostVideo)
                {
                    sw.WriteLine(GenerateCommandTextForFilesToConcatenateList(postVideo));
                }
            }

            //Ignore metadata streams (like timecode) in the process 
            //using "-map 0" in the intermediate videos but "-map T:0" in the input (after the concatenation) this does not work
            var parameters = "-f concat -safe 0 -i \"" + tempFile + "\" -c copy \"" + outputVideo + "\" -loglevel error";

            ProcessExecutor pe = new ProcessExecutor(Path.Combine(AppDirectories.InstallFolder, "ffmpeg.exe"), parameters);
            pe.Execute();

            // The list file is only deleted after a normal return; if the process call throws, it
            // stays in the temp folder.
            DirectoryUtility.DeleteFile(tempFile);
        }

        /// <summary>
        /// Concatenate the pre- and post- videos (re-encoded to be compatible settings with the previous video) to the result video
        /// </summary>
        /// <param name="preVideo"></param>
        /// <param name="originalVideo"></param>
        /// <param name="postVideo"></param>
        /// <param name="outputVideo"></param>
        public static void ConcatenatePreAndPostVideosToVideoWithFilterComplex(string preVideo, string originalVideo, string postVideo, string outputVideo)
        {
            //See https://trac.ffmpeg.org/wiki/Concatenate#samplerate
            //See https://trac.ffmpeg.org/wiki/Concatenate#differentresolution
            string parameters = string.Empty;
            bool hasPreVideo = !string.IsNullOrEmpty(preVideo);
            bool hasPostVideo = !string.IsNullOrEmpty(postVideo);

            // Every input must have both a video and an audio stream, because the filter asks for
            // stream a:0 from each. A clip with no audio makes the encoder fail. With neither
            // intro nor outro, the parameters stay empty.
            if (hasPreVideo && hasPostVideo)
            {
                parameters = string.Format("-i \"{0}\" -i \"{1}\" -i \"{2}\" -filter_complex \"[0:v:0][0:a:0][1:v:0][1:a:0][2:v:0][2:a:0]concat=n=3:v=1:a=1[outv][outa]\" -map \"[outv]\" -map \"[outa]\" \"{3}\"", preVideo, originalVideo, postVideo, outputVideo);
            }
            else if (hasPreVideo)
            {
                parameters = string.Format("-i \"{0}\" -i \"{1}\" -filter_complex \"[0:v:0][0:a:0][1:v:0][1:a:0]concat=n=2:v=1:a=1[outv][outa]\" -map \"[outv]\" -map \"[outa]\" \"{2}\"", preVideo, originalVideo, outputVideo);
            }
            else if (hasPostVideo)
            {
                parameters = string.Format("-i \"{0}\" -i \"{1}\" -filter_complex \"[0:v:0][0:a:0][1:v:0][1:a:0]concat=n=2:v=1:a=1[outv][outa]\" -map \"[outv]\" -map \"[outa]\" \"{2}\"", originalVideo, postVideo, outputVideo);
            }
            ProcessExecutor pe = new ProcessExecutor(Path.Combine(AppDirectories.InstallFolder, "ffmpeg.exe"), parameters);
            pe.Execute();
        }

        /// <summary>
        /// NOTE: Sar and Dar will always be 0, check http://ffmpeg.org/doxygen/trunk/avfilter_2src_2video__video__source_8c_source.html#l00079 to learn more
        /// </summary>
        /// <param name="video1"></param>
        /// <param name="video2"></param>
        /// <param name="includeSarAndDarStringsInComparison"></param>
        /// <returns></returns>
        public static bool AreVideosCompatibleForConcatenateOperation(VideoInfo video1, VideoInfo video2, bool includeSarAndDarStringsInComparison = true)
        {
            // These fields must all match for a stream-copy join; the cheap numeric checks run
            // first, and any mismatch returns false at once.
            bool result = video1.AudioStreamsCount == video2.AudioStreamsCount &&
                    video1.VideoStreamsCount == video2.VideoStreamsCount &&
                    video1.FrameWidth == video2.FrameWidth &&
                    video1.FrameHeight == video2.FrameHeight &&
                    video1.FramesPerSecond == video2.FramesPerSecond &&
                    video1.PixelFormat == video2.PixelFormat;

            if(!result)
                return false;

            // SAR and DAR can be left out of the check because EncodeVideoForConcatenate resets
            // them, so re-encoded clips can differ from the source in only those strings.
            result = includeSarAndDarStringsInComparison ? video1.SarString == video2.SarString : true;            
            if(!result)
                return false;

            result = includeSarAndDarStringsInComparison ? video1.DarString == video2.DarString : true;
            if (!result)
                return false;

            result = video1.CodecString == video2.CodecString;
            if (!result)
                return false;

            result = video1.AudioCodecString == video2.AudioCodecString &&
                     video1.AudioChannelsString == video2.AudioChannelsString &&
                     video1.AudioFrameFormat == video2.AudioFrameFormat &&
                     video1.AudioSampleRateInHz == video2.AudioSampleRateInHz;
            
            return result;
        }

        /// <summary>
        /// If returned value is equal to source.Length it means no more commas were found in the source string
        /// </summary>
        /// <param name="currentIndex"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public static int IndexOfNextCommaNotEnclosedInParenthesis(int currentIndex, string source)
        {
            int parenthesisLevel = 0; //When it's zero we are not inside parenthesis
            // Nesting is tracked with a counter, so "a (b, (c, d)), e" returns the index of the
            // comma before " e". An unmatched ')' makes the level negative, and commas after it
            // are then ignored.
            for (int i = currentIndex; i < source.Length; i++)
            {
                var character = source[i];
                switch (character)
                {
                    case '(':
                        parenthesisLevel++;
                        break;
                    case ')':
                        parenthesisLevel--;
                        break;
                    case ',':
                        if (parenthesisLevel == 0)
                        {
                            return i;
                        }
                        break;
                }
            }
            return source.Length;
        }
        
        /// <summary>
        /// Returned bit rate will be zero if it can't be determined
        /// </summary>
        /// <param name="videoFile"></param>
        /// <param name="isAudioFile"></param>
        /// <returns></returns>
        public static VideoInfo GetVideoInfo(string videoFile, bool isAudioFile = false)
        {
            //http://video.stackexchange.com/questions/19405/how-to-get-info-about-video-like-ffmpeg-do-via-php
            var parameters = string.Format("-hide_banner -loglevel info -i \"{0}\"", videoFile);
            ProcessExecutor pe = new ProcessExecutor(Path.Combine(AppDirectories.InstallFolder, "ffmpeg.exe"), parameters, null, false);

            var executionResult = pe.Execute(false);
            var stdErrLines = executionResult.StdError.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            // Only stream lines indented by exactly four spaces count; the encoder prints stream
            // details with that indent, so a change in its output format makes both counts zero.
            int audioStreamsCount = stdErrLines.Where(l =>  l.StartsWith("    Stream #") && l.Contains(": Audio:")).Count();
            var durationString = stdErrLines.Where(l => l.StartsWith("  Duration: ")).FirstOrDefault();
            TimeSpan duration;
            if (!string.IsNullOrEmpty(durationString))
            {
                // These fixed offsets assume the line reads "  Duration: HH:MM:SS.cc", so "
                // Duration: 00:02:59.25" gives 0 h, 2 min, 59 s and 25 hundredths. A line such as
                // "Duration: N/A" makes int.Parse throw, and the callers turn that into an
                // invalid-file result.
                var hours = durationString.Substring(12,2);
                var minutes = durationString.Substring(15,2);
                var seconds = durationString.Substring(18,2);
                var ms = durationString.Substring(21,2);
                int hoursInt = int.Parse(hours);
                int minutesInt = int.Parse(minutes);
                int secondsInt = int.Parse(seconds);
                int msInt = int.Parse(ms);
                // The two fractional digits are hundredths of a second, so they are multiplied by
                // 10 to get milliseconds, for example .25 becomes 250 ms.
                duration = new TimeSpan(0,hoursInt,minutesInt,secondsInt,msInt * 10);
            }
            else
            {
                // When no duration line is found the duration stays zero, and the validation
                // methods reject a zero duration as an invalid file.
                duration = TimeSpan.Zero;
            }
            
            var videoStreams = stdErrLines.Where(l => l.StartsWith("    Stream #") && l.Contains(": Video:"));
            var audioStream = stdErrLines.Where(l => l.StartsWith("    Stream #") && l.Contains(": Audio:")).FirstOrDefault();

            var audioBitRateString = string.Empty;
            var audioFrameFormat = string.Empty;
            var audioChannelsString = string.Empty;
            int audioSampleRateInHz = 0;
            var audioCodecString = string.Empty;
            var audioCodec = string.Empty;

            //If we can't get all video info in a specific manner when video file is not an audio file or there is not audio stream we "fail" silently
            if (isAudioFile || !string.IsNullOrEmpty(audioStream))
            {
                /*
                Audio only (.mp3):
                Input #0, mp3, from 'sample_music.mp3':
                Duration: 00:02:59.25, start: 0.000000, bitrate: 320 kb/s
                Stream #0:0: Audio: mp3, 44100 Hz, stereo, fltp, 320 kb/s
                7 Metadata:
                    encoder         : LAME3.99r
                Stream #0:1: Video: mjpeg (Progressive), yuvj420p(pc, bt470bg/unknown/unknown), 1280x1280 [SAR 299:300 DAR 299:300], 90k tbr, 90k tbn, 90k tbc (attached pic)
                0 Metadata:
                    comment         : Cover (front)
                    title           : cover art
                */
                //Get the parenthesis content in the audio stream line (ignoring field values in parenthesis)
                int commaLocation = IndexOfNextCommaNotEnclosedInParenthesis(0, audioStream);
                if (commaLocation == audioStream.Length)
                {
                    throw new Exception("Can't retrieve audio info for " + videoFile);
                }
                // Offset 9 is the length of ": Audio: ", so this keeps only the text after that
                // marker and before the first top-level comma, such as "mp3" or "aac (LC) (mp4a /
                // 0x6134)".
                audioCodecString = audioStream.Substring(0, commaLocation).Substring(audioStream.IndexOf(": Audio: ") + 9);
                
                int endOfAudioCodecIndex = audioCodecString.IndexOf(" ");
                audioCodec = (endOfAudioCodecIndex == -1) ? audioCodecString : audioCodecString.Substring(0, endOfAudioCodecIndex);

                int startIndex = commaLocation + 1;
                commaLocation = IndexOfNextCommaNotEnclosedInParenthesis(startIndex, audioStream);
                string audioSampleRateString = audioStream.Substring(startIndex, commaLocation - startIndex).Trim();
                // The sample rate field must end in " Hz", as in "44100 Hz"; without that marker
                // IndexOf returns -1 and Substring throws.
                audioSampleRateInHz = int.Parse(audioSampleRateString.Substring(0, audioSampleRateString.IndexOf(" Hz")), CultureInfo.InvariantCulture);

                startIndex = commaLocation + 1;
                commaLocation = IndexOfNextCommaNotEnclosedInParenthesis(startIndex, audioStream);
                audioChannelsString = audioStream.Substring(startIndex, commaLocation - startIndex).Trim();
                
                //Bitrate and audio frame format
                startIndex = commaLocation + 1;
                commaLocation = IndexOfNextCommaNotEnclosedInParenthesis(startIndex, audioStream);
                // The fields are read by position after the codec: sample rate, channels, sample
                // format, then bit rate. An encoder line that adds or drops a field moves every
                // value after it.
                audioFrameFormat = audioStream.Substring(startIndex, commaLocation - startIndex).Trim();

                startIndex = commaLocation + 1;
                commaLocation = IndexOfNextCommaNotEnclosedInParenthesis(startIndex, audioStream);
                // A line that ends after the sample format, as Matroska's do, has no bit rate.
                audioBitRateString = startIndex > audioStream.Length ? string.Empty : audioStream.Substring(startIndex, commaLocation - startIndex).Trim();
            }

            /*
            Audio and video (.mkv or other container):
            Input #0, matroska,webm, from 'sample_music.mkv':
            Metadata:
                title           : sample_music.wav
                encoder         : Lavf56.25.101
            Duration: 00:02:59.25, start: 0.000000, bitrate: 11520 kb/s
            Stream #0:0: Audio: vorbis, 44100 Hz, stereo, fltp, 320 kb/s
            Metadata:
                title           : Ogg/Vorbis
            Stream #0:1: Video: vp9 (Profile 0), yuv420p, 1280x1280 [SAR 1:1 DAR 1:1], SAR 1:1 DAR 1:1, 25 fps, 1k tbr, 1k tbn, 1k tbc (default)
            Metadata:
                title           : VP9 video
            Stream #0:2: Video: mjpeg (Baseline), yuvj420p(pc, bt470bg/unknown/unknown), 1280x1280 [SAR 299:300 DAR 299:300], 90k tbr, 90k tbn, 90k tbc (attached pic)
            Metadata:
                comment         : Cover (front)
            */
            var videoStream = videoStreams.FirstOrDefault();
            // Audio files skip this branch even when they carry cover art, because cover art is
            // reported as a Video stream and would otherwise be parsed as the picture.
            if (!string.IsNullOrEmpty(videoStream) && !isAudioFile)
            {
                //Codec name: get the text between ": Video: " and the first space or comma, whatever comes first
                int commaLocation = IndexOfNextCommaNotEnclosedInParenthesis(0, videoStream);
                if (commaLocation == videoStream.Length)
                {
                    throw new Exception("Can't retrieve video info for " + videoFile);
                }
                // Offset 9 is the length of ": Video: ". Comparisons between clips use the full
                // text including profile, while Codec keeps only the first word.
                var videoStringWithCodec = videoStream.Substring(0, commaLocation).Substring(videoStream.IndexOf(": Video: ") + 9);
                
                int endOfCodecIndex = videoStringWithCodec.IndexOf(" ");
                var codec = (endOfCodecIndex == -1) ? videoStringWithCodec : videoStringWithCodec.Substring(0, endOfCodecIndex);

                int startIndex = commaLocation + 1;
                commaLocation = IndexOfNextCommaNotEnclosedInParenthesis(startIndex, videoStream);
                var pixelFormatString = videoStream.Substring(startIndex, commaLocation - startIndex).Trim();
                var parenthesisStart = pixelFormatString.IndexOf("(");
                // Only the part before any parenthesis is kept, so "yuvj420p(pc,
                // bt470bg/unknown/unknown)" compares as "yuvj420p".
                var pixelFormat = parenthesisStart == -1 ? pixelFormatString : pixelFormatString.Substring(0, parenthesisStart);

                startIndex = commaLocation + 1;
                commaLocation = IndexOfNextCommaNotEnclosedInParenthesis(startIndex, videoStream);
                var frameResolutionStringWithSpecialCharacters = videoStream.Substring(startIndex, commaLocation - startIndex).Trim();
                var xPosition = frameResolutionStringWithSpecialCharacters.IndexOf("x");
                // The resolution field looks like "1280x1280 [SAR 1:1 DAR 1:1]". Width is the text
                // before the first 'x', and height runs up to the first space, or to the end when
                // no aspect data follows.
                var frameWidth = int.Parse(frameResolutionStringWithSpecialCharacters.Substring(0, xPosition), CultureInfo.InvariantCulture);

                var spaceAfterHeight = frameResolutionStringWithSpecialCharacters.IndexOf(" ");
                var frameHeight = spaceAfterHeight == -1 ?
                    int.Parse(frameResolutionStringWithSpecialCharacters.Substring(xPosition + 1), CultureInfo.InvariantCulture) :
                    int.Parse(frameResolutionStringWithSpecialCharacters.Substring(xPosition + 1, spaceAfterHeight - (xPosition + 1)), CultureInfo.InvariantCulture);

                int arSarIndexStart = frameResolutionStringWithSpecialCharacters.IndexOf("SAR ");
                string sarString = string.Empty;
                if (arSarIndexStart != -1)
                {
                    sarString = frameResolutionStringWithSpecialCharacters.Substring(arSarIndexStart);
                    var spaceAfterSar = sarString.IndexOf(" ", 5);
                    var endOfDarIndex = sarString.IndexOf("]");
                    // For "SAR 299:300 DAR 299:300]" this takes the text between "SAR " and the
                    // next space, giving "299:300". When no space comes before ']', the value runs
                    // up to the bracket instead.
                    sarString = spaceAfterSar == -1 || spaceAfterSar > endOfDarIndex ? sarString.Substring(4, endOfDarIndex - 4) : sarString.Substring(4, spaceAfterSar - 4);
                }

                int arDarIndexStart = frameResolutionStringWithSpecialCharacters.IndexOf("DAR ");
                string darString = string.Empty;
                if (arDarIndexStart != -1)
                {
                    darString = frameResolutionStringWithSpecialCharacters.Substring(arDarIndexStart);
                    var spaceAfterDar = darString.IndexOf(" ", 4);
                    var endOfDarIndex = darString.IndexOf("]");
                    // This works the same way as the SAR value. The DAR is normally last before
                    // ']', so "DAR 1:1]" gives "1:1".
                    darString = spaceAfterDar == -1 || spaceAfterDar > endOfDarIndex ? darString.Substring(4, endOfDarIndex - 4) : darString.Substring(4, spaceAfterDar - 4);
                }

                startIndex = commaLocation + 1;
                commaLocation = IndexOfNextCommaNotEnclosedInParenthesis(startIndex, videoStream);
                // This position is taken to hold the bit rate, but streams that report no bit rate
                // shift the frame rate into this slot; the value is only stored, never parsed.
                var bitrateString = videoStream.Substring(startIndex, commaLocation - startIndex).Trim();
                
                startIndex = commaLocation + 1;
                commaLocation = IndexOfNextCommaNotEnclosedInParenthesis(startIndex, videoStream);
                var fpsString = videoStream.Substring(startIndex, commaLocation - startIndex).Trim();
                // The number before the first space is read with the invariant culture, so "25
                // fps" gives 25 and "29.97 fps" gives 29.97 whatever the system locale is. A field
                // with no space makes Substring throw.
                var fps = double.Parse(fpsString.Substring(0, fpsString.IndexOf(" ")), CultureInfo.InvariantCulture);
                var videoStreamsCount = videoStreams.Count();

                return new VideoInfo()
                                {
                                    Duration = duration,
                                    BitRateString = bitrateString,
                                    FrameWidth = frameWidth,
                                    FrameHeight = frameHeight,
                                    FramesPerSecond = fps,
                                    PixelFormat = pixelFormat,
                                    PixelFormatString = pixelFormatString,
                                    CodecString = videoStringWithCodec,
                                    Codec = codec,
                                    SarString = sarString,
                                    DarString = darString,
                                    VideoStreamsCount = videoStreamsCount,
                                    AudioStreamsCount = audioStreamsCount,
                                    AudioBitRateString = audioBitRateString,
                                    AudioFrameFormat = audioFrameFormat,
                                    AudioChannelsString = audioChannelsString,
                                    AudioSampleRateInHz = audioSampleRateInHz,
                                    AudioCodecString = audioCodecString,
                                    AudioCodec = audioCodec
                                };
            }

            if (isAudioFile)
            {
                return new VideoInfo()
                {
                    Duration = duration,
                    BitRateString = string.Empty,
                    FrameWidth = 0,
                    FrameHeight = 0,
                    FramesPerSecond = 0,
                    PixelFormat = string.Empty,
                    PixelFormatString = string.Empty,
                    CodecString = string.Empty,
                    Codec = string.Empty,
                    SarString = string.Empty,
                    DarString = string.Empty,
                    VideoStreamsCount = 0,
                    AudioStreamsCount = audioStreamsCount,
                    AudioBitRateString = audioBitRateString,
                    AudioFrameFormat = audioFrameFormat,
                    AudioChannelsString = audioChannelsString,
                    AudioSampleRateInHz = audioSampleRateInHz,
                    AudioCodecString = audioCodecString,
                    AudioCodec = audioCodec
                };
            }

            // This is reached when a non-audio file has no video stream line.
            throw new Exception("Can't retrieve video info for " + videoFile);
        }

        /// <summary>
        /// Encode a video so it has specified properties
        /// </summary>
        /// <param name="videoFile"></param>
        /// <param name="desiredVideoInfo"></param>
        /// <param name="actualVideoInfo"></param>
        /// <param name="resultFile">Output file name</param>
        public static void EncodeVideoForConcatenate(string videoFile, VideoInfo desiredVideoInfo, VideoInfo actualVideoInfo, string resultFile)
        {
            // When the target has no audio rate, 44100 Hz is used for the silent track or for
            // the resampled audio.
            int audioSampleRate = (desiredVideoInfo.AudioSampleRateInHz > 0) ? desiredVideoInfo.AudioSampleRateInHz : 44100; //48000 or 44100 works fine

            string addSilentAudioStreamParameter = string.Empty;
            string audioCodecParameters = string.Empty;
            // Copy only the first audio stream from the file and shortest (silent audio only lasts 1 second) if the video has no audio at all
            if (actualVideoInfo.HasAudioStream)
            {
                // Existing audio is resampled to the target rate and forced to stereo AAC, so it
                // matches the main clip for a stream-copy join.
                audioCodecParameters = string.Format("-ar {0} -ac 2 -c:a:0 aac -strict -2 -b:a:0 256k", audioSampleRate);
            }
            else
            {
                addSilentAudioStreamParameter = string.Format("-f lavfi -i anullsrc=r={0}:cl=stereo", audioSampleRate);
                audioCodecParameters = "-c:a aac -shortest";
            } 

            // The invariant culture keeps a rate such as 29.97 with a dot. A comma decimal
            // separator would break the -r argument.
            string parameters = string.Format(CultureInfo.InvariantCulture,
                "-i \"{0}\" {1} -vcodec libx264 -crf 17 -pix_fmt {2} -vf setdar=dar=0,setsar=sar=0,scale={3}:{4} -loglevel error -preset veryfast -r {5} {6} \"{7}\"",
                    videoFile, 
                    addSilentAudioStreamParameter == string.Empty ? null : addSilentAudioStreamParameter, //Add skip silent audio stream if video has no audio stream 
                    desiredVideoInfo.PixelFormat,
                    desiredVideoInfo.FrameWidth,
                    desiredVideoInfo.FrameHeight, 
                    desiredVideoInfo.FramesPerSecond,
                    audioCodecParameters,
                    resultFile); //Applying setdar and setsar filters will reset Display Aspect Ratio and Sample (Pixel) Aspect Ratio  
            ProcessExecutor pe = new ProcessExecutor(Path.Combine(AppDirectories.InstallFolder, "ffmpeg.exe"), parameters);
            pe.Execute();
        }

        public static string GetCachedPreRollVideoFileName(string originalVideoFileName)
        {
            return Path.Combine(AppDirectories.Cache, "CachedPreRollVideo_" + Path.GetFileNameWithoutExtension(originalVideoFileName) + ".mp4");
        }

        public static string GetCachedPostRollVideoFileName(string originalVideoFileName)
        {
            return Path.Combine(AppDirectories.Cache, "CachedPostRollVideo_" + Path.GetFileNameWithoutExtension(originalVideoFileName) + ".mp4");
        }

        /// <summary>
        /// Returns the filename to be used as the encoded video, which will DEFINITIVELY have the suffix <see cref="HiresEditedSuffix"/> removed.<para />
        /// The resulting file name will have the format {resultFolder}\{filename}.mp4
        /// where
        /// {resultFolder} is the folder specified with the {settings}/Encoded video files location/ setting
        /// {filename} is the filename (excluding extension and "_hires_edited" substring if found in the filename
        /// </summary>
        /// <param name="videoFile"></param>
        public static string GetEncodedFileName(string videoFile)
        {
            string videoFileWithoutHiresEditedSuffix = Path.GetFileNameWithoutExtension(videoFile);
            // Everything from the first "_hires_edited" onward is dropped, so
            // "clip_hires_edited_2" becomes "clip".
            var index = videoFileWithoutHiresEditedSuffix.IndexOf(HiresEditedSuffix);
            if (index != -1)
            {
                videoFileWithoutHiresEditedSuffix = videoFileWithoutHiresEditedSuffix.Substring(0, index);
            }

            return Path.Combine(AppDirectories.Videos, EncodedVideosSubFolder, videoFileWithoutHiresEditedSuffix + ".mp4");
        }

        /// <summary>
        /// Returns the filename to be used as the high res video, which will NOT have the suffix <see cref="HiresEditedSuffix"/> removed.<para />
        /// The resulting file name will have the format {resultFolder}\[filename}.[extension}
        /// where
        /// {resultFolder} is the folder specified with the {settings}/Encoded video files location/ setting
        /// {filename} is the file name (excluding extension and "_hires_edited" substring if found in the filename
        /// {extension} is the video file extension
        /// </summary>
        /// <param name="videoFile"></param>
        public static string GetHiresNotEditedFileName(string videoFile)
        {
            return Path.Combine(AppDirectories.Videos, Path.GetFileNameWithoutExtension(videoFile) + Path.GetExtension(videoFile));
        }

        public static string GetHiresEditedFilename(string videoFile)
        {
            // The suffix goes before the extension, so "clip.mp4" becomes "clip_hires_edited.mp4".
            // Only the file name is kept; the source folder is replaced with the videos folder.
            return Path.Combine(AppDirectories.Videos, Path.GetFileNameWithoutExtension(videoFile) + HiresEditedSuffix + Path.GetExtension(videoFile));
        }

        public static bool IsVideoFileNotGifNorBoomerang(string filename)
        {
            try
            {
                if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
                    return false;

                if (IsGifOrBoomerang(filename))
                    return false;

                var fi = new FileInfo(filename);
                var extension = fi.Extension;
                return SupportedVideoExtensions.Contains(extension.ToLower());
            }
            catch (Exception ex)
            {
                Log.Error("Unable to check video type", ex);
                return false;
            }
        }

        public static bool IsGifOrBoomerang(string filename)
        {
            try
            {
                if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
                    return false;

                // Only an exact match with the parent folder counts, so files in subfolders or
                // paths that differ in case or trailing slash are not treated as animations.
                if(Path.GetDirectoryName(filename) == AppDirectories.Animated ||
                   Path.GetDirectoryName(filename) == AppDirectories.Boomerang)
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                Log.Error("Unable to check video type", ex);
                return false;
            }
        }

        public static void ConcatenateMultipleVideos(List<string> videosToConcatenate, string outputVideo)
        {
            var tempFilename = string.Format("{0:yyyyMMdd_HHmmss_fff}.tmp", DateTime.Now);
            var tempFile = Path.Combine(AppDirectories.Temp, tempFilename);
            
            using (StreamWriter sw = File.CreateText(tempFile))
            {
                foreach (var videoFile in videosToConcatenate)
                {
                    sw.WriteLine(GenerateCommandTextForFilesToConcatenateList(videoFile));
                }
            }

            //Ignore metadata streams (like timecode) in the process 
            //using "-map 0" in the intermediate videos but "-map T:0" in the input (after the concatenation) this does not work
            var parameters = "-f concat -safe 0 -i \"" + tempFile + "\" -c copy \"" + outputVideo + "\" -loglevel error";

            ProcessExecutor pe = new ProcessExecutor(Path.Combine(AppDirectories.InstallFolder, "ffmpeg.exe"), parameters);
            pe.Execute();

            DirectoryUtility.DeleteFile(tempFile);
        }

        public static void ExtractAllFramesAndAudioFromVideoToFolder(string videoFile, string resultFolder, string outputAudioFile, VideoInfo videoInfo)
        {
            var secondPartParameters = string.Empty;
            if (videoInfo.HasAudioStream)
            {
                secondPartParameters = string.Format("-ar {0} -ac 2 -c:a:0 aac -strict -2 -b:a:0 256k \"{1}\"", videoInfo.AudioSampleRateInHz, outputAudioFile);
            }
            var fps = videoInfo.FramesPerSecond.ToString(CultureInfo.InvariantCulture); //Doesn't work with videoInfo.FramesPerSecond.ToString()
            // Frames are written as five-digit numbered JPEGs, such as 00001.jpg, so up to 99999
            // frames sort correctly. The fps and scale values re-time and resize the frames to the
            // given info.
            var splitVideoParameters = string.Format("-i \"{0}\" -qmin 1 -qscale:v 1 -threads {1} -vf \"fps={2},scale={3}:{4}\" \"{5}\\%05d.jpg\" {6} -loglevel error", videoFile, System.Environment.ProcessorCount, fps, videoInfo.FrameWidth, videoInfo.FrameHeight, resultFolder, secondPartParameters); //We have to resize the video and keep proportional size because DisplayAspectRatio setting didn't work
            
            //Video size
            ProcessExecutor pe = new ProcessExecutor(Path.Combine(AppDirectories.InstallFolder, "ffmpeg.exe"), splitVideoParameters);
            var fFmpegResult = pe.Execute();
            if (!fFmpegResult.WasExecutionSuccessful())
            {
                Log.Error(fFmpegResult.StdError);
                throw new Exception("ExtractAllFramesAndAudioFromVideoToFolder failed for video: " + videoFile);
            }
        }

        /// <summary>
        /// thumbnail generation is based on perceptual hash of first n frames,
        /// then gets best one
        /// set desired width and heigth in ratio 640x480 (or max=640)
        /// this does not work with gif or mp4
        /// </summary>
        /// <param name="videoFile"></param>
        /// <param name="resultFile"></param>
        /// <returns></returns>
        public static string CreateAnimatedVideoThumb(string videoFile, string resultFile)
        {
            try
            {
                //take first frame out of gif animation
                var firstThumbFile = Path.Combine(AppDirectories.Temp, "tmp_" + Path.GetFileName(resultFile));
                if (string.IsNullOrEmpty(CreateThumb(videoFile, firstThumbFile)))
                {
                    Log.Error("Error while generating animated video thumb. Result is null due to invalid file extension.");
                    return null;
                }

                //resize and crop play button overlay
                System.Drawing.Rectangle rect;
                // The play badge is fitted at 600x400 and centred on a transparent 640x480 canvas,
                // so it lines up with the thumbnail canvas below.
                // Every bitmap is disposed on leaving, which releases the temp frame and the badge file.
                using var overlayFile = new System.Drawing.Bitmap(Path.Combine(AppDirectories.Contents, "overlay-play-control.png"));
                using var overlay = WpfImageUtility.ResizeBitmapAndCenterOnTransparentBackground(overlayFile, 640, 480, 600, 400, out rect);

                //resize and crop result image
                using System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(firstThumbFile);

                var originalWidth = bmp.Width;
                var originalHeight = bmp.Height;

                // This scale keeps the aspect ratio and fits the image inside 640x480. For
                // example, 1920x1080 uses min(0.333, 0.444) = 0.333 and gives 640x360, centred
                // with transparent bands at top and bottom.
                var horizontalRatio = 640.0 / originalWidth;
                var verticalRatio = 480.0 / originalHeight;
                var minRatio = Math.Min(horizontalRatio, verticalRatio);
                var newWidth = (int)(originalWidth * minRatio);
                var newHeight = (int)(originalHeight * minRatio);
                using var resizedAndCenteredImage = WpfImageUtility.ResizeBitmapAndCenterOnTransparentBackground(bmp, 640, 480, newWidth, newHeight, out rect);
                
                using Bitmap bitmap = new Bitmap(640, 480, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (Graphics gr = Graphics.FromImage(bitmap))
                {
                    // SourceOver blends the badge's transparent parts over the frame instead of
                    // replacing its pixels.
                    gr.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                    gr.DrawImage(resizedAndCenteredImage, 0, 0);
                    //place play overlay in center
                    gr.DrawImage(overlay, 0, 0);
                }

                bitmap.Save(resultFile);

                return resultFile;
            }
            catch (Exception e)
            {
                Log.Error("Error while generating animated video thumb", e);
                return null;
            }
        }
    }
}
