using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Top-panel HUD. It draws the score, level and gem counters, the aiming arrow with its dotted
/// trajectory, and the queued balls, and it sends taps to the board or the in-game controller.
/// </summary>
public class CHud : MonoBehaviour
{
    // ******************************
    // Public
    // ******************************	
    public GameObject CurrentBall;  //стреляющий шарик
    public GameObject NextBall;     //след шарик
    public GameObject Next2Ball;     //след шарик - вторая очередь
    public GameObject Arrow;        //стрелка
    public GameObject ArrowObject;
    public GameObject ProgressBar;  //уровень орбуждения

    public GameObject Water;

    public GameObject[] BonuseIcons;//иконки бонус игровых шариков
    public GameObject[] pButtons;   //кнопки
    public Collider2D[] pColliders; //кнопки - коллиадры
    public GameObject[] pLevelNumbers;//номер уровня в верхнем левом углу

    public GameObject[] ScoreCounter; //очки внижу по цетру
    public GameObject[] DiamondsCounter;    //Алмазцы - внизу по-правее от очков

    public GameObject HitMarkerPrefab;      //заготовка для создания линии направление выстрела
    public GameObject HitMarkerParent;      //виртуальный объект - для удобства работы, как таковой по большоому счету не нужен

    //анимация подствра работает везде но работает когда шарик - бонусовый
    public GameObject AnimBonusBall;    //анимация подствра работает везде но работает когда шарик - бонусовый
    public GameObject[] AnimsBonusBallArray;//массив префабов для ускорения и уменьшения кол-во кода выбора анимации подствра

    public Sprite[] pDigitsSprite;      //массив спрайтов цифр для очков и номера уровня
    public Sprite[] BallsArray;         //массив спрайтов для шариков
    public Sprite[] ArrowsArray;        //массив спрайтов для стрелки

    public AudioClip[] Clips;           //массив звукоых сэмплов

    public Camera cam;                  //активная камера

    /// <summary>
    /// Index into Clips. SFX_CLICK and SFX_MONEY must match the order in which the clips are
    /// assigned in the inspector.
    /// </summary>
    private static int SFX_CLICK = 0;   //звук при нвжатии на игровую кнопку
    private static int SFX_MONEY = 1;   //звук при нвжатии на игровую кнопку

    /// <summary>
    /// Most points moved from the pending pool into the shown score per frame. A gain of 200 shows
    /// up over three frames as 72, 72 and 56.
    /// </summary>
    private static int ADD_SCORE_TO_HUD = 72;   //число очков для анимацции очков в верхней панели интерфейса

    /// <summary>
    /// Price in gems for each bonus ball. The same order (colour, bomb, fireball) sets which
    /// BonuseIcons entry is shown and which bonusID is bought.
    /// </summary>
    private static int COLOR_PRICE = 10;        //цена покупки бонусового шарика
    private static int BOMB_PRICE = 12;
    private static int FIREBALL_PRICE = 14;

    private int iAddScore;      //количество очков для анимации в локальной переменной
    private int iScore;         //очки
    private int iLevelScore;    //очки полученные в текущей игре
    private int iDiamonds;      //алмазы

    private int iMode;          //режим игры

    private List <CHitMarker> HitMarkerArray = new List<CHitMarker>(); //массив для создания/хранения линии направления выстрела
    /// <summary>
    /// The trajectory line is built once with this many dots. DrawHitLine only moves these dots and
    /// never adds any.
    /// </summary>
    private static int HIT_MARKER_ITEMS = 30;                           //фиксированное количество элементов в линии направления выстрела

    private float RadToDeg(float rad)   //перевод из рад в градусы
    {
        return 180F / Mathf.PI * rad;
    }

    private float DegToRad(float deg)   //преворт из градусов в рад
    {
        return Mathf.PI / 180F * deg;
    }

    // Use this for initialization
    void Start()    //стартовый метод для создания линии направления выстрела
    {
        MakeHitMarker();
    }

