using UnityEngine;

/// <summary>
/// New-temple pop-up. It shows the newly opened temple, slides in like the win pop-up, and after
/// a tap on its button slides out, opens the map and destroys itself.
/// </summary>
public class CNextTemplePopUp : MonoBehaviour 
{
    public AudioClip sample;    // click sample

    public Camera cam;      // active camera
    public Collider2D ButtonCollider;   // button that leads to the map
    public GameObject Totem;    // sprite holder of the temple icon
    public Sprite[] TotemsSprite;   // temple icons, indexed by totemID

    private bool isAnim;    // sliding in or out
    private int iDirect;    // 0 slide in, 1 slide out
    private float fAngle;   // animation angle
    private float fSpeed = 120.0f; // degrees per second
    private float fPosX = 10.0f;    // off-screen x of the pop-up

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
        // The button is checked only after the slide-in ends.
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

    private void CheckMenu(Vector3 touchPosition)
    {
        Vector3 wp = cam.ScreenToWorldPoint(touchPosition);
        Vector2 touchPos = new Vector2(wp.x, wp.y);

        if (ButtonCollider == Physics2D.OverlapPoint(touchPos))
        {
            iDirect = 1;
            isAnim = true;
            SfxPlay();
        }
    }

    public void Show(Camera c, int totemID)
    {
        cam = c;

        Vector3 pos = gameObject.transform.position;
        pos.x = fPosX;
        // Same place as the win pop-up, a little above centre. Only x is animated.
        pos.y = 0.85f;
        gameObject.transform.position = pos;
        gameObject.SetActive(true);
        fAngle = 0;
        iDirect = 0;
        isAnim = true;

        // totemID indexes TotemsSprite directly, as in the win pop-up.
        Totem.GetComponent<SpriteRenderer>().sprite = TotemsSprite[totemID];
    }

    private void Hide()     // only a tap on the button slides the pop-up out
    {
        GameObject pIn = GameObject.FindGameObjectWithTag("InGame");
        if (pIn)
            pIn.GetComponent<CInGame>().ShowMap();
        Destroy(gameObject);
    }

    private void Anim() // slide in and out
    {
        Vector3 pos = gameObject.transform.localPosition;
        float Sin = 0;
        switch (iDirect)
        {
            case 0:
                // Same slide as the win pop-up, 0.75 s each way at 120 degrees per second.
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
                    // Hide opens the map and then destroys this object.
                    Hide();
                }
                break;
        }
    }
}
