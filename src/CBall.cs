using UnityEngine;

/// <summary>
/// The ball shown inside a board cell. Init picks its sprite by the cell's raw colour code.
/// </summary>
public class CBall : MonoBehaviour 
{
	public Sprite[] BallSpriteArray;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Init(int color)
	{
		gameObject.GetComponent<SpriteRenderer>().sprite = BallSpriteArray[color];
	}
}
