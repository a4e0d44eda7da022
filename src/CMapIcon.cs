/*
 * Switches a map totem between its unlocked and locked looks: unlocked hides the lock and the
 * inactive background and shows the active one, and locked does the reverse.
 */
using UnityEngine;

public class CMapIcon : MonoBehaviour {
	public GameObject Lock;
    public GameObject ActiveBkg;
    public GameObject InActiveBkg;
	public Camera cam;

    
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
    public void Unlock(bool unlock)
    {
        // Exactly one of the two backgrounds is active in either state.
        if (unlock)
        {
            Lock.SetActive(false);
            InActiveBkg.SetActive(false);
            ActiveBkg.SetActive(true);
        }
        else
        {
            Lock.SetActive(true);
            InActiveBkg.SetActive(true);
            ActiveBkg.SetActive(false);
        }
    }
	//==========================================================================
}
