/*
 * Runs VideoUtility against real clips from the shared VideoClips fixture. It covers probing
 * stream details, checking intro, outro and soundtrack files, adding audio, re-encoding, overlays,
 * thumbnails, matching clips so they can be joined, frame extraction and output file naming. Most
 * tests probe their own output again with GetVideoInfo and compare durations within a tolerance,
 * because the probed length need not equal the requested one. xunit builds the fixture once for
 * the whole class, so each test writes to its own file names in the same folder.
 */
using System.Collections.Generic;
using System.IO;
using dslrBooth.Core.Classes;
using dslrBooth.Localization.Classes;
using Helpers.Classes;
using Xunit;

namespace Core.Tests
{
    public class VideoUtilityTests : IClassFixture<VideoClips>
    {
        /// <summary>
        /// Shared by every test in the class, so no test may overwrite the fixture's source clips
        /// without breaking the others.
        /// </summary>
        private readonly VideoClips clips;

        public VideoUtilityTests(VideoClips clips) => this.clips = clips;

        /// <summary>
        /// Probed duration in seconds, used to check joined outputs.
        /// </summary>
        private static double Seconds(string file) => VideoUtility.GetVideoInfo(file).Duration.TotalSeconds;

        [Fact]
        public void Video_info_reads_duration_picture_and_audio_of_a_clip()
        {
            var main = VideoUtility.GetVideoInfo(clips.Main);
            Assert.Equal(3, main.Duration.TotalSeconds, 0.1);
            // Expected values follow the fixture arguments: 320x240 at 25 fps in yuv420p; 4:3 is
            // 320:240 reduced, and a 1:1 SAR means square pixels.
            Assert.Equal((320, 240, 25.0, "h264", "yuv420p", "1:1", "4:3"), (main.FrameWidth, main.FrameHeight, main.FramesPerSecond, main.Codec, main.PixelFormat, main.SarString, main.DarString));
            // The sine source is mono, but -ac 2 makes the AAC track stereo; 44100 Hz is the sine
            // source's default rate.
            Assert.Equal((1, 1, "aac", 44100, "stereo", "fltp"), (main.VideoStreamsCount, main.AudioStreamsCount, main.AudioCodec, main.AudioSampleRateInHz, main.AudioChannelsString, main.AudioFrameFormat));

            var silent = VideoUtility.GetVideoInfo(clips.Silent);
            // A clip without audio reports a zero sample rate and an empty codec string, not null.
            Assert.Equal((false, 320, 240, 0, ""), (silent.HasAudioStream, silent.FrameWidth, silent.FrameHeight, silent.AudioSampleRateInHz, silent.AudioCodec));

            // Matroska lists no audio bit rate after the sample format.
            var noBitRate = VideoUtility.GetVideoInfo(clips.Make("no-bit-rate.mkv", "-f lavfi -i testsrc=size=64x48:rate=5:duration=1 -f lavfi -i sine=duration=1 -c:a aac -shortest"));
            Assert.Equal((64, "aac", 44100, "fltp (default)", ""), (noBitRate.FrameWidth, noBitRate.AudioCodec, noBitRate.AudioSampleRateInHz, noBitRate.AudioFrameFormat, noBitRate.AudioBitRateString));
        }

        [Fact]
        public void Intro_and_outro_clips_must_be_videos_of_at_most_15_seconds()
        {
            // Silent lasts 3 s, well under the 15 s limit, so the intro check passes and fills
            // info from the probe.
            Assert.True(VideoUtility.IsPreRollVideoValid(clips.Silent, out var info).IsSuccessful);
            Assert.Equal(320, info.FrameWidth);
            // A clip exactly as long as the limit passes.
            Assert.True(VideoUtility.IsVideoLengthLessThanOrEqualTo(clips.Silent, 3, out _, out var longer).IsSuccessful);
            Assert.False(longer);

            // Long lasts 16 s, one second over the limit, so the outro check fails with a message
            // that names the limit.
            var tooLong = VideoUtility.IsPostRollVideoValid(clips.Long, out _);
            Assert.False(tooLong.IsSuccessful);
            Assert.Contains("maximum duration of 15 seconds", tooLong.ErrorMessage);

            // A file that cannot be probed fails with the localized invalid-video text and sets
            // the reused info variable to null.
            var notVideo = VideoUtility.IsPreRollVideoValid(clips.NotVideo, out info);
            Assert.Equal((false, GlobalText.Instance.Warning_Message_Invalid_video_file_specified), (notVideo.IsSuccessful, notVideo.ErrorMessage));
            Assert.Null(info);
        }

