/*
 * Pause window that slides in from the right when Show is called. It then waits for a release over
 * one of three button colliders, slides back out, carries out the chosen command through the
 * object tagged "InGame" and destroys itself. Input is read only while no slide is running, so a
 * choice cannot be made mid-animation. The command index is stored in iActualCMD at click time and
 * acted on only at the end of the exit slide.
 */
using UnityEngine;

public class CInGamePausePopUp : MonoBehaviour 
{
    // ******************************
    // Public
    // ******************************
    public AudioClip sample;    //звуковой сэмпл

    public Camera cam;          //активная камера
    public GameObject[] MenuButtons;        //группа кнопок в окне группы
    public Collider2D[] MenuButtonsCollider;    //коллайдер кнопок в окне группы
    


    // ******************************
    // Private
    // ******************************
    private bool isAnim;    //статус анимации
    /// <summary>
    /// 0 slides in, 1 slides out.
    /// </summary>
    private int iDirect;    //напраление анимации - заезд или выезд
    /// <summary>
    /// Animation angle in degrees: it rises to 90 on entry and falls back to 0 on exit, and the
    /// position follows its sine.
    /// </summary>
    private float fAngle;   //угол для анимации
    /// <summary>
    /// Degrees per second, so each slide lasts 90 / 120 = 0.75 s.
    /// </summary>
    private float fSpeed = 120.0f;  //скорость анимации
    private float fPosX = 10.0f;    //положение окна по X на экране
    /// <summary>
    /// -1 means no command; EcecuteCMD matches no case for it and does nothing.
    /// </summary>
    private int iActualCMD = -1;    //выбранная кнопка из окна группы
	

    // ******************************
    // Methods
    // ******************************	
	
    float DegToRad(float deg)   //перевод из градусов в рад
    {
        return (Mathf.PI / 180F) * deg;
    }

    private void SfxPlay()  //доигрывание сэмпла
    {
        GameObject game = GameObject.FindGameObjectWithTag("Game");
        // The sound plays only when the game reports sound on and this source is idle; otherwise
        // the click stays silent.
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

    private void CheckMenu(Vector3 touchPosition)   //проверка нажатия разрешенных кнопок
    {
        Vector3 wp = cam.ScreenToWorldPoint(touchPosition);
        Vector2 touchPos = new Vector2(wp.x, wp.y);

        for(int i = 0; i < MenuButtonsCollider.Length; i++)
        {
            // Each colider is compared in order with the one collider Physics2D finds at the
            // point. The first match sets the command, starts the exit slide and plays the click.
            if (MenuButtonsCollider[0] == Physics2D.OverlapPoint(touchPos))
            {
                iDirect = 1;
                isAnim = true;
                iActualCMD = 0;
                SfxPlay();
                break;
            }
            if (MenuButtonsCollider[1] == Physics2D.OverlapPoint(touchPos))
            {
                iDirect = 1;
                isAnim = true;
                iActualCMD = 1;
                SfxPlay();
                break;
            }
            if (MenuButtonsCollider[2] == Physics2D.OverlapPoint(touchPos))
            {
                iDirect = 1;
                isAnim = true;
                iActualCMD = 2;
                SfxPlay();
                break;
            }
        }
    }

    /// <summary>
    /// c becomes the camera that turns touches into world points, so Show must run before any click
    /// is checked. The window is put at x = 10 and the entry slide starts.
    /// </summary>
    public void Show(Camera c)  //показать всплывающее окноа
    {
        cam = c;

        Vector3 pos = gameObject.transform.position;
        pos.x = fPosX;
        gameObject.transform.position = pos;
        gameObject.SetActive(true);
        iDirect = 0;
        isAnim = true;
        
    }

    private void EcecuteCMD()   //выполнеине команд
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
                case 2: //resume
                    pIn.GetComponent<CInGame>().Resume();
                    break;
            }
        }
        // Cleared so a later call without a new choice does nothing.
        iActualCMD = -1;
    }

    private void Hide() //скрдыть окно
    {
        // The command runs before the window is destroyed. Of the three, Restart and Resume also
        // clear the pause flag in CInGame.
        EcecuteCMD();
        Destroy(gameObject);
    }

    private void Anim() //анимация заезда и выезда всплывающего окна
    {
        Vector3 pos = gameObject.transform.localPosition;
        float Sin = 0;
        switch (iDirect)
        {
            case 0:
                fAngle += fSpeed * Time.deltaTime;
                if (fAngle < 90)
                {
                    Sin = (float)System.Math.Sin(DegToRad(fAngle));
                    // Sine easing: at 30 degrees sin is 0.5, so x = 10 - 5 = 5; at 90 degrees the
                    // window reaches x = 0.
                    pos.x = fPosX - (fPosX * Sin);
                    gameObject.transform.localPosition = pos;
                }
                else
                {
                    // Clamped to 90 so the exit slide starts exactly from the fully shown
                    // position.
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
                    // The exit ends back at x = 10, and only then does Hide run the stored
                    // command.
                    pos.x = fPosX;
                    gameObject.transform.localPosition = pos;
                    fAngle = 0;
                    isAnim = false;
                    Hide();
                }
                break;
        }
    }
}
