/*
 * Level-won window. Show places it, fills the score and diamond digits and the temple icon, and
 * starts a slide in from x = 10; clicks are read only after the slide ends. Every frame, Update
 * also refreshes both counters from the CHud on the object tagged "InGameHud", so while that
 * object exists its totals replace the numbers passed to Show. Choosing a button starts the slide
 * out, and at its end the stored command (restart, back to main or next level) is sent to CInGame
 * before the window destroys itself.
 */
using UnityEngine;

public class CInGameWinPopUp : MonoBehaviour 
{
    public AudioClip sample;    //звуковой сэмпл

    public Camera cam;      //активная камера
    public GameObject[] MenuButtons;    //набор кнопок окна статуса
    public Collider2D[] MenuButtonsCollider;    //коллайдер кнопок окна статуса
    /// <summary>
    /// One digit per element, most significant first; SetScore starts at the hundred-thousands
    /// place.
    /// </summary>
    public GameObject[] ScoreCounter;   //набор мисащных объектцов со спрайт рендерером для очков
    public GameObject[] DiamondsCounter;    //аналогично для алмазов
    public Sprite[] DigitsSprite;   //набор цифр - спрайтов числа очков
    public GameObject Totem;    //префаб расположения иконки храма (надпись закрытого храма)
    /// <summary>
    /// Indexed directly by the totem value passed to Show.
    /// </summary>
    public Sprite[] TotemsSprite;   //массив спрайтов с иконками храма  + надпись закрытого храма

    private bool isAnim;    //активность анимации всплывающего окна
    private int iDirect;    //ссылка направления анимации
    private float fAngle;   //угол анимации
    /// <summary>
    /// Degrees of animation angle per second, so a full slide takes 90 / 120 = 0.75 s.
    /// </summary>
    private float fSpeed = 120.0f; //скорость перемещения
    private float fPosX = 10.0f;    //координата позиции всплывающего окна по Х
    private int iActualCMD = -1;    //выбранная кнопка в окне
	
    float DegToRad(float deg)   //перевод из градусов в рад
    {
        return (Mathf.PI / 180F) * deg;
    }

    private void SfxPlay()  //доигрывание сэмпла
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
        // Runs before the animation check, so the counters update during slides as well.
        GetScores();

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

    private void GetScores()    //запросить очки алмазы за уровень
    {
        GameObject pHud = GameObject.FindGameObjectWithTag("InGameHud");
        if (pHud)
        {
            CHud hud = pHud.GetComponent<CHud>();
            
            SetDiamondsCounter(hud.GetDiamonds());
            // CHud.GetScore returns its base score plus level score and also redraws the HUD's own
            // score counter.
            SetScore(hud.GetScore());
        }
    }

    private void CheckMenu(Vector3 touchPosition)   //проверка нажатия допустимых кнопок всплывающего окна
    {
        Vector3 wp = cam.ScreenToWorldPoint(touchPosition);
        Vector2 touchPos = new Vector2(wp.x, wp.y);

        for (int i = 0; i < MenuButtonsCollider.Length; i++)
        {
            // The first matching collider picks the command: 0 restarts, 1 goes back to main, 2
            // loads the next level.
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

    public void SetDiamondsCounter(int diamonds)    //показать сообщение с кол-вом алмазов
    {
        int iDiamonds = diamonds;
        int Digit = 0;
        int Divisor = 100;
        int i;

        i = 0;
        // Three places: 57 shows 0,5,7. A digit outside 0 to 9 is skipped, leaving that sprite
        // unchanged.
        while (i < 3)
        {
            Digit = iDiamonds / Divisor;
            if ((Digit >= 0) && (Digit < 10))
            {
                DiamondsCounter[i].GetComponent<SpriteRenderer>().sprite = DigitsSprite[Digit];
            }
            iDiamonds = iDiamonds - (Digit * Divisor);
            i++;
            Divisor = Divisor / 10;
        }
    }

    public void SetScore(int score) //показать количество очков за уровень
    {
        int iScore = score;
        int Digit = 0;
        int Divisor = 100000;
        int i;

        i = 0;
        // Divisor starts at 100000 and drops tenfold per element, so six elements show 4213 as
        // 0,0,4,2,1,3. For 1234567 the first digit is 12, so that sprite keeps its old image,
        // while the remainder 34567 fills the rest as 3,4,5,6,7.
        while (i < ScoreCounter.Length)
        {
            Digit = iScore / Divisor;
            if ((Digit >= 0) && (Digit < 10))
            {
                ScoreCounter[i].GetComponent<SpriteRenderer>().sprite = DigitsSprite[Digit];
            }
            iScore = iScore - (Digit * Divisor);
            i++;
            Divisor = Divisor / 10;
        }
    }

    public void Show(Camera c, int totem, int score, int diamonds)  //показать всплыающее окно
    {
        cam = c;

        Vector3 pos = gameObject.transform.position;
        pos.x = fPosX;
        // The window is raised to y = 0.85; Anim changes only x, so this height holds through both
        // slides.
        pos.y = 0.85f;
        gameObject.transform.position = pos;
        gameObject.SetActive(true);
        iDirect = 0;
        isAnim = true;

        SetDiamondsCounter(diamonds);
        SetScore(score);

        // totem must be a valid index into TotemsSprite.
        Totem.GetComponent<SpriteRenderer>().sprite = TotemsSprite[totem];
    }

    private void EcecuteCMD()   //выполнить команды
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
                case 2: //next level
                    // NextLevel clears the pause flag in CInGame before asking the board for the
                    // next level.
                    pIn.GetComponent<CInGame>().NextLevel();
                    break;
            }
        }
        // Reset to -1 so the command cannot run twice.
        iActualCMD = -1;
    }

    private void Hide() //скрыть всплывающее окно
    {
        EcecuteCMD();
        Destroy(gameObject);
    }

    private void Anim() //анимация всплывающего окна - заезд и выезд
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
                    // At 60 degrees sin is about 0.866, so x is about 1.34; the window slows as it
                    // nears 0.
                    pos.x = fPosX - (fPosX * Sin);
                    gameObject.transform.localPosition = pos;
                }
                else
                {
                    // Clamping to 90 makes the exit slide start exactly at the shown position.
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
                    // Hide runs the command only after the window is back at x = 10.
                    Hide();
                }
                break;
        }
    }
}