        [Fact]
        public void Mp3_soundtrack_must_have_an_audio_stream()
        {
            // Tone is 2 s of sine, encoded as mp3 because of its .mp3 extension.
            Assert.True(VideoUtility.IsMp3SoundTrackValid(clips.Tone, out var audio).IsSuccessful);
            Assert.Equal(("mp3", 44100), (audio.AudioCodec, audio.AudioSampleRateInHz));
            Assert.Equal(2, audio.Duration.TotalSeconds, 0.1);

            // A video with no audio stream fails the soundtrack check with the invalid-MP3
            // message.
            var noAudio = VideoUtility.IsMp3SoundTrackValid(clips.Silent, out audio);
            Assert.Equal((false, GlobalText.Instance.Warning_Message_Invalid_MP3_file_specified), (noAudio.IsSuccessful, noAudio.ErrorMessage));
        }

        [Fact]
        public void Silent_or_looped_mp3_audio_is_added_for_the_length_of_the_video()
        {
            // The tone is 2 s long and the video 3 s, so a 3 s result shows the mp3 audio was made
            // to last the length of the video.
            VideoUtility.AddSilentAudioStreamToVideo(clips.Silent, clips.Named("with-silence.mp4"));
            VideoUtility.AddMp3AudioStreamToVideo(clips.Silent, clips.Tone, clips.Named("with-tone.mp4"));
            foreach (var (file, codec) in new[] { ("with-silence.mp4", "aac"), ("with-tone.mp4", "mp3") })
            {
                var info = VideoUtility.GetVideoInfo(clips.Named(file));
                // The added silent track is AAC while the tone keeps its mp3 codec; each output
                // must still hold exactly one 320-wide video stream.
                Assert.Equal((codec, 320, 1), (info.AudioCodec, info.FrameWidth, info.VideoStreamsCount));
                Assert.Equal(3, info.Duration.TotalSeconds, 0.2);
            }
        }

        [Fact]
        public void Re_encoding_for_the_web_gives_h264_yuv420p_with_aac()
        {
            var web = clips.Named("web.mp4");
            VideoUtility.ReEncodeVideo(3, clips.Main, web);
            var info = VideoUtility.GetVideoInfo(web);
            // Main already has one video and one audio stream, so the check is that re-encoding
            // keeps exactly one of each in the web formats.
            Assert.Equal(("h264", "yuv420p", "aac", 1, 1), (info.Codec, info.PixelFormat, info.AudioCodec, info.VideoStreamsCount, info.AudioStreamsCount));
            Assert.Equal(3, info.Duration.TotalSeconds, 0.2);
        }

        [Fact]
        public void Overlay_is_drawn_on_the_video_with_a_silent_track_added()
        {
            var overlaid = clips.Named("overlaid.mp4");
            // A 64x64 semi-transparent overlay on a 320x240 clip that has no audio; the result
            // keeps the frame size and gains an AAC track.
            VideoUtility.AddOverlayToVideoAndSilentAudioStreamIfNecessary(clips.Silent, overlaid, clips.Overlay, 320, 240, true);
            var info = VideoUtility.GetVideoInfo(overlaid);
            Assert.Equal((320, 240, "h264", "aac"), (info.FrameWidth, info.FrameHeight, info.Codec, info.AudioCodec));
            Assert.Equal(3, info.Duration.TotalSeconds, 0.2);
        }

        [Fact]
        public void Thumbnail_is_written_as_an_image_and_never_as_mp4()
        {
            var thumb = clips.Named("thumb.jpg");
            // On success CreateThumb returns the path it wrote; with an .mp4 target it returns
            // null.
            Assert.Equal(thumb, VideoUtility.CreateThumb(clips.Main, thumb));
            Assert.True(File.Exists(thumb));
            Assert.Null(VideoUtility.CreateThumb(clips.Main, clips.Named("thumb.mp4")));
        }

        [Fact]
        public void Clips_encoded_to_match_the_main_clip_join_it_as_intro_and_outro()
        {
            var main = VideoUtility.GetVideoInfo(clips.Main);
            var encoded = new List<string>();
            // The intro has mono 22050 Hz audio, another size, rate and pixel format; the other clip has no audio.
            foreach (var clip in new[] { clips.Intro, clips.Silent })
            {
                var actual = VideoUtility.GetVideoInfo(clip);
                // Both clips differ from Main in size, rate, pixel format or audio, so they are
                // incompatible even with aspect ratios left out of the comparison.
                Assert.False(VideoUtility.AreVideosCompatibleForConcatenateOperation(main, actual, false));
                var result = clips.Named("matched-" + Path.GetFileNameWithoutExtension(clip) + ".mp4");
                // Encodes the clip to match Main, using the probed info of both files.
                VideoUtility.EncodeVideoForConcatenate(clip, main, actual, result);
                var matched = VideoUtility.GetVideoInfo(result);
                Assert.True(VideoUtility.AreVideosCompatibleForConcatenateOperation(main, matched, false));
                // The encoding resets the aspect ratios, so they differ when compared.
                Assert.False(VideoUtility.AreVideosCompatibleForConcatenateOperation(main, matched));
                encoded.Add(result);
            }

            // A clip with audio matched to a main clip without audio gets the 44100 Hz fallback rate.
            var silentMain = VideoUtility.GetVideoInfo(clips.Silent);
            // Intro is 160 wide with 22050 Hz audio; after matching to Silent it becomes 320 wide.
            VideoUtility.EncodeVideoForConcatenate(clips.Intro, silentMain, VideoUtility.GetVideoInfo(clips.Intro), clips.Named("matched-to-silent.mp4"));
            var matchedToSilent = VideoUtility.GetVideoInfo(clips.Named("matched-to-silent.mp4"));
            Assert.Equal((320, 44100), (matchedToSilent.FrameWidth, matchedToSilent.AudioSampleRateInHz));

            // Matched intro 2 s plus Main 3 s plus matched Silent 3 s gives about 8 s; the 0.5 s
            // tolerance allows for the joins.
            VideoUtility.ConcatenatePreAndPostVideosToVideo(encoded[0], clips.Main, encoded[1], clips.Named("joined.mp4"));
            Assert.Equal(8, Seconds(clips.Named("joined.mp4")), 0.5);
            // Main, matched intro, then Main again: 3 + 2 + 3 = 8 s.
            VideoUtility.ConcatenateMultipleVideos(new List<string> { clips.Main, encoded[0], clips.Main }, clips.Named("list.mp4"));
            Assert.Equal(8, Seconds(clips.Named("list.mp4")), 0.5);
        }

