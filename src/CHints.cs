/*
 * A hint sprite that Init places and hides, Use reveals and animates, and Reset hides again. The
 * animation shrinks the scale from 2 to 1, turns the angle from 90 degrees to 0 and fades alpha in
 * up to 0.4. GetUseFlag reports whether Use has run since the last Init or Reset.
 */
using UnityEngine;

public class CHints : MonoBehaviour 
{
	static float HINT_ALPHA = 0.4f;

	public Sprite[] pSprites;
	public Camera cam;

	bool isShow = false;
	bool isAnim = false;

	int iSpriteID;

	float fScale = 2f;
	float fAlpha = HINT_ALPHA;
	float fActualAlpha = 0f;
	float fSpeed = 2f;
	float fAngle = 90f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(isAnim)
			Anim();
	}

	void Anim()
	{
		fAngle -= fSpeed*Time.deltaTime;
		fScale -= fSpeed*Time.deltaTime;
		fActualAlpha +=  2*fSpeed*Time.deltaTime;

		if(fScale <= 1)
		{
			isAnim = false;
			fScale = 1;
			fAngle = 0f;
		}else{
			// The angle follows the scale, so the decrement above is overwritten: at scale 1.5 the
			// angle is 45 degrees. At fSpeed 2 the shrink takes half a second.
			fAngle = 90*(fScale-1);
		}
		
		Vector3 scl = new Vector3(this.fScale,this.fScale,this.fScale);
		gameObject.transform.localScale = scl;
		if(fActualAlpha >=  fAlpha)
			fActualAlpha = fAlpha;
		Color color = gameObject.GetComponent<SpriteRenderer>().color;
		color.a = fActualAlpha;
		gameObject.GetComponent<SpriteRenderer>().color = color;

		Quaternion ang = transform.localRotation;
		ang.eulerAngles = new Vector3(0,0,fAngle);
		transform.localRotation = ang;
	}

	public bool GetUseFlag()
	{
		return isShow;
	}

	public void Reset()
	{
		isAnim = false;
		isShow = false;
		fAngle = 90f;
		fScale = 2f;
		fActualAlpha = 0f;
		gameObject.SetActive(false);
	}
	public void Use()
	{
		isAnim = true;
		isShow = true;
		gameObject.SetActive(true);
	}
	public void Init(Vector3 pos, int spriteID)
	{	
		isShow = false;
		isAnim= false;
		iSpriteID = spriteID;
		fAngle = 90f;
		fScale = 2f;
        fActualAlpha = 0f;
		Vector3 corr = pSprites[iSpriteID].bounds.size;
		// pos moves by half the sprite's width and height; for example, a 1x1 sprite given (0,0)
		// lands at (0.5,0.5).
		pos.x +=  corr.x*0.5f;
		pos.y +=  corr.y*0.5f;
		Quaternion ang = transform.localRotation;
		ang.eulerAngles = new Vector3(0,0,fAngle);
		transform.localRotation = ang;
		transform.localPosition = pos;
		gameObject.GetComponent<SpriteRenderer>().sprite = pSprites[iSpriteID];
		Color color = gameObject.GetComponent<SpriteRenderer>().color;
		// Alpha is set to 0.4 while hidden, but Use fades in from fActualAlpha 0 on its first
		// animated frame.
		color.a = HINT_ALPHA;
		gameObject.GetComponent<SpriteRenderer>().color = color;
		gameObject.SetActive(false);
	}

}
