/*
 * Example of the FormsVideoLibrary contract: a player that keeps its status and duration, driven
 * through IVideoPlayerController from not ready, to playing a two-minute video, to paused.
 */
using System;
using FormsVideoLibrary;

namespace VideoPlayerExample
{
    class ExamplePlayer : IVideoPlayerController
    {
        public VideoStatus Status { get; set; }

        public TimeSpan Duration { get; set; }
    }

    static class Program
    {
        static void Main()
        {
            IVideoPlayerController player = new ExamplePlayer();
            Console.WriteLine($"{player.Status}, duration {player.Duration}");

            player.Status = VideoStatus.Playing;
            player.Duration = TimeSpan.FromMinutes(2);
            Console.WriteLine($"{player.Status}, duration {player.Duration}");

            player.Status = VideoStatus.Paused;
            Console.WriteLine($"{player.Status}, duration {player.Duration}");
        }
    }
}
