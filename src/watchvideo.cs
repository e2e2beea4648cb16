using UnityEngine;

/// <summary>
/// Asks the ad service for a rewarded video.
/// </summary>
public class watchvideo : MonoBehaviour
{
	public void watchVideo ()
	{
		ConsoliAds.Instance.ShowRewardedVideo (1);
	}
}
