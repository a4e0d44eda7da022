/*
 * Slides the locked-totem pop-up in from the right and slides it out again when its back collider
 * is clicked, using the same sine curve as the level panel. Clicks are read on release and only
 * while no slide is running. Once the pop-up is out, Hide tells the map it has closed so map input
 * resumes.
 */
using UnityEngine;
using System;

public class CMapPopUp : MonoBehaviour {
	public Collider2D BackCollider;
	public Camera cam;
	public GameObject Map;
	private bool isAnim;
	private float fSpeed = 120.0f;
	private float fPosX = 10.0f;
	
	private int	iDirect;
	private float fAngle;
	//========================================================================
	float DegToRad(float deg)
	{
		return Mathf.PI / 180f * deg;
	}
	//========================================================================
	// Use this for initialization
	void Start () 
	{
	
	}
	//========================================================================
	// Update is called once per frame
	void Update () 
	{
		if(isAnim)
			Anim();
		else
		if(Input.GetMouseButtonUp(0))
		{
			CheckMenu(Input.mousePosition);
		}
	}
	//========================================================================
	void CheckMenu(Vector3 touchPosition)
	{
		Vector3 p = cam.ScreenToWorldPoint(touchPosition);
		Vector2 mousePos = new Vector2(p.x, p.y);
			if(BackCollider == Physics2D.OverlapPoint(mousePos))
			{
				iDirect = 1;
				isAnim = true;
			}
	}
	//========================================================================
	public void Show()
	{
		Vector3 pos = gameObject.transform.localPosition;
		pos.x = fPosX;
		gameObject.transform.localPosition = pos;
		gameObject.SetActive(true);
		// fAngle is not reset here. It is 0 at first and after each completed slide-out, so the
		// slide-in starts from the edge.
		iDirect = 0;
		isAnim = true;
	}
	//======================================================
	private void Hide()
	{
		Map.GetComponent<CMap>().HidePopUp();
		gameObject.SetActive(false);
	}
	//======================================================
	private void Anim()
	{
		Vector3 pos = gameObject.transform.localPosition;
		float k;
		
		switch(iDirect)
		{
		case 0:
			fAngle += fSpeed * Time.deltaTime;
			if(fAngle < 90.0f)
			{
				k = (float)System.Math.Sin(DegToRad(fAngle));
				// x = fPosX * (1 - sin angle), giving 10 at 0 degrees, 5 at 30 degrees and 0 at 90
				// degrees.
				pos.x =  fPosX - fPosX * k;
				gameObject.transform.localPosition = pos;
			}
			else
			{
				fAngle = 90.0f;
				pos.x = 0.0f;
				gameObject.transform.localPosition = pos;
				isAnim = false;
			}
			break;
		case 1:
			fAngle -= fSpeed * Time.deltaTime;
			if(fAngle > 0.0f)
			{
				k = (float)System.Math.Sin(DegToRad(fAngle));
				pos.x =  fPosX - fPosX * k;
				gameObject.transform.localPosition = pos;
			}
			else
			{
				pos.x = fPosX;
				gameObject.transform.localPosition = pos;
				fAngle = 0.0f;
				isAnim = false;
				Hide();
			}
			break;
		}
	}
	//======================================================
}
