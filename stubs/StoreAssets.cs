// Plain stand-ins for the store assets and the ad service that GameManager calls: the car
// controller, the joystick, the minimap, the two camera rigs and ConsoliAds. They hold only the
// members that are called; the ad service shows no ad, it writes the placement asked for.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
	public bool engineRunning;
}

public class EasyJoystick : MonoBehaviour
{
	public bool enable;
	public Transform XAxisTransform;
	public Transform YAxisTransform;
}

public class MapCanvasController : MonoBehaviour
{
	public Transform playerTransform;
}

public class VehicleCamera : MonoBehaviour
{
	public Transform target;
	public float distance;
	public float height;
	public float Angle;
}

public class SuccessCamera : MonoBehaviour
{
	public Transform Player;
}

public class ConsoliAds
{
	public static readonly ConsoliAds Instance = new ConsoliAds ();

	public void ShowInterstitial (int placement)
	{
		Debug.Log ("ConsoliAds interstitial " + placement);
	}

	public void ShowRewardedVideo (int placement)
	{
		Debug.Log ("ConsoliAds rewarded video " + placement);
	}
}
