/*
 * Sets a frame sprite by frameID and places it at pos, offset according to the sprite's bounds.
 */
using UnityEngine;

public class CFrameItem : MonoBehaviour 
{
	public Sprite[] pFrameSprites;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Init(int frameID, Vector2 pos)
	{
		gameObject.GetComponent<SpriteRenderer>().sprite = pFrameSprites[frameID];
		Vector3 tmp = gameObject.transform.localPosition;
		tmp.x = pos.x;
		tmp.y = pos.y;
		Vector3 corr = pFrameSprites[frameID].bounds.size;
		// A sprite 0.6 wide moves left by 0.3. Widths above 0.8 and below 1.3 move a fixed 0.2,
		// and wider sprites stay at pos.x.
		if(corr.x <= 0.8f)
			tmp.x -= corr.x*0.5f;
		else if(corr.x < 1.3f)
			tmp.x -= 0.2f;
		if(corr.y <= 0.72f )
			tmp.y -= corr.y*0.5f;
		gameObject.transform.localPosition = tmp;
	}
}
