/*
 * Contract through which a player's playback status and media duration are both read and written.
 */
namespace FormsVideoLibrary 
{
    public interface IVideoPlayerController 
    {
        VideoStatus Status 
        {
            get;
            set;
        }

        System.TimeSpan Duration 
        {
            get;
            set;
        }
    }
}
