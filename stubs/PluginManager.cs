// Stand-in for the ads SDK behind PluginManager: no video, network or key. Showing a rewarded video
// tells the game at once that the video started and that it was watched to the end.
using System;

public static class PluginManager
{
    public static event Action<string> onVideoStarted;
    public static event Action<string> onVideoRewarded;

    public static void ShowVideoForCoin(string placement)
    {
        onVideoStarted?.Invoke(placement);
        onVideoRewarded?.Invoke(placement);
    }

    public static void CacheVideo(string placement) { }

    internal static void Reset()
    {
        onVideoStarted = null;
        onVideoRewarded = null;
    }
}
