using UnityEngine;

/// <summary>
/// Level-failed pop-up. It slides in from x = 10, takes one tap on restart or main, slides out, and
/// only then runs the chosen command and destroys itself.
/// </summary>
public class InGameFailedPopUp : MonoBehaviour 
{
    // ******************************
    // Public
    // ******************************
    public AudioClip sample;    // click sample

    public Camera cam;          // active camera
    public GameObject[] MenuButtons;        // buttons of the pop-up
    public Collider2D[] MenuButtonsCollider;    // 0 restart, 1 main

    // ******************************
    // Private
    // ******************************
    private bool isAnim;    // sliding in or out
    private int iDirect;    // 0 slide in, 1 slide out
    private float fAngle;   // animation angle
    private float fSpeed = 120.0f;  // degrees per second
    private float fPosX = 10.0f;    // off-screen x of the pop-up
    /// <summary>
    /// -1 means no choice was made. EcecuteCMD resets it so a later call does nothing.
    /// </summary>
    private int iActualCMD = -1;    // chosen button

    // ******************************
    // Methods
    // ******************************	

    float DegToRad(float deg)
    {
        return (Mathf.PI / 180F) * deg;
    }

    private void SfxPlay()
    {
        GameObject game = GameObject.FindGameObjectWithTag("Game");
        if (game.GetComponent<CGame>().GetSoundActive() == true)
        {
            if (GetComponent<AudioSource>().isPlaying == false)
            {
                GetComponent<AudioSource>().clip = sample;
                GetComponent<AudioSource>().Play();
            }
        }
    }

    // Use this for initialization
    void Start() 
    {
		
    }

	// Update is called once per frame
	void Update () 
    {
	    // Taps are ignored while sliding, so a second choice can't override the first during the
	    // exit.
	    if(isAnim)
        {
            Anim();
        }
        else
        {
            if (Input.GetMouseButtonUp(0))
            {
                CheckMenu(Input.mousePosition);
            }
        }
	}

    private void CheckMenu(Vector3 touchPosition)   // checks the two buttons
    {
        Vector3 wp = cam.ScreenToWorldPoint(touchPosition);
        Vector2 touchPos = new Vector2(wp.x, wp.y);
        Collider2D hit = Physics2D.OverlapPoint(touchPos);

        // Only restart (0) and main (1) exist on this pop-up.
        for (int i = 0; i < MenuButtonsCollider.Length; i++)
        {
            if (MenuButtonsCollider[i] == hit)
            {
                iDirect = 1;
                isAnim = true;
                iActualCMD = i;
                SfxPlay();
                break;
            }
        }
    }

    /// <summary>
    /// Places the panel off-screen at fPosX and starts the slide-in from the right edge.
    /// </summary>
    public void Show(Camera c)
    {
        cam = c;

        Vector3 pos = gameObject.transform.position;
        pos.x = fPosX;
        gameObject.transform.position = pos;
        gameObject.SetActive(true);
        fAngle = 0;
        iDirect = 0;
        isAnim = true;
    }

    private void EcecuteCMD()   // runs the chosen command
    {
        GameObject pIn = GameObject.FindGameObjectWithTag("InGame");
        if (pIn)
        {
            switch (iActualCMD)
            {
                case 0: //restart
                    pIn.GetComponent<CInGame>().Restart();
                    break;
                case 1: //back to main
                    pIn.GetComponent<CInGame>().BackToMain();
                    break;
            }
        }
        iActualCMD = -1;
    }

    private void Hide()
    {
        // The command runs before Destroy, so it still runs if the command disables the in-game
        // screen.
        EcecuteCMD();
        Destroy(gameObject);
    }

    private void Anim() // slide in and out
    {
        Vector3 pos = gameObject.transform.localPosition;
        float Sin = 0;
        switch (iDirect)
        {
            case 0:
                // At 120 degrees per second the slide takes 0.75 s. x = 10·(1 − sin a) eases from
                // 10 to 0.
                fAngle += fSpeed * Time.deltaTime;
                if (fAngle < 90)
                {
                    Sin = (float)System.Math.Sin(DegToRad(fAngle));
                    pos.x = fPosX - (fPosX * Sin);
                    gameObject.transform.localPosition = pos;
                }
                else
                {
                    fAngle = 90;
                    pos.x = 0;
                    gameObject.transform.localPosition = pos;
                    isAnim = false;
                }
                break;
            case 1:
                fAngle -= fSpeed * Time.deltaTime;
                if (fAngle > 0)
                {
                    Sin = (float)System.Math.Sin(DegToRad(fAngle));
                    pos.x = fPosX - (fPosX * Sin);
                    gameObject.transform.localPosition = pos;
                }
                else
                {
                    pos.x = fPosX;
                    gameObject.transform.localPosition = pos;
                    fAngle = 0;
                    isAnim = false;
                    // Hide runs the command and then destroys this object.
                    Hide();
                }
                break;
        }
    }
}
