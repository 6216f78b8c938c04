using Ahsoka.Utility;

namespace Ahsoka.Services.Video
{
    /// <summary>
    /// The "Test VideoTest FILE" command: plays a video file with the target's GStreamer player
    /// and prints the playback states.
    /// </summary>
    internal static class VideoTests
    {
        public static void TestVideo(string videoFile)
        {
            if (!File.Exists(videoFile))
            {
                Console.WriteLine("Video file not found: " + videoFile);
                return;
            }

            Console.WriteLine($"{PlaybackState.Playing}: {videoFile}");
            bool played = ProcessUtility.RunProcess("gst-launch-1.0", $"playbin uri=\"file://{Path.GetFullPath(videoFile)}\"", null, out _, out string error);
            Console.WriteLine(played ? $"{PlaybackState.Stopped}" : $"{PlaybackState.Stopped}: {error}");
        }
    }
}
