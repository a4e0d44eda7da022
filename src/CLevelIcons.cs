/*
 * Shows the level selection panel for one totem: a 4 by 5 grid of twenty icons that slides in from
 * the right. Show fills the grid through Init, switches the game to state 2 and starts the slide.
 * Input is ignored while the panel animates. A click on the back collider slides the panel out,
 * and once it is hidden the panel tells the map its pop-up is closed. Any other click is turned
 * into a grid cell, and if that level's score is zero or more, the level is loaded through the
 * map, HUD and game.
 */
using UnityEngine;
using System.Collections.Generic;

public class CLevelIcons : MonoBehaviour {
	//---------------
	// Prefabs
	//---------------
	public AudioClip click;
	
	public Camera cam;
	public GameObject pIconPrefab;
    public GameObject pIcon2Prefab;

	public Sprite[] Totems;
	public GameObject LevelsTotem;
	public Collider2D BackToMainMenuCollider;

	/// <summary>
	/// Levels per totem. Level numbers are 1-based, so totem t covers t*20+1 to t*20+20, and their
	/// scores sit at indexes one lower.
	/// </summary>
	private static int MAX_LEVELS = 20;
	private List<GameObject> IconsArray = new List<GameObject>();

	/// <summary>
	/// Grid layout in world units: the size of an icon cell and the position of the top-left icon.
	/// Each later row sits fIconH lower.
	/// </summary>
	public float fIconW = 4.0f;
	public float fIconH = 3.0f;
	public float fIconX = -3.0f;
	public float fIconY = -4.0f;

	private bool isAnim;
	/// <summary>
	/// Slide speed in degrees per second along a sine curve, so a full 90-degree slide takes 0.75
	/// s. fPosX is the off-screen x position.
	/// </summary>
	private float fSpeed = 120.0f;
	private float fPosX = 10.0f;
	private int	iTotemID;
	
