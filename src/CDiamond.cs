using UnityEngine;

public class CDiamond : MonoBehaviour 
{
	public GameObject Mask;
	// Use this for initialization
	void Start () 
	{
		Animator anim = GetComponent<Animator>();
		if(anim != null)
		{
			// Starting each diamond's animation at a random normalized time keeps neighbouring
			// diamonds from pulsing in lockstep.
			float startTime = Random.Range(0,1f);
			anim.Play(0,-1,startTime);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void RemoveMask()
	{
		Mask.SetActive(false);
	}
}
