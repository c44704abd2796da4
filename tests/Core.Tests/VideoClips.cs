/*
 * Builds one shared set of short media files by running ffmpeg from the install folder into a
 * fresh temp folder. The constructor makes every clip up front, and Dispose deletes the folder
 * along with anything the tests wrote into it.
 */
using System;
using System.IO;
using dslrBooth.Core.Classes;
using Helpers.Classes;
using Xunit;

namespace Core.Tests
{
    /// <summary>Clips made once per test class with the ffmpeg the library runs, in a temp folder.</summary>
    public sealed class VideoClips : IDisposable
    {
        public readonly string Folder = Directory.CreateTempSubdirectory("video-tests").FullName;
        public readonly string Main, Silent, Intro, Long, Tone, Overlay, NotVideo;

        public VideoClips()
        {
            Main = Make("main.mp4", "-f lavfi -i testsrc=size=320x240:rate=25:duration=3 -f lavfi -i sine=duration=3 -pix_fmt yuv420p -c:a aac -ac 2 -shortest");
            Silent = Make("silent.mp4", "-f lavfi -i testsrc=size=320x240:rate=25:duration=3 -pix_fmt yuv420p");
            Intro = Make("intro.mov", "-f lavfi -i testsrc=size=160x90:rate=30:duration=2 -f lavfi -i sine=sample_rate=22050:duration=2 -shortest");
            Long = Make("long.mp4", "-f lavfi -i testsrc=size=64x48:rate=5:duration=16");
            Tone = Make("tone.mp3", "-f lavfi -i sine=duration=2");
            Overlay = Make("overlay.png", "-f lavfi -i color=c=red@0.5:s=64x64,format=rgba -frames:v 1");
            // A text file with a video extension, for inputs that must be rejected by their
            // content rather than their name.
            NotVideo = Path.Combine(Folder, "notes.mp4");
            File.WriteAllText(NotVideo, "not a video");
        }

        public string Make(string name, string arguments)
        {
            // -y overwrites an existing output, and -loglevel error keeps stderr to errors so the
            // assertion message shows why a run failed; the output path is quoted so spaces
            // survive.
            var result = new ProcessExecutor(Path.Combine(AppDirectories.InstallFolder, "ffmpeg.exe"), $"-y -loglevel error {arguments} \"{Path.Combine(Folder, name)}\"").Execute();
            Assert.True(result.WasExecutionSuccessful(), result.StdError);
            return Path.Combine(Folder, name);
        }

        /// <summary>
        /// Only builds a path in the folder and creates nothing, for outputs that tests write
        /// themselves.
        /// </summary>
        public string Named(string name) => Path.Combine(Folder, name);

        /// <summary>
        /// Recursive delete, so it also removes every output the tests named with Named or Make.
        /// </summary>
        public void Dispose() => Directory.Delete(Folder, true);
    }
}
