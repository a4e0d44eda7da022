// Stand-in for the ad service (it is not rebuilt on these machines): asking for an ad only logs it.
using UnityEngine;

public class CAds : MonoBehaviour
{
	public void ShowAds()
	{
		Debug.Log("CAds: an ad was asked for");
	}
}
