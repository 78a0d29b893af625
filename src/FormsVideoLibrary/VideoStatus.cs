/*
 * Playback states a video player can report: not ready, playing or paused.
 */
namespace FormsVideoLibrary
{
    public enum VideoStatus
    {
        NotReady,
        Playing,
        Paused
    }
}
