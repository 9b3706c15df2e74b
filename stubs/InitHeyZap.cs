// Stand-in for the ads plug-in: a preload only fetches the ad; a shown rewarded video is watched to the
// end, so it reports the incentive for its tag.
using UnityEngine;

public static class InitHeyZap
{
	public enum AdsType { RewardedVideo }
	public enum EventType { IncentievedSuccess }

	public delegate void HeyZapActivity(AdsType adType, EventType eventType, string adTag);
	public static event HeyZapActivity OnHeyZapActivity;

	public static void AdRequest(AdsType adType, string tag, bool preload)
	{
		Debug.Log((preload ? "Ad fetched: " : "Ad played: ") + adType + " " + tag);
		if (!preload && OnHeyZapActivity != null) OnHeyZapActivity(adType, EventType.IncentievedSuccess, tag);
	}
}
