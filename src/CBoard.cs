/*
 * Runs one level of a staggered-grid ball-shooting board as a Unity MonoBehaviour: it loads a tile
 * layer from an XML text asset, spawns one item per ball slot under BallsParent, links each slot
 * to its neighbours by index, and scrolls the whole board down each frame. Pointer input aims the
 * cannon and launches shot balls. When a shot lands (ShotBallHit or UpBarHit), CheckChildrenHit
 * places it, CheckHit applies the per-value effects through shared flag fields, and
 * CheckConnection clears matched groups of three or more. CheckConnection also drops balls no
 * longer linked to the top row and ends the level when none of the values 29–34 it counts as
 * totems remain. NewGame must run before Update does anything, since isPause starts true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All board state lives in instance fields. The shot flags (resetShotBall, isRemoveShotBall,
/// isAddBlast, shotBallRecolor) and iHitCounter are set up when a placement starts, written by
/// CheckHit during it and read at its end by CheckChildrenHit and CheckConnection.
/// </summary>
public class CBoard : MonoBehaviour
{
    /// <summary>
    /// SfxPlay indexes this array with SFX_WIN (0), SFX_DOWN (1) and SFX_UP (2), so it needs at
    /// least three clips.
    /// </summary>
    public AudioClip[] sample;

    private static int SFX_DOWN = 1;
    private static int SFX_UP = 2;
    private static int SFX_WIN = 0;

    /// <summary>
    /// Colour values in CItem.color: 0 is empty, 1–7 are basic colours, 8–14 are a basic colour
    /// plus 7, and 15–21 are a basic colour plus 14. ColorTable has 8 slots, one more than the
    /// seven distinct basic colours MakeColorTable can add.
    /// </summary>
    private static int COLORS_COUNT = 8;
    private static int BASIC_COLORS = 7;
    private static int BUBBLE_COLORS = 21;

    private static int WALL_COLORS = 14; //od 8 do 14

    /// <summary>
    /// SetBonusBall puts 35, 40 or 41 into iCurrentBall, and UpBarHit and CheckHit have separate
    /// cases for each. NO_CONNECTION (-1) marks a missing neighbour link.
    /// </summary>
    private static int BONUS_COLOR = 35;
    private static int BONUS_BOMB = 40;
    private static int BONUS_FIREBALL = 41;
    private static int NO_CONNECTION = -1;

    /// <summary>
    /// A spiral hit sets spiralSpeed to one of these for SPIRAL_SPEED_TIME seconds. MoveBoard then
    /// moves the board by fBoardSpeed times spiralSpeed per frame, so -0.5 moves it up and 0.5
    /// moves it down.
    /// </summary>
    private static float SPIRAL_SPEED_TIME = 1.0f;
    private static float SPIRAL_UP_SPEED = -0.5f;
    private static float SPIRAL_DOWN_SPEED = 0.5f;

    /// <summary>
    /// This is the base scroll rate in world units per second. MoveBoard also uses it to scale
    /// fExtraSpeed, and CheckConnection uses it to scale fUpSpeed. UP_SPEED is how fast fUpSpeed
    /// decays per second.
    /// </summary>
    private static float BOARD_SPEED = (1.0f / 12.0f);
    private static float UP_SPEED = 0.25f;
    /// <summary>
    /// Each cleared ball's Hit receives BASIC_SCORE times scoreBonus. Values 24–27 get 10 times
    /// BASIC_SCORE through AddScore, and values 36–39 get 5 times.
    /// </summary>
    private static int BASIC_SCORE = 100;
    private static float BOARD_START_SPEED = 2.0f;
    private static float GAME_OVER_SPEED = 2.0f;

    /// <summary>
    /// Diamond costs that SetBonusBall checks for bonus IDs 0, 1 and 2.
    /// </summary>
    private static int COLOR_PRICE = 10;
    private static int BOMB_PRICE = 12;
    private static int FIREBALL_PRICE = 14;

    public XMLLevelReader xml;

    public GameObject pHud;

    public GameObject ItemPrefab;
    public GameObject ShotBallPrefab;
    public GameObject BallsParent;
    public GameObject BlastPrefab;
    public GameObject BoardBackground;
    public Sprite[] BackgroundsArray;
    public Collider2D HudCollider;

    public Camera cam;

    /// <summary>
    /// Tile-map size from the XML layer, in tiles. Each ball slot takes a 2 by 2 block, so a row
    /// holds iBoardW / 2 slots and there are iBoardH / 2 rows. InitBoard adds 20 to iBoardH for the
    /// ten empty rows it appends.
    /// </summary>
    private int iBoardW;
    private int iBoardH;
    private int iLevel;
    /// <summary>
    /// The shot queue: iCurrentBall fires next, then iNextBall, then iNextBall2. SetBall shifts the
    /// queue and SwapBalls swaps the last two.
    /// </summary>
    private int iNextBall;
    private int iNextBall2;
    private int iCurrentBall;
    private bool isAnim;
    private bool isMoveBoard;
    private float fAngle;
    private Vector2 vShotBallSpeed = new Vector2(0.0f, 0.0f);

    private int iDirect;
    private bool isMove;
    private bool isRemoveShotBall;

    private GameObject ShotBall;
    /// <summary>
    /// The colour the shot ball takes to keep flying after a placement; 0 means the shot ends.
    /// </summary>
    private int shotBallRecolor;

    private bool resetShotBall;
    private bool isPause = true;

    /// <summary>
    /// The first iAvailColors entries hold the distinct basic colours still on the board, and the
    /// remaining entries stay 0.
    /// </summary>
    private int[] ColorTable = new int[COLORS_COUNT];

    /// <summary>
    /// The slot of the last placement or hit ball, where AddInfoEmiter shows its effect. It is -1
    /// until the first shot.
    /// </summary>
    private int bonusBallID = -1;

    /// <summary>
    /// ItemsArray owns the spawned GameObjects. BallsArray holds their CItem components in the same
    /// order, so one index addresses both lists.
    /// </summary>
    private List<GameObject> ItemsArray = new List<GameObject>();
    private List<CItem> BallsArray = new List<CItem>();
    private float fSpeed = 90.0f;
    private float fBoardSpeed = (1.0f / 10.0f);

    private float spiralSpeed = 1.0f;
    private float spiralSpeedTime = 0.0f;

    /// <summary>
    /// Counts the balls in the current match. CheckChildrenHit starts it at 1 for the placed ball,
    /// and UnconnectBall adds one for each newly marked ball of the same colour. CheckConnection
    /// clears the marked balls only when the count reaches 3.
    /// </summary>
    private int iHitCounter;
    private int scoreBonus = 1;
    private int totems;
    /// <summary>
    /// The index of the last non-empty slot that CheckConnection found, which is the lowest row
    /// holding a ball.
    /// </summary>
    private int iFirstID = -1;
    private float fPatternStartX = 20.0f, fTilesStartY = -20.0f;
    private float fHudY = 15.0f;
    private bool isGameOver;

    private float fFirstBallY;

    /// <summary>
    /// The world-y range mapped onto the progress bar. InitBoard sets fBoardStartY to the UpBar
    /// height above the first row; at fBoardEndY the bar reads empty.
    /// </summary>
    private float fBoardStartY = 11.0f;
    private float fBoardEndY = 5.0f;

    /// <summary>
    /// Slot spacing in world units. fTileH * fTileW * 2 (about 0.648) serves as a squared-distance
    /// limit when matching a shot to a slot, which is roughly 0.8 units of real distance.
    /// </summary>
    private float fTileH = 0.544f;
    private float fTileW = 0.5952f;

    /// <summary>
    /// Cannon rotation in degrees, kept inside (-60, 60) by CalculateCanonAngle. AddShotBall
    /// converts it to radians.
    /// </summary>
    private float fCanonAngle;
    /// <summary>
    /// isTouch stays true while a press that began off the HUD is held. isShot blocks new launches
    /// until SetBall clears it.
    /// </summary>
    private bool isTouch;
    private bool isShot;

    private Vector3 vBlastPost = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// Set when a shot ends on a ball with value 15–21, so the next CheckConnection keeps
    /// scoreBonus instead of resetting it after a short match.
    /// </summary>
    private bool isNoChangeScoreBonus;

    private int iAvailColors = 0;
    private static int EMPTY_BALL = 0;
    /// <summary>
    /// The distance BallsParent moves on the next frame. MoveBoard and GameOverLogic first move by
    /// the old value and then compute the new one, so every speed change takes effect one frame
    /// later.
    /// </summary>
    private float fActualBoardSpeed;
    /// <summary>
    /// fExtraSpeed speeds up the scroll while the lowest ball sits high. fUpSpeed, set after each
    /// match, slows the scroll and decays back to 0.
    /// </summary>
    private float fExtraSpeed;
    private float fUpSpeed = 0.0f;

    /// <summary>
    /// Set when a HUD button handled the current press. CheckTouch then ignores that press until it
    /// is released, so the press cannot fire a shot.
    /// </summary>
    private bool isGuiTapped;

    /// <summary>
    /// How many balls a fireball may still clear. AddShotBall sets it to 10 and CheckHit lowers it
    /// by one per cleared ball.
    /// </summary>
    private int iFireballPower = 10;
    /// <summary>
    /// True while the board slides in after NewGame. Scrolling and input wait until the slide-in
    /// ends. fStartY is the local y the slide-in starts from.
    /// </summary>
    private bool isShowBoard;
    private float fStartY;

    private float fBoardHight;

    /// <summary>
    /// While paused, Update skips Game but still runs GameOverLogic.
    /// </summary>
    public void SetPause(bool state)
    {
        isPause = state;
    }

    /// <summary>
    /// isNoAddScore makes the next CheckConnection leave scoreBonus unchanged. isAddBlast asks
    /// CheckChildrenHit to spawn a blast at the placed slot.
    /// </summary>
    private bool isNoAddScore;
    private bool isAddBlast;

    /// <summary>
    /// Plays a clip only when the game's sound setting is on and this AudioSource is idle. A
    /// request that arrives while another clip plays is dropped, not queued.
    /// </summary>
    private void SfxPlay(int audioID)
    {
        GameObject game = GameObject.FindGameObjectWithTag("Game");

        if (game.GetComponent<CGame>().GetSoundActive())
        {
            if (!(GetComponent<AudioSource>().isPlaying))
            {
                GetComponent<AudioSource>().clip = sample[audioID];
                GetComponent<AudioSource>().Play();
            }
        }
    }

    /// <summary>
    /// Converts radians to degrees and degrees to radians; only CalculateCanonAngle and AddShotBall
    /// use these two helpers.
    /// </summary>
    private float RadToDeg(float rad)
    {
        return 180.0f / Mathf.PI * rad;
    }

    private float DegToRad(float deg)
    {
        return Mathf.PI / 180.0f * deg;
    }

    // Start is called before the first frame update
    void Start()
    {
        SetOffsets();
    }

    private void SetOffsets()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Game runs only while unpaused, but once isGameOver is set GameOverLogic runs every
        // frame, so the falling board continues during a pause.
        if (!isPause)
            Game();

        if (isGameOver)
            GameOverLogic();
    }

    /// <summary>
    /// Slides the board down after a loss. Each ball whose world y drops below -2.1 is emptied with
    /// a particle and hidden, so balls vanish as they cross that line. The slot count iBoardW/2 *
    /// iBoardH/2 includes the ten empty rows InitBoard appended.
    /// </summary>
    private void GameOverLogic()
    {
        Vector3 vActualPosition = BallsParent.transform.localPosition;
        vActualPosition.y -= fActualBoardSpeed;
        BallsParent.transform.localPosition = vActualPosition;

        // The step for the next frame: GAME_OVER_SPEED world units per second.
        fActualBoardSpeed = (GAME_OVER_SPEED * Time.deltaTime);

        int iBallsCount = iBoardW / 2;
        int iBallsRows = iBoardH / 2;
        int iMaxBalls = iBallsCount * iBallsRows;

        for (int i = 0; i < iMaxBalls; i++)
        {
            CItem ball = BallsArray[i];

            if (ball.color != EMPTY_BALL)
            {
                vActualPosition = ball.gameObject.transform.position;

                if (vActualPosition.y < -2.1f)
                {
                    ball.color = EMPTY_BALL;
                    ball.AddParticle(0);
                    ball.Hide();
                }
            }
        }
    }

    public void BackToMain()
    {
    }

    private void ShowMainMenu()
    {
        GameObject inGame = GameObject.FindGameObjectWithTag("InGame");
        inGame.GetComponent<CInGame>().BackToMain();
    }

    private void HideGui()
    {
    }

    public void SetLevel(int levelID)
    {
    }

    /// <summary>
    /// Buys bonus ball bonusID (0 colour, 1 bomb, 2 fireball) with the diamonds passed in,
    /// replacing iCurrentBall but not the queue behind it, so the next SetBall resumes normal
    /// balls. Example: 13 diamonds with bonusID 1 leaves 1 diamond and iCurrentBall 40. With 11
    /// diamonds nothing is bought and the HUD is set back to 11.
    /// </summary>
    public void SetBonusBall(int bonusID, int diamonds)
    {
        bool bought = false;

        if ((!isPause) && (!isGameOver))
        {
            switch (bonusID)
            {
                case 0:
                    if (diamonds >= COLOR_PRICE)
                    {
                        diamonds -= COLOR_PRICE;
                        bought = true;
                        iCurrentBall = BONUS_COLOR;
                    }
                    break;

                case 1:
                    if (diamonds >= BOMB_PRICE)
                    {
                        diamonds -= BOMB_PRICE;
                        bought = true;
                        iCurrentBall = BONUS_BOMB;
                    }
                    break;

                case 2:
                    if (diamonds >= FIREBALL_PRICE)
                    {
                        diamonds -= FIREBALL_PRICE;
                        iCurrentBall = BONUS_FIREBALL;
                        bought = true;
                    }
                    break;
            }

            // This runs even when nothing was bought, writing back the unchanged count.
            pHud.GetComponent<CHud>().SetDiamonds(diamonds);

            if (bought)
            {
                pHud.GetComponent<CHud>().SetBonusBall(bonusID);
            }
        }

        // These run whether or not anything was bought. They mark the press as GUI input, so
        // releasing over the button does not fire a shot.
        isGuiTapped = true;
        isTouch = false;

        CheckTouch();
    }

    /// <summary>
    /// Resets the scroll, spiral and cannon state, reloads the level and starts the slide-in.
    /// fStartY must be set before LoadLevel, because InitBoard's last step places BallsParent at
    /// it. The HUD starts with score 0 and the diamonds CGame holds.
    /// </summary>
    public void NewGame(int levelID)
    {
        iFirstID = -1;
        fSpeed = 90.0f;
        fAngle = 0.0f;
        fBoardSpeed = (1.0f / 10.0f);
        spiralSpeed = 1.0f;
        fActualBoardSpeed = 0.0f;
        fExtraSpeed = 0.0f;
        fUpSpeed = 0.0f;
        spiralSpeedTime = 0.0f;
        iLevel = levelID;
        fStartY = -4.0f;
        bonusBallID = -1;

        fCanonAngle = 0.0f;
        pHud.GetComponent<CHud>().RotateCanon(fCanonAngle);

        isTouch = false;
        isNoChangeScoreBonus = false;

        LoadLevel(levelID);

        isShowBoard = true;

        int iScore = 0;

        GameObject obj = GameObject.FindGameObjectWithTag("Game");
        int diamonds = obj.GetComponent<CGame>().GetDiamonds();

        pHud.GetComponent<CHud>().Init(levelID, iScore, diamonds);

        // Unpausing here lets Update begin the slide-in on the next frame.
        SetPause(false);

        isGameOver = false;
        isGuiTapped = false;

        pHud.GetComponent<CHud>().SetProgressBar(1.0f);

        obj.GetComponent<CGame>().Rate();
        obj.GetComponent<CGame>().ResetSoundCounter();
    }

    /// <summary>
    /// Game has two phases. First BallsParent rises at BOARD_START_SPEED until its local y reaches
    /// 0, which takes two seconds from fStartY -4. After that the board scrolls and touch input is
    /// read every frame.
    /// </summary>
    private void Game()
    {
        if (isShowBoard)
        {
            float fActualSpeed = (BOARD_START_SPEED * Time.deltaTime);
            Vector3 vActualPosition = BallsParent.transform.localPosition;
            vActualPosition.y += fActualSpeed;

            BallsParent.transform.localPosition = vActualPosition;

            // CheckTouch fires only while isMoveBoard is set, so shots become possible only after
            // this switch.
            if (vActualPosition.y >= 0.0f)
            {
                isShowBoard = false;
                isMoveBoard = true;
            }
        }
        else
        {
            if (isMoveBoard)
                MoveBoard();

            if (!isGameOver)
                CheckTouch();
        }
    }

    /// <summary>
    /// Scrolls the board down, computes the next frame's step and updates the progress bar from the
    /// UpBar height. The normal step per second is BOARD_SPEED + fExtraSpeed - fUpSpeed. Example:
    /// with the lowest ball at y 4, fExtraSpeed is (4 - 1) * 2 / 12 = 0.5; after a 3-ball match
    /// fUpSpeed is 0.25. The step is then (0.083 + 0.5 - 0.25) * deltaTime.
    /// </summary>
    private void MoveBoard()
    {
        Vector3 vActualPosition = BallsParent.transform.localPosition;
        vActualPosition.y -= fActualBoardSpeed;

        BallsParent.transform.localPosition = vActualPosition;

        // During a spiral effect the step is fBoardSpeed * spiralSpeed per frame rather than per
        // second. For example, 1/12 * -0.5 is about -0.042 each frame, which moves the board up.
        if (spiralSpeed == 1.0f)
            fActualBoardSpeed = ((fBoardSpeed * spiralSpeed) + fExtraSpeed - fUpSpeed) * Time.deltaTime;
        else
            fActualBoardSpeed = (fBoardSpeed * spiralSpeed);

        // The spiral effect lasts until spiralSpeedTime runs out. spiralSpeed then returns to 1
        // and the normal formula applies from the next frame.
        if (spiralSpeedTime > 0.0f)
        {
            spiralSpeedTime -= Time.deltaTime;
        }
        else
        {
            spiralSpeedTime = 0.0f;
            spiralSpeed = 1.0f;
        }

        // NewGame sets fBoardSpeed to 1/10, but it is forced to BOARD_SPEED here, so only one step
        // after the slide-in uses the 1/10 value.
        fBoardSpeed = BOARD_SPEED;

        if (fUpSpeed > 0.0f)
        {
            // fUpSpeed decays by UP_SPEED per second, so the 0.25 set by a 3-ball match is gone
            // after about one second.
            fUpSpeed -= UP_SPEED * Time.deltaTime;
        }
        else
            fUpSpeed = 0.0f;

        // fExtraSpeed grows with the lowest ball's height above y 1 and is clamped at 0. A board
        // whose lowest ball is below y 1 scrolls at the base rate.
        if (iFirstID > -1)
        {
            CItem ball = BallsArray[iFirstID];

            vActualPosition = ball.gameObject.transform.position;
            fFirstBallY = vActualPosition.y - 1.0f;

            fExtraSpeed = fFirstBallY * 2.0f * BOARD_SPEED;

            if (fExtraSpeed < 0.0f)
                fExtraSpeed = 0.0f;
        }
        else
            fExtraSpeed = 0.0f;

        GameObject objUpBar = GameObject.FindGameObjectWithTag("UpBar");

        if (objUpBar != null)
        {
            Vector3 vPos = objUpBar.transform.position;

            // Progress is (bar y - fBoardEndY) / (fBoardStartY - fBoardEndY), clamped to [0, 1].
            // Example: start 11, end 5 and the bar at 8 give 0.5.
            fBoardHight = fBoardStartY - fBoardEndY;
            float fProgress = (vPos.y - fBoardEndY) / fBoardHight;

            if (fProgress > 1.0f)
                fProgress = 1.0f;

            if (fProgress < 0.0f)
                fProgress = 0.0f;

            pHud.GetComponent<CHud>().SetProgressBar(fProgress);
        }
    }

    /// <summary>
    /// Replays iLevel from scratch through NewGame.
    /// </summary>
    public void Restart()
    {
        isPause = false;
        NewGame(iLevel);
    }

    /// <summary>
    /// Advances to the next level, wrapping from 120 back to 1, and starts it. It then calls
    /// ShowAds on CAds and Rate on CGame, both on the object tagged Game.
    /// </summary>
    public void NextLevel()
    {
        isPause = false;

        iLevel += 1;

        if (iLevel > 120)
            iLevel = 1;

        NewGame(iLevel);

        GameObject obj = GameObject.FindGameObjectWithTag("Game");
        obj.GetComponent<CAds>().ShowAds();
        obj.GetComponent<CGame>().Rate();
    }

    /// <summary>
    /// Destroys every spawned ball object and empties both lists. BallsArray only refers to
    /// components of those objects, so it has to be cleared together with ItemsArray.
    /// </summary>
    private void RemoveAllItems()
    {
        for (int i = 0; i < ItemsArray.Count; i++)
        {
            GameObject obj = ItemsArray[i];
            Destroy(obj);
        }

        BallsArray.Clear();
        ItemsArray.Clear();
    }

    /// <summary>
    /// Picks one background per 20 levels: levels 1–20 use index 0, levels 21–40 use index 1, and
    /// so on. The index is clamped to the array's last entry, and to 0 for levels below 1.
    /// </summary>
    private void SetBackground(int levelID)
    {
        levelID -= 1;
        int backgroundID = levelID / 20;

        if (backgroundID < 0)
            backgroundID = 0;

        if (backgroundID >= BackgroundsArray.Length)
            backgroundID = BackgroundsArray.Length - 1;

        BoardBackground.GetComponent<SpriteRenderer>().sprite = BackgroundsArray[backgroundID];
    }

    /// <summary>
    /// Builds the slot grid from tile layer 0. For each ball slot it reads a tile at an even column
    /// in the odd tile row, falls back to the next column when that tile's gid is 0, and uses the
    /// gid as the ball's colour value. Ten rows of empty slots follow. Then neighbours are linked,
    /// unlinked balls are cleared and the first three queued balls are drawn.
    /// </summary>
    private void InitBoard(int levelID)
    {
        SetBackground(levelID);

        isMoveBoard = false;

        Vector3 vActualPosition = BallsParent.transform.localPosition;
        vActualPosition.y = 0.0f;
        BallsParent.transform.localPosition = vActualPosition;

        RemoveAllItems();

        XMLLayer layer = xml.xmlLayersList[0];
        XMLData dataList = layer.xmlTilesList[0];

        int w1 = 0, h1 = 0, pattern = 0, tileIndex = 0;

        // The cast truncates just like iBoardW / 2 for non-negative sizes, so these counts match
        // the integer halving used elsewhere.
        int iBallsCount = (int)(iBoardW * 0.5f);
        int iBallsRows = (int)(iBoardH * 0.5f);

        // Centres the row. Example: 10 slots start at -10 * 0.5952 * 0.5 + 0.1488 = -2.8272, and
        // each further slot adds fTileW.
        float fTileX = -iBallsCount * fTileW * 0.5f + fTileW * 0.25f;
        float fTileStartX = fTileX;
        float fTileY = 0.0f;
        float fStartScreenY = fTileH * iBallsRows;

        for (int h = 0; h < iBallsRows; h++)
        {
            // Despite its name, fTileY is added to x. It alternates between half a slot width and
            // 0 each row to stagger the rows, and pattern records which kind of row this is (1 for
            // the shifted rows). The first row is always shifted.
            if (fTileY == 0.0f)
            {
                fTileY = fTileW * 0.5f;
                pattern = 1;
            }
            else
            {
                fTileY = 0.0f;
                pattern = 0;
            }

            for (int w = 0; w < iBallsCount; w++)
            {
                // Ball row h reads tile row 2h + 1, and ball column w reads tile column 2w.
                // Example: with iBoardW 20, slot (w 3, h 2) reads index 6 + 5 * 20 = 106, or 107
                // when tile 106 has gid 0.
                tileIndex = w1 + (h1 + 1) * iBoardW;
                XMLTile dataTile = dataList.xmlTiles[tileIndex];

                if (dataTile.gid == 0)
                {
                    tileIndex = w1 + 1 + (h1 + 1) * iBoardW;
                    dataTile = dataList.xmlTiles[tileIndex];
                }

                GameObject ball = Instantiate(ItemPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);

                Vector3 vActualPosition2 = new Vector3(fTileX + fTileY, fStartScreenY);
                int iBallColor = dataTile.gid;

                // ballID equals the object's position in ItemsArray, which MakeConnection relies
                // on.
                int ballID = w + h * iBallsCount;

                // The first slot places the UpBar just above the top row (half a slot plus 0.105)
                // and records that height as fBoardStartY for the progress bar.
                if (ballID == 0)
                {
                    GameObject objUpBar = GameObject.FindGameObjectWithTag("UpBar");

                    if (objUpBar != null)
                    {
                        Vector3 vPos = objUpBar.transform.localPosition;
                        vPos.y = vActualPosition2.y + (fTileH * 0.5f) + 0.105f;

                        fBoardStartY = vPos.y;

                        objUpBar.transform.localPosition = vPos;
                    }
                }

                ball.GetComponent<CItem>().Init(ballID, iBallColor, vActualPosition2, pattern);

                ball.transform.parent = BallsParent.transform;
                ItemsArray.Add(ball);

                w1 += 2;
                fTileX += fTileW;
            }

            h1 += 2;
            w1 = 0;
            fTileX = fTileStartX;
            fStartScreenY -= fTileH;
        }

        // The empty rows continue the ID numbering after the loaded slots. They also keep
        // alternating the stagger, since fTileY is not reset between the two loops.
        int iItemsCount = ItemsArray.Count;
        iBallsRows = 10;

        for (int h = 0; h < iBallsRows; h++)
        {
            if (fTileY == 0.0f)
            {
                fTileY = fTileW * 0.5f;
                pattern = 1;
            }
            else
            {
                fTileY = 0.0f;
                pattern = 0;
            }

            for (int w = 0; w < iBallsCount; w++)
            {
                GameObject ball = Instantiate(ItemPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);

                Vector3 vActualPosition2 = new Vector3(fTileX + fTileY, fStartScreenY);

                int iBallColor = EMPTY_BALL;

                int ballID = w + h * iBallsCount + iItemsCount;

                ball.GetComponent<CItem>().Init(ballID, iBallColor, vActualPosition2, pattern);

                ball.transform.parent = BallsParent.transform;
                ItemsArray.Add(ball);

                fTileX += fTileW;
            }

            fTileX = fTileStartX;
            fStartScreenY -= fTileH;
        }

        // iBoardH grows by 20 tiles, which is 10 ball rows, so every later iBoardH / 2 loop covers
        // the empty rows too. The next LoadLevelDataFromXML resets it.
        iBoardH += (2 * iBallsRows);

        // The order matters. MakeConnection fills the BallsArray the other two read.
        // CheckConnection clears any ball not linked to the top row and ends the level at once if
        // no value 29–34 is present. Colours are drawn last so they reflect what is left.
        MakeConnection();
        CheckConnection();
        MakeColorTable();

        // All three come from basic colours still present on the board.
        iNextBall2 = RandNewBall();
        iNextBall = RandNewBall();
        iCurrentBall = RandNewBall();
        SetHudBalls();

        vActualPosition = BallsParent.transform.localPosition;
        vActualPosition.y = fStartY;
        BallsParent.transform.localPosition = vActualPosition;
    }

    /// <summary>
    /// LoadLevelDataFromXML must run first: it sets iBoardW and iBoardH, which InitBoard reads and
    /// then enlarges.
    /// </summary>
    public void LoadLevel(int levelID)
    {
        LoadLevelDataFromXML(levelID);
        InitBoard(levelID);
    }

    /// <summary>
    /// Aims the cannon from its pivot at (0, -3.3) toward the pointer. Atan2(x, y) measures the
    /// angle from straight up and is negated, so a pointer to the right gives a negative angle; for
    /// example, a pointer at (1, -2.3) gives -45 degrees. Angles of 60 degrees or more either way
    /// are ignored and the previous angle stays.
    /// </summary>
    private void CalculateCanonAngle()
    {
        Vector3 mousePos = cam.ScreenToWorldPoint(Input.mousePosition);

        Vector2 v1 = new Vector2(mousePos.x, mousePos.y);
        Vector2 v2 = new Vector2(0.0f, -3.3f);

        float v1_x = v1.x - v2.x;
        float v1_y = v1.y - v2.y;

        // Mirroring y makes a pointer below the pivot aim at its reflection above the pivot.
        if (v1_y < 0.0f)
            v1_y *= -1.0f;

        float angle = -RadToDeg(Mathf.Atan2(v1_x, v1_y));

        if ((angle < 60.0f) && (angle > -60.0f))
        {
            fCanonAngle = angle;
            pHud.GetComponent<CHud>().RotateCanon(fCanonAngle);
        }
    }

    /// <summary>
    /// The cannon is hidden while a shot is in flight and shown again when SetBall clears the flag.
    /// </summary>
    public void SetShotFlag(bool flag)
    {
        if (flag)
        {
            pHud.GetComponent<CHud>().ShowCanon(false);
        }
        else
        {
            pHud.GetComponent<CHud>().ShowCanon(true);
        }

        isShot = flag;
    }

    /// <summary>
    /// Appends col only if it is not already among the first iAvailColors entries.
    /// </summary>
    private void AddColorToTable(int col)
    {
        bool isNew = true;

        for (int i = 0; i < iAvailColors; i++)
        {
            if (ColorTable[i] == col)
            {
                isNew = false;
                break;
            }
        }

        if (isNew)
        {
            // Only values 1–7 ever reach this method, so at most seven entries are filled and the
            // 8-slot table cannot overflow.
            ColorTable[iAvailColors] = col;
            iAvailColors += 1;
        }
    }

    /// <summary>
    /// Rebuilds the set of basic colours still on the board, so new balls only use colours the
    /// player can match. Wall and bubble balls count as their basic colour (col minus 7 or 14).
    /// </summary>
    private void MakeColorTable()
    {
        // Every slot must be cleared here, because RandNewBall reads slot 0 even when no colours
        // were found.
        for (int i = 0; i < COLORS_COUNT; i++)
        {
            ColorTable[i] = 0;
        }

        iAvailColors = 0;

        for (int i = 0; i < BallsArray.Count; i++)
        {
            int col = BallsArray[i].color;

            if (col > 0)
            {
                if (col <= BASIC_COLORS)
                {
                }
                else if (col <= WALL_COLORS)
                {
                    col -= BASIC_COLORS;
                }
                else
                {
                    if (col <= BUBBLE_COLORS)
                    {
                        col -= WALL_COLORS;
                    }
                    else
                        col = 0;
                }

                // Values above 21 were set to 0 above, so they are skipped here.
                if (col > 0)
                    if (col <= BASIC_COLORS)
                        AddColorToTable(col);
            }
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so each of the iAvailColors entries
    /// is equally likely. When no colours are left the range is 0 to 0, and the cleared slot 0
    /// returns 0, an empty ball.
    /// </summary>
    private int RandNewBall()
    {
        MakeColorTable();

        int iRandColor = UnityEngine.Random.Range(0, iAvailColors);
        int newColor = ColorTable[iRandColor];

        return newColor;
    }

    /// <summary>
    /// Launches iCurrentBall from the cannon only if no shot is in flight. SetShotFlag(true) then
    /// blocks further launches until SetBall runs. The shot ball is parented to this board and gets
    /// the cannon angle in radians.
    /// </summary>
    private void AddShotBall(int col, Vector3 pos)
    {
        if (!(isShot))
        {
            // A fireball gets ten clears each time it is fired.
            if (iCurrentBall == BONUS_FIREBALL)
                iFireballPower = 10;

            ShotBall = Instantiate(ShotBallPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
            ShotBall.GetComponent<CShotBall>().Init(col, DegToRad(fCanonAngle));
            ShotBall.transform.parent = this.gameObject.transform;

            ShotBall.transform.position = pos;

            SetShotFlag(true);
        }
    }

    private void SetHudBalls()
    {
        pHud.GetComponent<CHud>().SetBalls(iCurrentBall, iNextBall, iNextBall2);
    }

    /// <summary>
    /// Advances the queue after a shot ends: the first next ball becomes current, the second moves
    /// up, and a fresh colour is drawn from those left on the board. Clearing the shot flag here is
    /// what allows the next launch.
    /// </summary>
    public void SetBall()
    {
        iCurrentBall = iNextBall;
        iNextBall = iNextBall2;
        iNextBall2 = RandNewBall();

        SetShotFlag(false);
        SetHudBalls();
    }

    /// <summary>
    /// Handles pointer input in steps. A press outside HudCollider starts aiming, and the cannon
    /// follows the pointer while the press is held. Releasing fires if the board is scrolling.
    /// After a HUD button tap, presses are ignored until that button press is released.
    /// </summary>
    public void CheckTouch()
    {
        if (!isGuiTapped)
        {
            if (isTouch)
            {
                CalculateCanonAngle();

                if (Input.GetMouseButtonUp(0))
                {
                    isTouch = false;

                    // A release during the slide-in or after the board has stopped fires nothing,
                    // and AddShotBall also refuses while a shot is flying.
                    if (isMoveBoard)
                        AddShotBall(iCurrentBall, new Vector3(0.0f, -3.3f, 0.0f));
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                Vector3 mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
                Vector2 touchPos = new Vector2(mousePos.x, mousePos.y);

                // Physics2D.OverlapPoint returns one collider at the point, or null, so only a
                // press that lands on HudCollider itself is rejected.
                if (HudCollider == Physics2D.OverlapPoint(touchPos))
                {
                    isTouch = false;
                }
                else if (!isTouch)
                {
                    isTouch = true;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isGuiTapped = false;
        }
    }

    /// <summary>
    /// Reads the level asset at maps/ followed by levelID and takes layer 0's width and height in
    /// tiles. It also replaces xml, which InitBoard reads next.
    /// </summary>
    public void LoadLevelDataFromXML(int levelID)
    {
        string path = "maps/" + levelID;
        xml = Serializer.DeserializeTextAsset<XMLLevelReader>(path);

        XMLLayer layer = xml.xmlLayersList[0];

        iBoardW = layer.width;
        iBoardH = layer.height;
    }

    /// <summary>
    /// Fills BallsArray from ItemsArray in slot order and gives each slot indices of up to six
    /// neighbours: left and right in the same row, up and down in the same column, and two
    /// diagonals. The diagonals stored as upRight and downRight lie in column w + 1 when px is 1
    /// and in column w - 1 otherwise. Top-row slots get no up links and bottom-row slots get no
    /// down links.
    /// </summary>
    private void MakeConnection()
    {
        bool pattern = false;

        int ball;
        int iBallsCount = iBoardW / 2;
        int iBallsRows = iBoardH / 2;

        for (int h = 0; h < iBallsRows; h++)
        {
            for (int w = 0; w < iBallsCount; w++)
            {
                GameObject obj = ItemsArray[w + h * iBallsCount];
                CItem ball1 = obj.GetComponent<CItem>();

                BallsArray.Add(ball1);

                if (ball1.px == 1)
                {
                    pattern = true;
                }
                else
                {
                    pattern = false;
                }

                if (h == 0)
                {
                    ball1.upRight = NO_CONNECTION;
                    ball1.up = NO_CONNECTION;

                    ball = w + (h + 1) * iBallsCount;

                    ball1.down = ball;
                    if (pattern)
                    {
                        if (w < (iBallsCount - 1))
                        {
                            ball = w + 1 + (h + 1) * iBallsCount;
                            ball1.downRight = ball;
                        }
                    }
                    else
                    {
                        if (w > 0)
                        {
                            ball = (w - 1) + (h + 1) * iBallsCount;
                            ball1.downRight = ball;
                        }
                    }
                }
                else if (h == (iBallsRows - 1))
                {
                    ball1.down = NO_CONNECTION;
                    ball1.downRight = NO_CONNECTION;

                    ball = w + (h - 1) * iBallsCount;

                    ball1.up = ball;
                    if (pattern)
                    {
                        if (w < (iBallsCount - 1))
                        {
                            ball = (w + 1) + (h - 1) * iBallsCount;
                            ball1.upRight = ball;
                        }
                    }
                    else
                    {
                        if (w > 0)
                        {
                            ball = (w - 1) + (h - 1) * iBallsCount;
                            ball1.upRight = ball;
                        }
                    }
                }
                else
                {
                    // Example with 10 slots per row: slot 13 (w 3, h 1) has up 3 and down 23, with
                    // diagonals 4 and 24 when px is 1, or 2 and 22 otherwise.
                    ball = w + (h + 1) * iBallsCount;
                    ball1.down = ball;

                    ball = w + (h - 1) * iBallsCount;
                    ball1.up = ball;

                    if (pattern)
                    {
                        if (w < (iBallsCount - 1))
                        {
                            ball = (w + 1) + (h + 1) * iBallsCount;
                            ball1.downRight = ball;

                            ball = (w + 1) + (h - 1) * iBallsCount;
                            ball1.upRight = ball;
                        }
                    }
                    else
                    {
                        if (w > 0)
                        {
                            ball = w - 1 + (h + 1) * iBallsCount;
                            ball1.downRight = ball;

                            ball = w - 1 + (h - 1) * iBallsCount;
                            ball1.upRight = ball;
                        }
                    }
                }

                // Left and right are the neighbouring IDs plus or minus 1 in the same row, cut off
                // at the row ends.
                if (w == 0)
                {
                    ball1.left = NO_CONNECTION;
                    ball1.right = w + h * iBallsCount + 1;
                }
                else if (w == (iBallsCount - 1))
                {
                    ball1.left = w + h * iBallsCount - 1;
                    ball1.right = NO_CONNECTION;
                }
                else
                {
                    ball1.left = w + h * iBallsCount - 1;
                    ball1.right = w + h * iBallsCount + 1;
                }
            }
        }
    }

    /// <summary>
    /// Reruns the board check without changing scoreBonus, reusing whatever iHitCounter holds from
    /// the last placement. CheckConnection clears isNoAddScore again at its end.
    /// </summary>
    public void RemoveMoney()
    {
        isNoAddScore = true;
        CheckConnection();
    }

    /// <summary>
    /// Settles the board after a placement. It clears the marked match if iHitCounter reached 3,
    /// flood-fills from the non-empty top-row slots and clears every ball the fill did not reach.
    /// It also finds the lowest ball and counts the values 29–34 left, and the level is won when
    /// that count is zero. Finally it sets the scroll slow-down and updates scoreBonus from the
    /// match size.
    /// </summary>
    private void CheckConnection()
    {
        totems = 0;

        int baseScore = BASIC_SCORE;
        baseScore *= scoreBonus;

        int iBallsCount = iBoardW / 2;
        int iBallsRows = iBoardH / 2;

        // After a loss nothing is settled, but the flag is still cleared so it cannot carry over
        // into a later call.
        if (isGameOver)
        {
            isNoAddScore = false;
            return;
        }

        for (int i = 0; i < (iBallsRows * iBallsCount); i++)
        {
            CItem ball3 = BallsArray[i];
            ball3.connect = false;
            ball3.check = false;

            // With fewer than three marked balls the marks are simply dropped, so touching one or
            // two balls leaves the board as it is. At three or more, every marked ball is emptied
            // and scored.
            if (iHitCounter < 3)
            {
                ball3.hit = false;
            }
            else if (ball3.hit)
            {
                ball3.color = EMPTY_BALL;
                ball3.hit = false;
                ball3.Hit(baseScore);
            }
        }

        // Only top-row slots seed the fill; ConnectBall marks everything reachable through
        // non-empty neighbours.
        for (int i = 0; i < iBallsCount; i++)
        {
            CItem ball2 = BallsArray[i];

            if (ball2.color != EMPTY_BALL)
            {
                ball2.connect = true;
                ConnectBall(i);
            }
        }

        for (int i = 0; i < (iBallsRows * iBallsCount); i++)
        {
            CItem ball = BallsArray[i];

            // Balls the fill missed are cut off from the top and are cleared with no delay.
            if ((!ball.connect) && (ball.color != EMPTY_BALL))
            {
                ball.color = EMPTY_BALL;
                ball.delay = 0;
                ball.Hit(baseScore);
            }

            // Both branches set iFirstID, so it ends as the last non-empty index. That is the
            // lowest ball, because IDs grow row by row downward.
            if (ball.color != EMPTY_BALL)
            {
                switch (ball.color)
                {
                    case 29:
                    case 30:
                    case 31:
                    case 32:
                    case 33:
                    case 34:
                        totems += 1;
                        iFirstID = i;

                        break;

                    default:
                        iFirstID = i;

                        break;
                }
            }
        }

        // No value 29–34 left means the level is won. Every remaining ball is cleared, scrolling
        // and touch stop, the score is saved, and a win or next-pack popup is shown.
        if (totems == 0)
        {
            for (int i = 0; i < (iBallsRows * iBallsCount); i++)
            {
                CItem ball = BallsArray[i];

                if (ball.color != EMPTY_BALL)
                {
                    ball.delay = 0;
                    ball.Hit(baseScore);
                    ball.color = EMPTY_BALL;
                }
                else
                {
                    ball.delay = 0;
                }
            }

            isMoveBoard = false;
            isTouch = false;

            bool openedNextTemple = false;

            GameObject inGame = GameObject.FindGameObjectWithTag("InGame");

            if (inGame != null)
            {
                int iLevelPack = (iLevel - 1) / 20;
                int maxLevelPack = iLevelPack;

                int scorePointsLevel = pHud.GetComponent<CHud>().GetScore();
                int wonDiamonds = pHud.GetComponent<CHud>().GetDiamonds();

                GameObject obj = GameObject.FindGameObjectWithTag("Game");
                if (obj != null)
                {
                    CGame objGame = obj.GetComponent<CGame>();
                    if (objGame != null)
                    {
                        // The stored score is replaced only when it is lower than this run's
                        // score.
                        if (objGame.GetScore(iLevel - 1) < scorePointsLevel)
                        {
                            objGame.SetScore(iLevel - 1, scorePointsLevel);
                        }

                        // GetScore and SetScore take zero-based indexes, so iLevel - 1 is this
                        // level and iLevel is the next one. The next level's -1 is raised to 0
                        // only when iLevel is below GetMaxLevel.
                        if (iLevel < objGame.GetMaxLevel())
                        {
                            maxLevelPack = iLevel / 20;

                            if (objGame.GetScore(iLevel) == (-1))
                            {
                                objGame.SetScore(iLevel, 0);

                                // Example: winning level 20 gives iLevelPack (20 - 1) / 20 = 0 and
                                // maxLevelPack 20 / 20 = 1. If level 21 still held -1, the
                                // next-pack popup replaces the win popup.
                                if (maxLevelPack > iLevelPack)
                                    openedNextTemple = true;
                            }
                        }

                        objGame.SetUnlockedLevels();

                        SfxPlay(SFX_WIN);

                        if (openedNextTemple)
                        {
                            inGame.GetComponent<CInGame>().ShowNextTemplePopUp(maxLevelPack);
                        }
                        else
                        {
                            inGame.GetComponent<CInGame>().ShowWinPopUp(iLevelPack, scorePointsLevel, wonDiamonds);
                        }
                    }
                }
            }
        }

        // The slow-down after a match is min(iHitCounter, 4) * BOARD_SPEED. Example: 5 marked
        // balls give 4/12, about 0.33 units per second, which MoveBoard subtracts from the scroll
        // while it decays.
        int hitBonus = iHitCounter;

        if (iHitCounter > 4)
            hitBonus = 4;

        fUpSpeed = BOARD_SPEED * hitBonus;

        // scoreBonus multiplies BASIC_SCORE for later clears. A match of 3 or more raises it by 1
        // and calls AddInfoEmiter, and a smaller match resets it to 1. After a shot ended on a
        // 15–21 ball, only a match of 4 or more raises it, and a smaller one leaves it unchanged.
        if (!(isNoAddScore))
        {
            if (isNoChangeScoreBonus)
            {
                isNoChangeScoreBonus = false;

                if (iHitCounter > 3)
                {
                    AddInfoEmiter();
                    scoreBonus += 1;
                }
            }
            else if (iHitCounter < 3)
            {
                scoreBonus = 1;
            }
            else
            {
                AddInfoEmiter();
                scoreBonus += 1;
            }
        }

        isNoAddScore = false;
    }

    /// <summary>
    /// This is called before scoreBonus is raised, so it passes 0 at scoreBonus 2 and 1 at
    /// scoreBonus 3. Nothing is shown at scoreBonus 1 or before any slot has been recorded.
    /// </summary>
    private void AddInfoEmiter()
    {
        if ((bonusBallID > (-1)) && (scoreBonus > 1))
        {
            int multi = scoreBonus - 2;
            CItem ball = BallsArray[bonusBallID];
            ball.AddInfoEmiter(multi);
        }
    }

    /// <summary>
    /// A recursive depth-first fill over the six neighbour links. check stops a slot from being
    /// expanded twice, and connect marks each non-empty slot reached. CheckConnection must clear
    /// both flags before the fill starts.
    /// </summary>
    private void ConnectBall(int ballID)
    {
        CItem ball = BallsArray[ballID];

        if (!ball.check)
        {
            ball.check = true;

            if (ball.color > EMPTY_BALL)
            {
                CItem ball2;

                if (ball.down != NO_CONNECTION)
                {
                    ball2 = BallsArray[ball.down];

                    if (ball2.color > EMPTY_BALL)
                    {
                        ball2.connect = true;
                        ConnectBall(ball.down);
                    }
                }

                if (ball.downRight != NO_CONNECTION)
                {
                    ball2 = BallsArray[ball.downRight];

                    if (ball2.color > EMPTY_BALL)
                    {
                        ball2.connect = true;
                        ConnectBall(ball.downRight);
                    }
                }

                if (ball.up != NO_CONNECTION)
                {
                    ball2 = BallsArray[ball.up];

                    if (ball2.color > EMPTY_BALL)
                    {
                        ball2.connect = true;
                        ConnectBall(ball.up);
                    }
                }

                if (ball.upRight != NO_CONNECTION)
                {
                    ball2 = BallsArray[ball.upRight];

                    if (ball2.color > EMPTY_BALL)
                    {
                        ball2.connect = true;
                        ConnectBall(ball.upRight);
                    }
                }

                if (ball.left != NO_CONNECTION)
                {
                    ball2 = BallsArray[ball.left];

                    if (ball2.color > EMPTY_BALL)
                    {
                        ball2.connect = true;
                        ConnectBall(ball.left);
                    }
                }

                if (ball.right != NO_CONNECTION)
                {
                    ball2 = BallsArray[ball.right];

                    if (ball2.color > EMPTY_BALL)
                    {
                        ball2.connect = true;
                        ConnectBall(ball.right);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A recursive fill that marks same-colour balls for CheckConnection. Each newly marked ball of
    /// that colour adds one to iHitCounter and gets a delay one larger than the ball it was reached
    /// from. The hit flag stops revisits, so an already marked ball, such as the placed shot, is
    /// not counted again.
    /// </summary>
    private void UnconnectBall(int ball, int color, int delay)
    {
        if (ball < BallsArray.Count)
        {
            CItem ball2 = BallsArray[ball];

            if (!ball2.hit)
            {
                if (ball2.color == color)
                {
                    iHitCounter += 1;
                    ball2.hit = true;
                    ball2.delay = delay;
                }

                CItem ball1;

                if (ball2.downRight != NO_CONNECTION)
                {
                    ball1 = BallsArray[ball2.downRight];

                    if (ball1.color == color)
                    {
                        UnconnectBall(ball2.downRight, color, ball2.delay + 1);
                    }
                }

                if (ball2.down != NO_CONNECTION)
                {
                    ball1 = BallsArray[ball2.down];

                    if (ball1.color == color)
                    {
                        UnconnectBall(ball2.down, color, ball2.delay + 1);
                    }
                }

                if (ball2.left != NO_CONNECTION)
                {
                    ball1 = BallsArray[ball2.left];

                    if (ball1.color == color)
                    {
                        UnconnectBall(ball2.left, color, ball2.delay + 1);
                    }
                }

                if (ball2.right != NO_CONNECTION)
                {
                    ball1 = BallsArray[ball2.right];

                    if (ball1.color == color)
                    {
                        UnconnectBall(ball2.right, color, ball2.delay + 1);
                    }
                }

                if (ball2.up != NO_CONNECTION)
                {
                    ball1 = BallsArray[ball2.up];

                    if (ball1.color == color)
                    {
                        UnconnectBall(ball2.up, color, ball2.delay + 1);
                    }
                }

                if (ball2.upRight != NO_CONNECTION)
                {
                    ball1 = BallsArray[ball2.upRight];

                    if (ball1.color == color)
                    {
                        UnconnectBall(ball2.upRight, color, ball2.delay + 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts a match fill at slot ball when it holds colour. The counter is shared by every fill
    /// from one placement, so separate groups touched by the same shot add up.
    /// </summary>
    public void Hit(int ball, int color)
    {
        if (ball < BallsArray.Count)
        {
            CItem ball2 = BallsArray[ball];

            if (ball2.color != EMPTY_BALL)
            {
                if (ball2.color == color)
                {
                    UnconnectBall(ball, color, ball2.delay + 1);
                }
            }
        }
    }

    /// <summary>
    /// Handles a shot that reached the top bar. It looks for the nearest top-row slot within
    /// squared distance fTileH * fTileW * 2, about 0.8 units. Bonus shots (35, 40, 41) only spawn a
    /// blast and end. A normal shot is placed in that slot when the slot is empty, and otherwise
    /// ends unplaced.
    /// </summary>
    public void UpBarHit(int shotBallColor)
    {
        Vector3 vPos = ShotBall.transform.position;
        int iBallsCount = iBoardW / 2;

        float fMinDistance = fTileH * fTileW * 2.0f;
        int id = NO_CONNECTION;

        for (int i = 0; i < iBallsCount; i++)
        {
            CItem ball = BallsArray[i];
            Vector3 vBallPos = ball.gameObject.transform.position;

            float dx = vBallPos.x - vPos.x;
            float dy = vBallPos.y - vPos.y;

            float dist = dx * dx + dy * dy;

            if (dist < fMinDistance)
            {
                id = i;
                fMinDistance = dist;
            }
        }

        switch (shotBallColor)
        {
            case 35:
                AddBlast(ShotBall.transform.position);
                Destroy(ShotBall);
                SetBall();
                break;

            case 40:
                AddBlast(ShotBall.transform.position);
                Destroy(ShotBall);
                SetBall();
                break;

            case 41:
                AddBlast(ShotBall.transform.position);
                Destroy(ShotBall);
                SetBall();
                iFireballPower = 0;
                break;

            default:
                if (id != NO_CONNECTION)
                {
                    CItem ball = BallsArray[id];

                    if (ball.color == EMPTY_BALL)
                    {
                        // This starts a fresh placement, so the counter and the flags
                        // CheckChildrenHit reads are reset first.
                        iHitCounter = 1;

                        bonusBallID = id;
                        shotBallRecolor = EMPTY_BALL;
                        resetShotBall = false;
                        isRemoveShotBall = false;
                        CheckChildrenHit(ball, shotBallColor);
                    }
                    else
                    {
                        Destroy(ShotBall);
                        SetBall();
                    }
                }
                else
                {
                    Destroy(ShotBall);
                    SetBall();
                }

                break;
        }
    }

    /// <summary>
    /// Spawns the blast prefab and hands the world position to CBlast.Init.
    /// </summary>
    private void AddBlast(Vector3 pos)
    {
        GameObject blast = Instantiate(BlastPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
        blast.GetComponent<CBlast>().Init(pos);
    }

    /// <summary>
    /// Resolves the placed shot ball against the neighbour target. It sets the flags that
    /// CheckChildrenHit reads afterwards: resetShotBall, isRemoveShotBall, isAddBlast and
    /// shotBallRecolor.
    /// </summary>
    private void CheckHit(CItem shot, CItem target)
    {
        int xa = 0, xb = 0, ya = 0, yb = 0, column = 0, row = 0;
        int baseScore = BASIC_SCORE;

        int iBallsCount = iBoardW / 2;
        int iBallsRows = iBoardH / 2;

        // baseScore uses scoreBonus as it stands before this placement's CheckConnection updates
        // it.
        baseScore *= scoreBonus;

        switch (shot.color)
        {
            case 0:
                break;

            // The bomb clears a box around the placed slot, ends the shot and adds a blast. The
            // upper bounds are exclusive: column c covers columns c-2 to c+1 and row r covers rows
            // r-2 to r+1, with the row limit also capped at the last row index. Example: slot 23
            // with 10 slots per row (row 2, column 3) clears columns 1–4 of rows 0–3, including
            // the bomb's own slot.
            case 40:

                row = shot.tileID / iBallsCount;
                column = shot.tileID - row * iBallsCount;

                xa = column - 2;

                if (xa < 0)
                    xa = 0;

                xb = column + 2;

                if (xb > iBallsCount)
                    xb = iBallsCount;

                ya = row - 2;

                if (ya < 0)
                    ya = 0;

                yb = row + 2;

                if (yb > (iBallsRows - 1))
                    yb = (iBallsRows - 1);

                for (int i2 = ya; i2 < yb; i2++)
                {
                    for (int i1 = xa; i1 < xb; i1++)
                    {
                        int i = i1 + i2 * iBallsCount;
                        CItem ball = BallsArray[i];

                        if (ball.color != EMPTY_BALL)
                        {
                            ball.color = EMPTY_BALL;
                            ball.delay = 0;
                            ball.Hit(baseScore);
                        }
                    }
                }

                resetShotBall = true;
                isRemoveShotBall = true;
                isAddBlast = true;

                break;

            // The fireball clears each non-empty neighbour, one power point per ball, and removes
            // its placed slot. While power remains, the shot keeps flying as a fireball; at 0 it
            // ends with a blast.
            case 41:
                isRemoveShotBall = true;

                if (target.color != EMPTY_BALL)
                {
                    iFireballPower -= 1;
                    target.color = EMPTY_BALL;
                    target.delay = 0;
                    target.Hit(baseScore);
                }

                if (iFireballPower > 0)
                {
                    shotBallRecolor = BONUS_FIREBALL;
                }
                else
                {
                    resetShotBall = true;
                    isAddBlast = true;
                }

                break;

            // For each neighbour it is checked against, the colour bonus sets the flags that end
            // the shot with a blast and remove its placed slot, then acts on the target by value.
            // Values 8–14 lose 7, while 15–21 and the two spiral values are emptied. Values 24–27
            // and 36–39 add score. 28 and empty slots are left alone, and anything else, such as a
            // basic colour, starts a match fill in the target's own colour.
            case 35:
                resetShotBall = true;
                isRemoveShotBall = true;
                isAddBlast = true;

                switch (target.color)
                {
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                        target.color -= BASIC_COLORS;
                        target.AddParticle(0);
                        target.RecolorBall();
                        break;

                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                        target.color = EMPTY_BALL;
                        target.AddParticle(0);
                        target.RecolorBall();
                        break;

                    case 22:
                        target.color = EMPTY_BALL;
                        target.delay = 0;
                        target.Hit(baseScore);
                        spiralSpeedTime = SPIRAL_SPEED_TIME;
                        spiralSpeed = SPIRAL_UP_SPEED;

                        SfxPlay(SFX_UP);
                        break;

                    case 23:
                        target.color = EMPTY_BALL;
                        target.delay = 0;
                        target.Hit(baseScore);
                        spiralSpeedTime = SPIRAL_SPEED_TIME;
                        spiralSpeed = SPIRAL_DOWN_SPEED;

                        SfxPlay(SFX_DOWN);
                        break;

                    case 24:
                    case 25:
                    case 26:
                    case 27:

                        target.AddScore(10 * BASIC_SCORE);
                        target.DropItem();
                        target.color = EMPTY_BALL;
                        target.Hide();
                        break;

                    case 29:
                    case 30:
                    case 31:
                    case 32:
                    case 33:
                    case 34:

                        SfxPlay(SFX_WIN);

                        target.color = EMPTY_BALL;
                        target.Hit(baseScore);
                        target.delay = 0;
                        target.Hide();
                        break;

                    case 36:
                    case 37:
                    case 38:
                    case 39:
                        target.AddScore(5 * BASIC_SCORE);
                        target.DropItem();
                        target.color = EMPTY_BALL;
                        target.Hide();
                        break;

                    case 28:
                    case 0:
                        break;

                    default:
                        // The fill counts on from the 1 set for the placed ball. A lone basic ball
                        // (count 2) survives, but a pair next to the shot reaches 3 and is
                        // cleared.
                        Hit(target.tileID, target.color);
                        break;
                }

                break;

            // For a basic-colour shot, a same-colour neighbour starts a match fill, and other
            // listed values have their own effects. Any unlisted value (another basic colour, 28
            // or a bonus value) leaves both balls in place, and the shot then ends because nothing
            // asked for a recolour.
            default:
                if (target.color == shot.color)
                {
                    resetShotBall = true;
                    Hit(target.tileID, shot.color);
                }
                else
                {
                    switch (target.color)
                    {
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                        case 14:
                            resetShotBall = true;

                            // An 8–14 ball whose base colour matches the shot turns into that
                            // basic colour instead of being cleared; for example, shot 3 on 10
                            // makes it 3.
                            if ((target.color - BASIC_COLORS) == shot.color)
                            {
                                target.color -= BASIC_COLORS;
                                target.AddParticle(0);
                                target.RecolorBall();
                            }

                            break;

                        case 15:
                        case 16:
                        case 17:
                        case 18:
                        case 19:
                        case 20:
                        case 21:
                            isNoChangeScoreBonus = true;
                            // The shot continues in the 15–21 ball's base colour; for example, 17
                            // - 14 gives 3. The placed slot is removed, and isNoChangeScoreBonus
                            // changes how CheckConnection updates scoreBonus.
                            shotBallRecolor = target.color - 2 * BASIC_COLORS;
                            target.delay = 0;
                            target.Hit(baseScore);
                            isRemoveShotBall = true;
                            break;

                        case 22:
                            resetShotBall = true;
                            target.delay = 0;
                            target.Hit(baseScore);
                            isRemoveShotBall = true;
                            spiralSpeedTime = SPIRAL_SPEED_TIME;
                            spiralSpeed = SPIRAL_UP_SPEED;

                            SfxPlay(SFX_UP);
                            break;

                        case 23:
                            resetShotBall = true;
                            target.delay = 0;
                            target.Hit(baseScore);
                            isRemoveShotBall = true;
                            spiralSpeedTime = SPIRAL_SPEED_TIME;
                            spiralSpeed = SPIRAL_DOWN_SPEED;

                            SfxPlay(SFX_DOWN);
                            break;

                        case 24:
                        case 25:
                        case 26:
                        case 27:
                            resetShotBall = true;
                            target.AddScore(10 * BASIC_SCORE);
                            target.DropItem();
                            target.color = EMPTY_BALL;
                            target.Hide();
                            isRemoveShotBall = true;
                            break;

                        // The target with value 29–34 is emptied but, unlike most cases here, the
                        // placed shot ball stays in its slot.
                        case 29:
                        case 30:
                        case 31:
                        case 32:
                        case 33:
                        case 34:

                            SfxPlay(SFX_WIN);

                            resetShotBall = true;
                            target.color = EMPTY_BALL;
                            target.Hit(baseScore);
                            target.delay = 0;
                            break;

                        case 36:
                        case 37:
                        case 38:
                        case 39:
                            resetShotBall = true;
                            target.AddScore(5 * BASIC_SCORE);
                            target.DropItem();
                            target.color = EMPTY_BALL;
                            target.Hide();
                            isRemoveShotBall = true;
                            break;
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Counts the neighbours of ball, across all six links, whose colour equals shotBallColor.
    /// </summary>
    private int CountNeighbours(CItem ball, int shotBallColor)
    {
        int iCount = 0;
        CItem ball2;

        if (ball.up != NO_CONNECTION)
        {
            ball2 = BallsArray[ball.up];

            if (ball2.color == shotBallColor)
                iCount += 1;
        }

        if (ball.upRight != NO_CONNECTION)
        {
            ball2 = BallsArray[ball.upRight];

            if (ball2.color == shotBallColor)
                iCount += 1;
        }

        if (ball.down != NO_CONNECTION)
        {
            ball2 = BallsArray[ball.down];

            if (ball2.color == shotBallColor)
                iCount += 1;
        }

        if (ball.downRight != NO_CONNECTION)
        {
            ball2 = BallsArray[ball.downRight];

            if (ball2.color == shotBallColor)
                iCount += 1;
        }

        if (ball.left != NO_CONNECTION)
        {
            ball2 = BallsArray[ball.left];

            if (ball2.color == shotBallColor)
                iCount += 1;
        }

        if (ball.right != NO_CONNECTION)
        {
            ball2 = BallsArray[ball.right];

            if (ball2.color == shotBallColor)
                iCount += 1;
        }

        return iCount;
    }

    /// <summary>
    /// Places the shot in slot b and resolves it. When b is empty, it takes the shot's colour,
    /// counts as the first marked ball, and each linked neighbour goes through CheckHit. The flags
    /// CheckHit set then decide whether the slot is emptied again, whether a blast shows, and
    /// whether the shot flies on recoloured or is destroyed with SetBall advancing the queue. When
    /// b is occupied, that ball is emptied and the shot ends. CheckConnection settles the board in
    /// both cases.
    /// </summary>
    private void CheckChildrenHit(CItem b, int shotBallColor)
    {
        if (b.color == EMPTY_BALL)
        {
            iHitCounter = 1;
            b.hit = true;
            b.color = shotBallColor;
            b.delay = 0;
            b.RecolorBall();
            b.AddParticle(0);

            CItem c;

            if (b.up != NO_CONNECTION)
            {
                c = BallsArray[b.up];
                CheckHit(b, c);
            }

            if (b.upRight != NO_CONNECTION)
            {
                c = BallsArray[b.upRight];
                CheckHit(b, c);
            }

            if (b.down != NO_CONNECTION)
            {
                c = BallsArray[b.down];
                CheckHit(b, c);
            }

            if (b.downRight != NO_CONNECTION)
            {
                c = BallsArray[b.downRight];
                CheckHit(b, c);
            }

            if (b.left != NO_CONNECTION)
            {
                c = BallsArray[b.left];
                CheckHit(b, c);
            }

            if (b.right != NO_CONNECTION)
            {
                c = BallsArray[b.right];
                CheckHit(b, c);
            }

            if (isRemoveShotBall)
            {
                b.color = EMPTY_BALL;
                b.Hide();
            }

            if (isAddBlast)
            {
                vBlastPost = b.gameObject.transform.position;

                AddBlast(vBlastPost);
                isAddBlast = false;
            }

            // resetShotBall wins over any recolour, so one neighbour that ends the shot ends it
            // even if another neighbour asked it to continue.
            if (resetShotBall)
            {
                shotBallRecolor = EMPTY_BALL;
            }

            // A positive shotBallRecolor keeps the same shot ball in play with the new colour, and
            // no new ball is drawn.
            if (shotBallRecolor > EMPTY_BALL)
            {
                ShotBall.GetComponent<CShotBall>().Recolor(shotBallRecolor);
            }
            else
            {
                Destroy(ShotBall);
                SetBall();
            }
        }
        else
        {
            b.color = EMPTY_BALL;
            b.Hide();

            Destroy(ShotBall);
            SetBall();
        }

        CheckConnection();
    }

    /// <summary>
    /// Handles a shot touching the ball in slot hitBall. If that ball is non-empty and the shot is
    /// within the squared-distance limit, the shot goes to the nearest empty slot among its right,
    /// left, down and downRight links; up links are not tried. If no such slot is found, nothing is
    /// placed, only a debug message is logged, and the shot ball is left as it is.
    /// </summary>
    public void ShotBallHit(int hitBall, int shotBallColor)
    {
        CItem hitBall2 = BallsArray[hitBall];

        // hitBall is reused to hold the chosen empty slot, starting at NO_CONNECTION.
        bonusBallID = hitBall;
        hitBall = NO_CONNECTION;
        shotBallRecolor = EMPTY_BALL;
        resetShotBall = false;

        if (hitBall2.color != EMPTY_BALL)
        {
            Vector3 BallPos = hitBall2.gameObject.transform.position;

            Vector3 vDest = new Vector3();
            Vector3 vPos = ShotBall.transform.position;
            float minDist = fTileH * fTileW * 2.0f;
            minDist *= 100.0f;

            float dx1 = BallPos.x - vPos.x;
            float dy1 = BallPos.y - vPos.y;
            
            float dist = (dx1 * dx1) + (dy1 * dy1);

            float dx2;
            float dy2;

            // minDist2 starts at 100 times the limit, so the first empty candidate is always taken
            // and later ones only if closer. Example: an empty right slot at squared distance 0.4
            // and an empty down slot at 0.3 give down.
            float minDist2 = minDist;

            if ((dist < minDist) && (dist < fTileH * fTileW * 2.0f))
            {
                if (hitBall2.right != NO_CONNECTION && hitBall2.right < BallsArray.Count)
                {
                    CItem b2 = BallsArray[hitBall2.right];

                    if (b2.color == EMPTY_BALL)
                    {
                        vDest = b2.gameObject.transform.position;

                        dx2 = vDest.x - vPos.x;
                        dy2 = vDest.y - vPos.y;

                        dist = (dx2 * dx2) + (dy2 * dy2);

                        if (dist < minDist2)
                        {
                            hitBall = b2.tileID;
                            minDist2 = dist;
                        }
                    }
                }

                if (hitBall2.left != NO_CONNECTION && hitBall2.left < BallsArray.Count)
                {
                    CItem b2 = BallsArray[hitBall2.left];

                    if (b2.color == EMPTY_BALL)
                    {
                        vDest = b2.gameObject.transform.position;

                        dx2 = vDest.x - vPos.x;
                        dy2 = vDest.y - vPos.y;

                        dist = (dx2 * dx2) + (dy2 * dy2);

                        if (dist < minDist2)
                        {
                            hitBall = b2.tileID;
                            minDist2 = dist;
                        }
                    }
                }

                if (hitBall2.down != NO_CONNECTION && hitBall2.down < BallsArray.Count)
                {
                    CItem b2 = BallsArray[hitBall2.down];

                    if (b2.color == EMPTY_BALL)
                    {
                        vDest = b2.gameObject.transform.position;

                        dx2 = vDest.x - vPos.x;
                        dy2 = vDest.y - vPos.y;

                        dist = (dx2 * dx2) + (dy2 * dy2);

                        if (dist < minDist2)
                        {
                            hitBall = b2.tileID;
                            minDist2 = dist;
                        }
                    }
                }

                if (hitBall2.downRight != NO_CONNECTION && hitBall2.downRight < BallsArray.Count)
                {
                    CItem b2 = BallsArray[hitBall2.downRight];

                    if (b2.color == EMPTY_BALL)
                    {
                        vDest = b2.gameObject.transform.position;

                        dx2 = vDest.x - vPos.x;
                        dy2 = vDest.y - vPos.y;

                        dist = (dx2 * dx2) + (dy2 * dy2);

                        if (dist < minDist2)
                        {
                            hitBall = b2.tileID;
                            minDist2 = dist;
                        }
                    }
                }
            }
        }

        // Both bounds are checked because hitBall is still NO_CONNECTION when no empty slot was
        // found.
        if ((hitBall < BallsArray.Count) && (hitBall > NO_CONNECTION))
        {
            hitBall2 = BallsArray[hitBall];
            isRemoveShotBall = false;

            CheckChildrenHit(hitBall2, shotBallColor);
        }
        else
        {
            Debug.Log("brak wolnego miejsca na kulke");
        }
    }

    /// <summary>
    /// Swaps the two queued balls, not the current one, and marks the press as HUD input so it
    /// fires no shot.
    /// </summary>
    public void SwapBalls()
    {
        if ((!isPause) && (!isGameOver))
        {
            isTouch = false;
            isGuiTapped = true;

            CheckTouch();

            int nextBall = iNextBall;

            iNextBall = iNextBall2;
            iNextBall2 = nextBall;

            SetHudBalls();
        }
    }

    /// <summary>
    /// Ignored during the slide-in and after the first call. It sets isGameOver, which stops input
    /// and board checks and makes Update run GameOverLogic, and it shows the failed popup.
    /// </summary>
    public void GameOver()
    {
        if (!isShowBoard)
        {
            if (!isGameOver)
            {
                isGameOver = true;

                GameObject inGame = GameObject.FindGameObjectWithTag("InGame");
                inGame.GetComponent<CInGame>().ShowFailedPopUp();
            }
        }
    }
}
