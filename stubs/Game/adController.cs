// Stand-in for the ad network: it shows no ad; a rewarded ad is always available and reports that it was
// watched to the end, unless a test sets Watched false for an ad that was skipped.
using System;

public class adController
{
    public static readonly adController current = new adController();

    public bool Watched = true;

    public void Init()
    {
    }

    public bool isIncentivizedAvailable()
    {
        return true;
    }

    public void showIncentivizedAd(Action<bool> onFinished)
    {
        onFinished(Watched);
    }
}
