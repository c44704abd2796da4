/*
 * Runs VideoUtility's intro-clip check on one file and reports the result through the exit code: 2
 * for a wrong argument count, 0 when the clip is valid as an intro, and 1 otherwise.
 */
using System;
using dslrBooth.Core.Classes;

// Prints what VideoUtility reads from a clip and whether the clip may serve as an intro.
if (args.Length != 1)
{
    Console.Error.WriteLine("usage: dotnet run --project examples/VideoInfo -- <video file>");
    return 2;
}

var asIntro = VideoUtility.IsPreRollVideoValid(args[0], out var info);
// The stream details print only when info came back non-null, but the verdict below prints either
// way.
if (info != null)
{
    Console.WriteLine($"Duration: {info.Duration}");
    Console.WriteLine($"Video:    {info.CodecString}, {info.PixelFormat}, {info.FrameWidth}x{info.FrameHeight}, {info.FramesPerSecond} fps");
    Console.WriteLine(info.HasAudioStream
        ? $"Audio:    {info.AudioCodecString}, {info.AudioSampleRateInHz} Hz, {info.AudioChannelsString}"
        : "Audio:    none");
}
Console.WriteLine(asIntro.IsSuccessful ? "Valid as an intro clip." : "Not valid as an intro clip: " + asIntro.ErrorMessage);
return asIntro.IsSuccessful ? 0 : 1;
