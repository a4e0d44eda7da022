using UnityEngine;

/// <summary>
/// Main menu: play opens the map, music toggles the soundtrack, more games opens the list of other
/// titles. It slides in from the right once, when the game system starts.
/// </summary>
public class CMenu : MonoBehaviour {
	//--------------------------
	// Prefabs
	//--------------------------
	public AudioClip click;

	public Camera cam;
	public GameObject Map;
	public GameObject MoreGames;
	public GameObject MsxButton;
	/// <summary>
	/// 0 shows music off, 1 shows music on.
	/// </summary>
	public Sprite[] MsxSprites;
	/// <summary>
	/// 0 play, 1 music, 2 more games.
	/// </summary>
	public Collider2D[] MenuColliders;

	private bool isAnim;
	private float fSpeed = 120.0f;
	private float fPosX = 10.0f;

	private int	iDirect;
	private float fAngle;
	//========================================================
	float DegToRad(float deg)
	{
		return Mathf.PI / 180f * deg;
	}
	//========================================================
	// Public because CMap plays the menu's click when it returns here.
    public void SfxPlay()
    {
        GameObject game = GameObject.FindGameObjectWithTag("Game");
        if (game.GetComponent<CGame>().GetSoundActive() && !GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().clip = click;
            GetComponent<AudioSource>().Play();
        }
    }
	//========================================================
	// Use this for initialization
	void Start () 
	{
	
	}
	//========================================================
	// Update is called once per frame
	void Update () 
	{
		// Taps are ignored while the menu slides in.
		if(isAnim)
			Anim();
		else
		if(Input.GetMouseButtonUp(0))
		{
			CheckMenu(Input.mousePosition);
		}
	}
	//========================================================================
	public void StartAnim()
	{
		Vector3 pos = gameObject.transform.localPosition;
		pos.x = fPosX;
		gameObject.transform.localPosition = pos;
		fAngle = 0.0f;
		iDirect = 0;
		isAnim = true;
	}
	//========================================================================
	public void Show()
	{
		gameObject.SetActive(true);
		GameObject game = GameObject.FindGameObjectWithTag("Game");
		// State 0 marks the main menu as active.
		game.GetComponent<CGame>().SetState(0);
	}
	//========================================================================
	public void SetMsxButton()
	{
		GameObject game = GameObject.FindGameObjectWithTag("Game");
		if(game)
		{
			CGame g = game.GetComponent<CGame>();
			if(g)
			{
				if(g.GetSoundActive())
					MsxButton.GetComponent<SpriteRenderer>().sprite = MsxSprites[1];
				else
					MsxButton.GetComponent<SpriteRenderer>().sprite = MsxSprites[0];
			}
		}
	}
	//========================================================================
	void ShowMap()
	{
		SfxPlay();
		Map.GetComponent<CMap>().ShowUnlockedTotem();
		gameObject.SetActive(false);
	}
	//========================================================================
	void SwitchMsx()
	{
		SfxPlay();
		GameObject game = GameObject.FindGameObjectWithTag("Game");
		if(game)
		{
			// StopMsx toggles the music and saves the choice.
			game.GetComponent<CGame>().StopMsx();
		}
		SetMsxButton();
	}
	//========================================================================
	void ShowMoreGames()
	{
		SfxPlay();
		MoreGames.SetActive(true);
		// CMoreGames sends the player back to this menu through its back area.
		MoreGames.GetComponent<CMoreGames>().Init();
		gameObject.SetActive(false);
	}
	//========================================================================
	void CheckMenu(Vector3 touchPosition)
	{
		Vector3 p = cam.ScreenToWorldPoint(touchPosition);
		Vector2 mousePos = new Vector2(p.x, p.y);
		Collider2D hit = Physics2D.OverlapPoint(mousePos);

		for(int i = 0; i < MenuColliders.Length; i++)
		{
			if(MenuColliders[i] == hit)
			{
				switch(i)
				{
				case 0: // play
					ShowMap();
					break;
				case 1: // music
					SwitchMsx();
					break;
				case 2: // more games
					ShowMoreGames();
					break;
				}
				break;
			}
		}
	}
	//======================================================
	private void Anim()
	{
		Vector3 pos = gameObject.transform.localPosition;
		float k;

		// Only the slide-in is needed: the menu hides at once when a button leads elsewhere.
		switch(iDirect)
		{
		case 0:
			// Same easing as the panels: x = 10 * (1 - sin a), reaching 0 at 90 degrees over
			// 0.75 s.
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
		}
	}
	//======================================================
}