    /// <summary>
    /// Places the existing dots along the aim direction. Each step is 0.5 units, and the horizontal
    /// step flips sign past ±2.74, so the line bounces off the side walls.
    /// </summary>
    private void DrawHitLine(float alpha)   //рисование линии по отвесу
    {
        float alphaR = DegToRad(alpha);
        float xmin = -2.74F;
        float xmax = 2.74F;
        float posY;
        float posX;

        float x = -0.5f * (float)System.Math.Sin(alphaR);
        float y = 0.5f * (float)System.Math.Cos(alphaR);

        // Start four steps out from the cannon, then add one step before placing each dot. The
        // first dot therefore sits five steps away, clear of the ball.
        posX = 4 * x;
        // At alpha 0 the dots climb straight up from y = -3.292 in steps of 0.5.
        posY = -3.292022f+4 * y;
        for(int i = 0; i < HitMarkerArray.Count; i++)
        {
            posX += x;
            posY += y;

            // Flipping x changes only later steps, so the dot that crossed the wall is still drawn
            // past ±2.74.
            if (posX > xmax)
            {
                x *= -1;
            }

            if (posX < xmin)
            {
                x *= -1;
            }

            HitMarkerArray[i].Set(new Vector3(posX, posY, 0));
        }
    }

    private void RecolorHitMarker(int color)    //Перекраска маркеров - элементы линии направления выстрела
    {
        for (int i = 0; i < HitMarkerArray.Count; i++)
        {
            HitMarkerArray[i].Recolor(color);
        }
    }

    /// <summary>
    /// Mirrors the geometry of DrawHitLine at angle 0. Any change to the step, the start or the
    /// wall limits must be made in both methods.
    /// </summary>
    private void MakeHitMarker()    //создание маркеров линии
    {
        float alphaR = DegToRad(0);
        float xmin = -2.74F;
        float xmax = 2.74F;
        float posY;
        float posX;

        float x = -0.5f * (float)System.Math.Sin(alphaR);
        float y = 0.5f * (float)System.Math.Cos(alphaR);

        posX = 4 * x;
        posY = -3.292022f + 4 * y;

        GameObject tmpObj;
        
        for (int i = 0; i < HIT_MARKER_ITEMS; i++)
        {
            posX += x;
            posY += y;

            if (posX > xmax)
            {
                x *= -1;
            }

            if (posX < xmin)
            {
                x *= -1;
            }

            tmpObj = Instantiate(HitMarkerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            HitMarkerArray.Add(tmpObj.GetComponent<CHitMarker>());
            // The dot is added first and then read back by index i. This holds only while the list
            // starts empty, so running this twice would misplace the dots.
            HitMarkerArray[i].Init(new Vector3(0, 0, 0), 8);
            HitMarkerArray[i].transform.parent = HitMarkerParent.transform;
            HitMarkerArray[i].Set(new Vector3(posX, posY, 0));
        }
    }

	// Update is called once per frame
	void Update () 
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A tap is checked on press here, while the pop-ups check on release. A single click
            // can therefore hit the HUD and a pop-up in different frames.
            CheckButton(Input.mousePosition);
        }

