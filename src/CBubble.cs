using UnityEngine;

public class CBubble : MonoBehaviour 
{
	public Sprite[] BubbleSpriteArray;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Init(int color)
	{
		gameObject.GetComponent<SpriteRenderer>().sprite = BubbleSpriteArray[color];
	}
}
