// Stand-in for the ConsoliAds ad SDK, not the SDK: it shows no ad, it prints the placement asked
// for, and it hands back the two store addresses that the example sets.
using System;

public class ConsoliAds
{
    public static readonly ConsoliAds Instance = new ConsoliAds();
    public string moreFunURL, rateUsURL;

    public void ShowInterstitial(int placement) => Console.WriteLine("Ad: interstitial " + placement);
    public void ShowBanner(int placement) => Console.WriteLine("Ad: banner " + placement);
    public string MoreFunURL() => moreFunURL;
    public string RateUsURL() => rateUsURL;
}
