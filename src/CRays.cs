using UnityEngine;

/// <summary>
/// Light rays behind the newest unlocked temple on the map.
/// </summary>
public class CRays : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	
	}
	//==========================================================================
	// Update is called once per frame
	void Update () 
	{
	
	}
	//==========================================================================
	public void Show(GameObject totem)
	{
		// Takes the temple's world x and y and keeps its own z, so the rays stay behind it.
		Vector3 pos = gameObject.transform.position;
		Vector3 totemPos = totem.transform.position;
		pos.x = totemPos.x;
		pos.y = totemPos.y;
		gameObject.transform.position = pos;
		gameObject.SetActive(true);
	}
	//==========================================================================
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	//==========================================================================
}