        if(iAddScore > 0)
        {
            AnimAddScore();
        }
	}

    /// <summary>
    /// The sound is skipped rather than queued while another clip is playing, so quick repeated
    /// taps play a single click.
    /// </summary>
    private void SfxPlay(int clipID)    //доигрывание звуковго сэмпла
    {
        GameObject game = GameObject.FindGameObjectWithTag("Game");
        if (game.GetComponent<CGame>().GetSoundActive() == true)
        {
            if (GetComponent<AudioSource>().isPlaying == false)
            {
                GetComponent<AudioSource>().clip = Clips[clipID];
                GetComponent<AudioSource>().Play();
            }
        }
    }

    /// <summary>
    /// Also redraws the counter with the full total as a side effect. The win pop-up calls this
    /// every frame.
    /// </summary>
    public int GetScore()   //Получение очков
    {
        int score = iScore + iLevelScore;
        SetScore(score);

        return score;
    }

    public int GetDiamonds()    //получение алмазов
    {
        return iDiamonds;
    }

    /// <summary>
    /// Six digits from 100000 down, one sprite per ScoreCounter entry. For 1234567 the leading
    /// digit is 12, which is out of range, so that sprite is left unchanged. The loop assumes
    /// ScoreCounter has at most six entries.
    /// </summary>
    public void SetScore(int score) //присвоение очков
    {
        int rest = score;
        int Digit = 0;
        int Divisor = 100000;
        int i;

        i = 0;
        while (i < ScoreCounter.Length)
        {
            Digit = rest / Divisor;
            if ((Digit >= 0) && (Digit < 10))
            {
                ScoreCounter[i].GetComponent<SpriteRenderer>().sprite = pDigitsSprite[Digit];
            }
            rest = rest - (Digit * Divisor);
            i++;
            Divisor = Divisor / 10;
        }
    }

    public void SetDiamonds(int diamonds)   //присвоение алмазов
    {
        iDiamonds = diamonds;

        GameObject pGame = GameObject.FindGameObjectWithTag("Game");
        pGame.GetComponent<CGame>().SetDiamonds(iDiamonds);

        SetDiamondsCounter(iDiamonds);
    }

    public void SetDiamondsCounter(int diamonds) //отрисовка алмазов
    {
        // The bonus-icon checks below read the stored this.iDiamonds and not the value passed in.
        int rest = diamonds;
        int Digit = 0;
        int Divisor = 100;
        int i;

        i = 0;
        while (i < 3)
        {
            Digit = rest / Divisor;
            if ((Digit >= 0) && (Digit < 10))
            {
                DiamondsCounter[i].GetComponent<SpriteRenderer>().sprite = pDigitsSprite[Digit];
            }
            rest = rest - (Digit * Divisor);
            i++;
            Divisor = Divisor / 10;
        }

        // All icons are hidden first, then each one is shown whose price fits the stored gems.
        // With 13 gems the colour and bomb icons show and the fireball icon does not.
        for (int ii = 0; ii < BonuseIcons.Length; ii++)
        {
            BonuseIcons[ii].SetActive(false);
        }
        
        if (this.iDiamonds >= COLOR_PRICE)
        {
            BonuseIcons[0].SetActive(true);
        }

        if (this.iDiamonds >= BOMB_PRICE)
        {
            BonuseIcons[1].SetActive(true);
        }

        if (this.iDiamonds >= FIREBALL_PRICE)
        {
            BonuseIcons[2].SetActive(true);
        }
        

    }

    /// <summary>
    /// Only the board is called, with the current gem count. The board is expected to do any
    /// deducting and call back through SetDiamonds.
    /// </summary>
    private void GetBonusBall(int bonusID)  //покупка бонусового шарика
    {
        GameObject board = GameObject.FindGameObjectWithTag("Board");
        if (board)
        {
            board.GetComponent<CBoard>().SetBonusBall(bonusID, iDiamonds);
        }
    }

    public void SetLevelID(int levelID) //показать номер уровня
    {
        int iLevelID = levelID;
        int Digit = 0;
        int Divisor = 100;
        int i;

        i = 0;
        while (i < 3)
        {
            Digit = iLevelID / Divisor;
            if ((Digit >= 0) && (Digit < 10))
            {
                pLevelNumbers[i].GetComponent<SpriteRenderer>().sprite = pDigitsSprite[Digit];
            }
            iLevelID = iLevelID - (Digit * Divisor);
            i++;
            Divisor = Divisor / 10;
        }
    }

    /// <summary>
    /// cmd is the button index from CheckButton. Indices 2 to 4 become bonusIDs 0 to 2, in the same
    /// order as the prices.
    /// </summary>
    private void ExecuteCMD(int cmd)    //выполнение комманд верхней панели
    {
        GameObject board = GameObject.FindGameObjectWithTag("Board");
        GameObject ingame = GameObject.FindGameObjectWithTag("InGame");
        switch (cmd)
        {
            case 0:
                if (ingame)
                {
                    ingame.GetComponent<CInGame>().Pause();
                    SfxPlay(SFX_CLICK);
                }
                break;
            case 1: //swap
                if (board)
                {
                    SfxPlay(SFX_CLICK);
                    board.GetComponent<CBoard>().SwapBalls();
                }
                break;
            case 2: //bonus
                SfxPlay(SFX_MONEY);
                GetBonusBall(cmd - 2);
                break;
            case 3: //bonus
                SfxPlay(SFX_MONEY);
                GetBonusBall(cmd - 2);
                break;
            case 4: //bonus
                SfxPlay(SFX_MONEY);
                GetBonusBall(cmd - 2);
                break;
        }
    }

    private void CheckButton(Vector3 touchPosition) //проверка нажатия на кнопки панели
    {
        Vector3 wp = cam.ScreenToWorldPoint(touchPosition);
        float hw = 0;
        float hh = 0;

        for (int i = 0; i < pButtons.Length; i++)
        {
            // Hit box size in world units for each button index. Button 0 is tall, button 1 is
            // square, and all the others are 0.75.
            switch (i)
            {
                case 0:
                    hw = 1.05f;
                    hh = 1.5f;
                    break;
                case 1:
                    hw = 1.0f;
                    hh = 1.0f;
                    break;
                default:
                    hw = 0.75f;
                    hh = 0.75f;
                    break;
            }

            Vector3 posV = pButtons[i].transform.position;

            if ((wp.x >= posV.x - hw * 0.5f) && (wp.x <= posV.x + hw * 0.5f) && (wp.y >= posV.y - hh * 0.5f) && (wp.y <= posV.y + hh * 0.5f))
            {
                ExecuteCMD(i);
                // Only the first button whose box contains the tap acts, so where boxes overlap
                // the lower index wins.
                break;
            }

            
        }
    }

    public void RotateCanon(float alpha)    //поворот стрелки для выстрела
    {
        // The trajectory is redrawn only in mode 0, the only mode in which Init enables the dot
        // parent.
        if(iMode == 0)
        {
            DrawHitLine(alpha);
        }

        Quaternion quaternion = Arrow.transform.localRotation;
        quaternion.eulerAngles = new Vector3(0, 0, alpha); 
        Arrow.transform.localRotation = quaternion;

    }

    public void SaveHScore()
    {
    }

    private void AnimAddScore() //анимация числа очков в локальной переменной, для наглядности процесса
    {
        int score = 0;
        // Moves at most ADD_SCORE_TO_HUD points per frame from the pending pool into the level
        // score until the pool is empty.
        if (iAddScore >= ADD_SCORE_TO_HUD)
        {
            iAddScore -= ADD_SCORE_TO_HUD;
            score = ADD_SCORE_TO_HUD;
        }
        else if (iAddScore > 0)
        {
            score = iAddScore;
            iAddScore = 0;
        }
        iLevelScore += score;

        SetScore(iScore + iLevelScore);
    }

    public void AddScore(int score) //изменение очков
    {
        iAddScore += score;
    }

    public void AddDiamonds(int diamonds)   //изменение алмазов
    {
        iDiamonds += diamonds;

        // Gems are capped at 999 because the counter draws only three digits. The capped value is
        // also pushed to the game object.
        if (iDiamonds > 999)
        {
            iDiamonds = 999;
        }

        GameObject pGame = GameObject.FindGameObjectWithTag("Game");
        pGame.GetComponent<CGame>().SetDiamonds(iDiamonds);

        SetDiamondsCounter(iDiamonds);
    }

    public void Init(int level, int score, int diamonds)    //инициализация верхей панели интерфейса
    {
        GameObject pGame = GameObject.FindGameObjectWithTag("Game");
        iMode = pGame.GetComponent<CGame>().GetMode();

        if (iMode == 0)
        {
            HitMarkerParent.SetActive(true);
        }
        else
        {
            HitMarkerParent.SetActive(false);
        }

        // iScore is the carried-over total and iLevelScore is earned only in this level. Resetting
        // both pending and level points discards any animation still in progress.
        iScore = score;
        iAddScore = 0;
        iLevelScore = 0;

        iDiamonds = diamonds;

        SetScore(iScore + iLevelScore);
        SetLevelID(level);
        SetDiamondsCounter(diamonds);
    }

    public void SetBonusBall(int bonusID)   //выбор бонусового шарика
    {
        AnimsBonusBallArray[0].SetActive(false);
        AnimsBonusBallArray[1].SetActive(false);
        switch (bonusID)
        {
            // The colour bonus uses sprite and arrow index 7 from the normal ball arrays. The bomb
            // and lightning hide the ball sprite behind their animations, using arrows 8 and 9.
            case 0: //цветной шарик - в структуре спрайтов шариков
                CurrentBall.GetComponent<SpriteRenderer>().sortingOrder = 24;
                CurrentBall.GetComponent<SpriteRenderer>().sprite = BallsArray[7];
                SetArrowColor(7);
                break;
            case 1://бомба- 
                CurrentBall.GetComponent<SpriteRenderer>().sortingOrder = 0;
                AnimsBonusBallArray[0].SetActive(true);
                SetArrowColor(8);
                break;
            case 2://молния
                CurrentBall.GetComponent<SpriteRenderer>().sortingOrder = 0;
                AnimsBonusBallArray[1].SetActive(true);
                SetArrowColor(9);
                break;
        }
    }

    public void SetBalls(int current, int next, int next2)  //установка шариков на верхнюю панель
    {
        AnimsBonusBallArray[0].SetActive(false);
        AnimsBonusBallArray[1].SetActive(false);
        CurrentBall.GetComponent<SpriteRenderer>().sortingOrder = 24;
        // Ball ids are 1-based and sprites are 0-based. Id 0 or an id at or past BallsArray.Length
        // leaves that slot unchanged. The highest usable id is Length - 1, so the last sprite can
        // only be reached by the colour bonus.
        if ((current < BallsArray.Length) && (current > 0))
        {
            CurrentBall.GetComponent<SpriteRenderer>().sprite = BallsArray[current - 1];
            SetArrowColor(current - 1);
        }

        if ((next < BallsArray.Length) && (next > 0))
        {
            NextBall.GetComponent<SpriteRenderer>().sprite = BallsArray[next - 1];
        }

        if ((next2 < BallsArray.Length) && (next2 > 0))
        {
            Next2Ball.GetComponent<SpriteRenderer>().sprite = BallsArray[next2 - 1];
        }
    }

    public void SetArrowColor(int color)    //поск=краска стрелки
    {
        ArrowObject.GetComponent<SpriteRenderer>().sprite = ArrowsArray[color];

        if(iMode == 0)
        {
            // The trajectory dots have one colour for all bonus arrows, so arrow colours 8 and
            // above map to dot colour 8.
            if (color > 7)
            {
                color = 8;
            }
            RecolorHitMarker(color);
        }
    }

    public void ShowCanon(bool flag)    //показать/скрыть стрелку
    {
        Arrow.SetActive(flag);
        CurrentBall.SetActive(flag);
        if (iMode == 0)
        {
            HitMarkerParent.SetActive(flag);
        }
    }

    public void SetProgressBar(float scale) //установка проргесса в пробирке
    {
        float offset = 2.28f;
        Vector3 pos = ProgressBar.transform.localPosition;

        // scale runs from 0 (bar shifted left by 2.28) to 1 (bar at 0). At scale 0.5 the bar sits
        // at x = -1.14.
        float x = -offset * (1- scale);

        pos.x = x;

        ProgressBar.transform.localPosition = pos;
    }

    public void Reset() //сброс верхней панели
    {
    }
}
