/*
 * Runs the world map: it marks which totems are unlocked, shows rays on the newest one and routes
 * map clicks. Progress comes from the game as an unlocked level number, with twenty levels per
 * totem. Releasing the button over a totem opens its level panel if the totem is unlocked, or the
 * locked pop-up if not. The last collider returns to the main menu. While either panel is open,
 * isPopUp blocks map input until the panel calls HidePopUp as it closes.
 */
using UnityEngine;

public class CMap : MonoBehaviour {
	//--------------------------
	// Prefabs
	//--------------------------
	public AudioClip click;

	public GameObject MainMenu;
	public GameObject MainHud;
	public GameObject LevelsIcons;
	public GameObject PopUp;
	public GameObject Rays;
    public GameObject[] Totems;

	public Collider2D[] MapColliders;
	public Camera cam;

	bool isPopUp;
	//========================================================
    private void SfxPlay()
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
		// Clicks are taken on button release, and only when no panel is open.
		if(!isPopUp)
		{
			if(Input.GetMouseButtonUp(0))
			{
				CheckMenu(Input.mousePosition);
			}
			
		}
	}
	//========================================================================
	public void HidePopUp()
	{
		isPopUp = false;
		MainHud.GetComponent<CMainHud>().SetInfoText(0);
	}
	//========================================================================
	void ShowLevlesIcons(int totemID)
	{
		isPopUp = true;
		LevelsIcons.GetComponent<CLevelIcons>().Show(totemID);
	}
	//========================================================================
	void ShowPopUp()
	{
		isPopUp = true;
		PopUp.GetComponent<CMapPopUp>().Show();
	}
	//========================================================================
    private void SetMapIcon()
    {
        GameObject game = GameObject.FindGameObjectWithTag("Game");
        if (game)
        {
            CGame g = game.GetComponent<CGame>();
            if (g)
            {
                // Finds the highest unlocked totem. Level 45 gives (45 - 1) / 20 = 2, so totems 0
                // to 2 unlock; the result is clamped to the Totems array.
                int totemID = (g.GetUnlockedLevelsID() - 1) / 20;
                if (totemID < 0)
                    totemID = 0;
                if (totemID >= Totems.Length)
                    totemID = Totems.Length - 1;
                for (int i = 0; i < Totems.Length; i++)
                {
                    GameObject Totem = Totems[i];
                    if (i <= totemID)
                    {
                        Totem.GetComponent<CMapIcon>().Unlock(true);
                    }
                    else
                    {
                        Totem.GetComponent<CMapIcon>().Unlock(false);
                    }
                }
            }
        }
    }
	//========================================================================
	public void	ShowRays()
	{
		GameObject game = GameObject.FindGameObjectWithTag("Game");
		if(game)
		{
			CGame g = game.GetComponent<CGame>();
			if(g)
			{
				int totemID = (g.GetUnlockedLevelsID() - 1) / 20;
				if(totemID < 0)
					totemID = 0;
	            if (totemID >= Totems.Length)
	                totemID = Totems.Length - 1;
	            // Rays mark the newest unlocked totem, clamped the same way as in SetMapIcon.
	            Rays.GetComponent<CRays>().Show(Totems[totemID]);
			}
		}
	}
	//========================================================================
	public void	HideRays()
	{
		Rays.GetComponent<CRays>().Hide();
	}
	//========================================================================
	public void	ShowUnlockedTotem()
	{
		Show();
		ShowRays();
	}
	//========================================================================
	public void	Show()
	{
		// Resets the HUD to the map info text, refreshes the totem locks, clears isPopUp and puts
		// the game in state 1.
		MainHud.GetComponent<CMainHud>().SetInfoText(0);
		MainHud.GetComponent<CMainHud>().Show();
		MainHud.GetComponent<CMainHud>().ShowMenuHud();
		SetMapIcon();
		HidePopUp();
		gameObject.SetActive(true);
		GameObject game = GameObject.FindGameObjectWithTag("Game");
		game.GetComponent<CGame>().SetState(1);
	}
	//======================================================
	public void Hide()
	{
		HidePopUp();
		gameObject.SetActive(false);
	}
	//==========================================================
    public void BackToMainMenu()
    {
        // Hides the HUD, plays the menu click and shows the main menu before hiding the map.
        MainHud.GetComponent<CMainHud>().Hide();
        MainMenu.GetComponent<CMenu>().SfxPlay();
        MainMenu.GetComponent<CMenu>().Show();
        Hide();
    }
    //==========================================================
	void CheckMenu(Vector3 touchPosition)
    {
	    GameObject game = GameObject.FindGameObjectWithTag("Game");
		if(game)
		{
			CGame g = game.GetComponent<CGame>();
			if(g)
			{
				// Uses the same unlocked-totem formula as SetMapIcon but without the upper clamp.
				// Collider index i stands for totem i.
				int totemID = (g.GetUnlockedLevelsID() - 1) / 20;
				if(totemID < 0)
					totemID = 0;
				Vector3 p = cam.ScreenToWorldPoint(touchPosition);
				Vector2 mousePos = new Vector2(p.x, p.y);
				
				for(int i = 0; i < MapColliders.Length; i++)
				{
					if(MapColliders[i] == Physics2D.OverlapPoint(mousePos))
					{
						// The last collider is the back button. The loop stops at the first
						// collider that matches the point.
						if(i == MapColliders.Length - 1)
						{
                            BackToMainMenu();
						}
						else
						if(i <= totemID)
						{
						    SfxPlay();
                            ShowLevlesIcons(i);
						}
                        else
						{
						    SfxPlay();
                            ShowPopUp();
						}
						break;
					}			
				}             
			}
		}
                
    }
	//========================================================================
}