        [Fact]
        public void Frames_and_audio_are_extracted_to_paths_with_spaces()
        {
            // Spaces in both the folder and the audio file name check that these paths reach the
            // encoder intact.
            var folder = Directory.CreateDirectory(clips.Named("frames with space")).FullName;
            var audio = Path.Combine(folder, "audio track.m4a");
            VideoUtility.ExtractAllFramesAndAudioFromVideoToFolder(clips.Main, folder, audio, VideoUtility.GetVideoInfo(clips.Main));
            Assert.True(File.Exists(audio));
            // The frame pattern joins folder and name with a backslash, so off Windows the frames sit beside the folder.
            Assert.Single(Directory.GetFiles(clips.Folder, "*00075.jpg", SearchOption.AllDirectories));
        }

        [Fact]
        public void File_names_for_web_hires_and_cached_clips()
        {
            var edited = Path.Combine(clips.Folder, "clip_hires_edited_2.mov");
            // The encoded name drops the _hires_edited_2 tail and the extension and puts clip.mp4
            // in the encoded subfolder of the videos folder.
            Assert.Equal(Path.Combine(AppDirectories.Videos, VideoUtility.EncodedVideosSubFolder, "clip.mp4"), VideoUtility.GetEncodedFileName(edited));
            // The not-edited hires name keeps this file name as it is and only moves it into the
            // videos folder.
            Assert.Equal(Path.Combine(AppDirectories.Videos, "clip_hires_edited_2.mov"), VideoUtility.GetHiresNotEditedFileName(edited));
            // From a plain name, the edited hires name inserts _hires_edited before the extension,
            // in the videos folder.
            Assert.Equal(Path.Combine(AppDirectories.Videos, "clip_hires_edited.mov"), VideoUtility.GetHiresEditedFilename(Path.Combine(clips.Folder, "clip.mov")));
            // Cache names prefix the source name without its extension and end in .mp4; here the
            // source is intro.mov.
            Assert.Equal(Path.Combine(AppDirectories.Cache, "CachedPreRollVideo_intro.mp4"), VideoUtility.GetCachedPreRollVideoFileName(clips.Intro));
            Assert.Equal(Path.Combine(AppDirectories.Cache, "CachedPostRollVideo_intro.mp4"), VideoUtility.GetCachedPostRollVideoFileName(clips.Intro));
        }

        [Fact]
        public void Clips_in_the_animated_or_boomerang_folder_are_not_videos()
        {
            // Uses the real boomerang folder, so the copy is deleted in finally even when an
            // assertion fails.
            var boomerang = Path.Combine(AppDirectories.Boomerang, "test-boomerang.mp4");
            File.Copy(clips.Silent, boomerang, true);
            try
            {
                // The copy is an ordinary mp4, so it counts as a boomerang only because of the
                // folder it sits in.
                Assert.True(VideoUtility.IsGifOrBoomerang(boomerang));
                Assert.False(VideoUtility.IsVideoFileNotGifNorBoomerang(boomerang));
            }
            finally
            {
                File.Delete(boomerang);
            }
            Assert.False(VideoUtility.IsGifOrBoomerang(clips.Intro));
            Assert.True(VideoUtility.IsVideoFileNotGifNorBoomerang(clips.Intro));
            // An mp3 file and a path that does not exist are both rejected as videos.
            Assert.False(VideoUtility.IsVideoFileNotGifNorBoomerang(clips.Tone));
            Assert.False(VideoUtility.IsVideoFileNotGifNorBoomerang(clips.Named("missing.mp4")));
        }
    }
}
