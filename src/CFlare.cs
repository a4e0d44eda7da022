using UnityEngine;

public class CFlare : MonoBehaviour 
{
	public float angle;
	public GameObject flare;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Rotates by angle degrees every frame, so the spin speed depends on the frame rate.
		Vector3 ang = new Vector3(0,0,angle);
		flare.transform.Rotate(ang);
	}
}
