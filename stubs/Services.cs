// Plain stand-ins, not real services. The ad network: every rewarded video is ready and is watched to
// the end; only a test's own call may set rewardedVideoReady to false. The share sheet prints its message.
using System;

public static class AdNetwork
{
    public static bool rewardedVideoReady = true;

    public static void ShowRewardedVideo(Action watched)
    {
        Console.WriteLine("ad: rewarded video watched");
        watched();
    }
}

public static class ShareSheet
{
    public static void Share(string message) => Console.WriteLine("share: " + message);
}
