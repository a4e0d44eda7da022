using UnityEngine;

public class CHitMarker : MonoBehaviour 
{
	public Sprite[] SpritesArray;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void Recolor(int color)
	{
		gameObject.GetComponent<SpriteRenderer>().sprite = SpritesArray[color];
	}
		
	public void Init(Vector3 pos, int color)
	{
		Set(pos);
		Recolor(color);
	}

	public void Set(Vector3 pos)
	{
		// Sets the world position, unlike the local positions used by the other items.
		gameObject.transform.position = pos;
	}
}