	private int	iDirect;
	private float fAngle;
	//=========================================================================
	float DegToRad(float deg)
	{
		return Mathf.PI / 180f * deg;
	}
	//=========================================================================
	// Use this for initialization
	void Start () 
	{
	
	}
	//=========================================================================
	// Update is called once per frame
	void Update () 
	{
		if(isAnim)
			Anim();
		else
			Control();	

	}
	//=========================================================================
	public void Show(int totemID)
	{
		GameObject mainHud = GameObject.FindGameObjectWithTag("MainHud");
		if(mainHud)
			mainHud.GetComponent<CMainHud>().SetInfoText(1);
		
		// Init runs with the panel at x = 0, then the panel moves to fPosX so the slide-in starts
		// off-screen.
		Vector3 pos = gameObject.transform.localPosition;
		pos.x = 0;
		gameObject.transform.localPosition = pos;
		Init(totemID);
		pos.x = fPosX;
		gameObject.transform.localPosition = pos;
		gameObject.SetActive(true);
		fAngle = 0.0f;
		iDirect = 0;
		isAnim = true;

		GameObject game = GameObject.FindGameObjectWithTag("Game");
		game.GetComponent<CGame>().SetState(2);
	}
	//=========================================================================
	void Hide()
	{
		GameObject map = GameObject.FindGameObjectWithTag("Map");
		if(map)
			map.GetComponent<CMap>().HidePopUp();
		gameObject.SetActive(false);
	}
	//=========================================================================
	public void Redraw()
	{
		
	}
	//=========================================================================
    private void SfxPlay()
    {
        GameObject game = GameObject.FindGameObjectWithTag("Game");
        if (game.GetComponent<CGame>().GetSoundActive() && !GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().clip = click;
            GetComponent<AudioSource>().Play();
        }
    }
	//=========================================================================
	public void BackToMap()
	{
		fAngle = 90.0f;
		iDirect = 1;
		isAnim = true;
        SfxPlay();
	}
	//=========================================================================
	void LoadLevel(int levelID)
	{
		GameObject map = GameObject.FindGameObjectWithTag("Map");
		if(map)
		{
			map.GetComponent<CMap>().HideRays();
			map.GetComponent<CMap>().Hide();
		}
		GameObject hud = GameObject.FindGameObjectWithTag("MainHud");
		if(hud)
			hud.GetComponent<CMainHud>().ShowInGameHud();
		GameObject game = GameObject.FindGameObjectWithTag("Game");
		if(game)
			game.GetComponent<CGame>().PlayLevel(levelID);
		gameObject.SetActive(false);
	}
	//=========================================================================
	void	GetLevel()
	{
		GameObject game = GameObject.FindGameObjectWithTag("Game");
		CGame g = game.GetComponent<CGame>();

		Vector3 touchPosition = Input.mousePosition;
		Vector3 p = cam.ScreenToWorldPoint(touchPosition);
		Vector2 mousePos = new Vector2(p.x, p.y);

		Vector3 pos = gameObject.transform.localPosition;
		// The half-icon shift centers each cell on its icon. With the default layout, the panel at
		// x = 0 and totem 1, a click at (1, -7) gives x = 6 and y = 4.5, so col 1 and row 1, score
		// index 25 and level 26.
		float x = mousePos.x - fIconX + fIconW * 0.5f - pos.x;
		float y = fIconY - mousePos.y + fIconH * 0.5f;


		// Flooring keeps clicks just past the left or top edge out of column or row 0.
		int col = Mathf.FloorToInt(x / fIconW);
		int row = Mathf.FloorToInt(y / fIconH);

		if(col >= 0 && col < 4 && row >= 0 && row < 5)
		{
			SfxPlay();
            // A negative score marks a locked level. The click sound plays for any cell in the
            // grid, but only unlocked levels load.
            if (g.GetScore(col + row*4 + iTotemID * MAX_LEVELS) >= 0)
				    LoadLevel(col +row*4 + iTotemID*MAX_LEVELS + 1);
		}
	}	
	//=========================================================================
	private void Control()
	{
		Vector3 touchPosition = Input.mousePosition;
		Vector3 p = cam.ScreenToWorldPoint(touchPosition);
		Vector2 mousePos = new Vector2(p.x, p.y);
		if(Input.GetMouseButtonDown(0))
		{
			// OverlapPoint returns a single collider, so the back button counts only when it is
			// the collider found at that point.
			if(BackToMainMenuCollider == Physics2D.OverlapPoint(mousePos))
			{
				BackToMap();
			}
			else
			{
				GetLevel();
			}
		}
	}
	//=========================================================================
	private void Anim()
	{
		Vector3 pos = gameObject.transform.localPosition;
		float k;
		
		switch(iDirect)
		{
		case 0:
			// Slide-in follows x = fPosX * (1 - sin angle). At 30 degrees x is 5, and at 90
			// degrees it snaps to 0 and stops.
			fAngle += fSpeed * Time.deltaTime;
			if(fAngle < 90.0f)
			{
				k = (float)System.Math.Sin(DegToRad(fAngle));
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
			// Slide-out runs the same curve backwards and hides the panel when the angle reaches
			// 0.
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
	//=========================================================================
	private void ClearIconsArray()
	{
		// Destroys the previous totem's icons so Init can rebuild the grid without duplicates.
		for(int i = 0; i < IconsArray.Count; i++)
		{
			GameObject icon = IconsArray[i];
			Destroy(icon);
		}
		IconsArray.Clear();
	}
	//=========================================================================
	public void Init(int totemID)
	{
		ClearIconsArray();
		Vector3 pos = new Vector3(fIconX, fIconY, 0.0f);
		int status = 1;
		int col = 0;

		GameObject game = GameObject.FindGameObjectWithTag("Game");
		CGame g = game.GetComponent<CGame>();

		iTotemID = totemID;
		LevelsTotem.GetComponent<SpriteRenderer>().sprite = Totems[totemID];
	
		int index = 0;
		for(int i = 0; i < MAX_LEVELS; i++)
		{
			// index is the 1-based level number, so totem 4 gives 81 to 100.
			index = i + 1 + iTotemID * MAX_LEVELS;
			if(g.GetScore(index - 1) >= 0)
				status = 1;
			else
				status = 0;
				

			GameObject icon;
            // Level 100 and above uses the second icon prefab and Init2.
            if(index < 100)
			    icon = Instantiate(pIconPrefab,  new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
            else
                icon = Instantiate(pIcon2Prefab,  new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
			if(index < 100)
				icon.GetComponent<CIcon>().Init(pos, index, status);
            else
                icon.GetComponent<CIcon>().Init2(pos, index, status);

            icon.transform.parent = gameObject.transform;
			IconsArray.Add(icon);
			// After four icons, the row wraps back to fIconX and moves down by one row.
			col++;
			pos.x += fIconW;
			if(col >= 4)
			{
				col = 0;
				pos.x = fIconX;
				pos.y -= fIconH;
			}
		}
	}
	//=========================================================================
}
