/*
 * Drives one board cell. The color code picks which prefab is spawned as the cell's child visual,
 * and the cell animates its own removal, scoring and particles. Init and RecolorBall rebuild the
 * visual through SetSprite, which also clears the animation and live-item flags. Hit starts a
 * delayed removal that Update finishes through Anim, which awards the score and hides the cell.
 * Diamond and money cells count down a lifetime once they fall below y = 1, then remove themselves
 * through the board. A cell below y = -2.1 reports game over to the board on every frame it stays
 * there.
 */
using UnityEngine;
using System;

public class CItem : MonoBehaviour {
	//---------------------
	// Prefabs
	//---------------------
	public AudioClip click;
	
	public GameObject BallPrefab;
	public GameObject[] DiamondsPrefab;
	public GameObject[] MoneyPrefab;
	public GameObject BubblePrefab;
	public GameObject[] BonusesPrefab;
	public GameObject TotemPrefab;
	
	public GameObject ParticleEmiterPrefab;
	public GameObject PointsEmiterPrefab;
	public GameObject InfoEmiterPrefab;
	public GameObject DropItemPrefab;
	
	/// <summary>
	/// Base lifetime in seconds for diamond and money cells. SetDiamond and SetMoney add a random
	/// extra of up to ten times this value.
	/// </summary>
	private static float DIMOND_LIFE_TIME = 4.0f;
	
	/// <summary>
	/// The particle count and the min/max ranges below are passed unchanged to CParticleEmiter.Init
	/// each time AddParticle spawns an emitter.
	/// </summary>
	public int EXPLODE_PARTICLE_COUNT = 10;
	
	public float EXPLODE_LIVE_TIME_MAX = 2.0f;
	public float EXPLODE_LIVE_TIME_MIN = 1.0f;
	public float EXPLODE_SPEED_MAX = 3.0f;
	public float EXPLODE_SPEED_MIN = 1.0f;
	public float EXPLODE_SIZE_MAX = 1.0f;
	public float EXPLODE_SIZE_MIN = 0.5f;
	//---------------------

	private float liveTime;

	/// <summary>
	/// Type code that selects the child visual in SetSprite. 0 and negative values, including the
	/// default -1, leave the cell inactive.
	/// </summary>
	public int color = -1; 
	// 0 Free 
	// 1- 7 Balls
	// 8 - 14 Hard Balls
	// 15 - 21 Bubbles
	// 22,23 Bonuses
	// 24 - 27 Money
    // 28 Wall
	// 29 - 34 Totems
	// 35 Ball/Bomb
	// 36 - 39 Diamonds

	public int tileID = -1;
	public int px;
	/// <summary>
	/// Delay in tenths of a second before a hit cell disappears. Hit turns it into fAnimTime, so a
	/// delay of 3 gives 0.3 s.
	/// </summary>
	public int delay;
	/// <summary>
	/// Neighbor tile IDs. Init sets each of them to -1.
	/// </summary>
	public int upRight;
	public int up;
	public int left;
	public int right;
	public int downRight;
	public int down;
	public float frame;
	public float lifeTime;
	public bool timer;
	public bool connect;
	public bool hit;
	public bool check;
	public bool flash;
    public bool reset;
	/// <summary>
	/// BUBBLE, BONUS, MONEY and DIAMONDS are the first codes of their color ranges. The Set methods
	/// subtract them from color to get a prefab index or variant.
	/// </summary>
	private static int HARD = 8;
	private static int BUBBLE = 15;
	private static int BONUS = 22;
	private static int MONEY = 24;
	private static int WALL = 28;
	private static int TOTEM = 29;

	private static int DIAMONDS = 36;
	
	/// <summary>
	/// isAnim and fAnimTime hold the countdown started by Hit. score is the amount awarded when
	/// that countdown ends.
	/// </summary>
	private bool isAnim;
	private float fAnimTime;
	private int score;
	/// <summary>
	/// Child visual built by the last SetSprite call. It is destroyed before each rebuild and when
	/// a hit animation ends.
	/// </summary>
	private GameObject ActualBall;

	/// <summary>
	/// isLiveItem marks diamond and money cells. isLive becomes true once such a cell has fallen
	/// below y = 1, and only then does its lifetime count down.
	/// </summary>
	private bool isLiveItem;
	private bool isLive;

	//===================================================   
    private void SfxPlay()
    {
        // Sound plays only when the game reports sound on and no clip is already playing, so rapid
        // clicks do not restart it.
        GameObject game = GameObject.FindGameObjectWithTag("Game");
        if (game.GetComponent<CGame>().GetSoundActive() && !GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().clip = click;
            GetComponent<AudioSource>().Play();
        }
	}
	//===================================================
	// Use this for initialization
	void Start () 
	{
	
	}
	//===================================================
	public void Hide()
	{
		// Clearing isAnim and setting color to 0 makes RecolorBall destroy the visual and leave
		// the cell inactive.
		isAnim = false;
		color = 0;
		RecolorBall();
		gameObject.SetActive(false);
	}
	//===================================================
	// Update is called once per frame
	void Update () 
	{
		Vector3 pos = gameObject.transform.position;
		if(isAnim)
			Anim();
		if(isLiveItem)
		{
			if(isLive)
			{
				// When the lifetime expires, the cell spawns particles, clears itself and calls
				// RemoveMoney on the board, for diamonds as well as money.
				liveTime -= Time.deltaTime;
				if(liveTime <= 0.0f)
				{
					// Dead
					AddParticle(0);
					color = 0;
					RecolorBall();
					GameObject board = GameObject.FindGameObjectWithTag("Board");
					board.GetComponent<CBoard>().RemoveMoney();
				}
			}
			else
			{
				if(pos.y < 1.0f)
				{
					isLive = true;
				}
			}
		}
		if(pos.y < -2.1f)
		{
			// Game Over
			GameObject board = GameObject.FindGameObjectWithTag("Board");
			board.GetComponent<CBoard>().GameOver();
		}
	}
	//===================================================
	private void Anim() 
	{
		// Counts down the delay set by Hit. When it runs out, the score is shown and added to the
		// HUD, particles spawn, and Hide clears the cell.
		fAnimTime -= Time.deltaTime;
		if(fAnimTime <= 0.0f)
		{
			isAnim = false;
			AddScore(score);
			AddParticle(0);
			if(ActualBall)
				Destroy(ActualBall);
			Hide();
		}
	}
	//===================================================
	public void AddInfoEmiter(int infoID)
	{
		GameObject infoEmiter = Instantiate(InfoEmiterPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		infoEmiter.GetComponent<CInfoEmiter>().Init(gameObject.transform.position, infoID);
	}
	//===================================================
	public void DropItem()
	{
		// The current color is handed to the drop item before the cell is cleared, so these steps
		// must keep this order.
		GameObject dropItem = Instantiate(DropItemPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		dropItem.GetComponent<CDropItem>().Init(gameObject.transform.position, color);
		color = 0;
		RecolorBall();
	}
	//===================================================
	public void AddScore(int score)
	{
		// Shows floating points at the cell and adds them to the in-game HUD when one exists.
		GameObject pointEmiter = Instantiate(PointsEmiterPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		pointEmiter.GetComponent<CPointsEmiter>().Init(gameObject.transform.position, score);
		GameObject hud = GameObject.FindGameObjectWithTag("InGameHud");
		if(hud)
			hud.GetComponent<CHud>().AddScore(score);
	}
	//===================================================
	public void AddParticle(int type)
	{
		GameObject particleEmiter = Instantiate(ParticleEmiterPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		particleEmiter.GetComponent<CParticleEmiter>().Init(gameObject.transform.position, type, EXPLODE_PARTICLE_COUNT, EXPLODE_LIVE_TIME_MAX, EXPLODE_LIVE_TIME_MIN,
			EXPLODE_SPEED_MAX, EXPLODE_SPEED_MIN, EXPLODE_SIZE_MAX, EXPLODE_SIZE_MIN);
	}
	//===================================================
	private void SetBall()
	{
		// The visual is spawned at the origin, then parented and set to a zero local position so
		// it sits exactly on the cell.
		GameObject ball =
			Instantiate(BallPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		ActualBall = ball;
		ball.GetComponent<CBall>().Init(color);
		
		ball.transform.parent = gameObject.transform;
		ball.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);		
	}
	//===================================================
	private void SetHardBall()
	{
		GameObject ball =
			Instantiate(BallPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		ActualBall = ball;
		ball.GetComponent<CBall>().Init(color);
		
		ball.transform.parent = gameObject.transform;
		ball.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);		
	}
	//===================================================
	private void SetWall()
	{
		GameObject ball =
			Instantiate(BallPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		ActualBall = ball;
		
		ball.GetComponent<CBall>().Init(color);
		
		ball.transform.parent = gameObject.transform;
		ball.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);		
	}
	//===================================================
	private void SetDiamond()
	{
		// Color 38 picks DiamondsPrefab[2].
		GameObject diamond =
			Instantiate(DiamondsPrefab[color-DIAMONDS], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		ActualBall = diamond;
		diamond.transform.parent = gameObject.transform;
		diamond.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		isLiveItem = true;
		// Lifetime is 4 plus Random.Range(0, 400) * 0.1, so between 4 and 44 s. A roll of 150
		// gives 19 s.
		liveTime = DIMOND_LIFE_TIME + UnityEngine.Random.Range(0.0f,DIMOND_LIFE_TIME*100.0f)*0.1f;
	}
	
	//===================================================
	private void SetBubble()
	{
		GameObject bubble =
			Instantiate(BubblePrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		ActualBall = bubble;
		// The bubble variant is the offset within its range, so color 17 gives 2.
		bubble.GetComponent<CBubble>().Init(color-BUBBLE);
		
		bubble.transform.parent = gameObject.transform;
		bubble.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);		
	}
	//===================================================
	private void SetMoney()
	{
		GameObject ball =
			Instantiate(MoneyPrefab[color-MONEY], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		ActualBall = ball;
		ball.transform.parent = gameObject.transform;
		// Money sits slightly below the cell center.
		ball.gameObject.transform.localPosition = new Vector3(0.0f, -0.08f, 0.0f);
		isLiveItem = true;
		liveTime = DIMOND_LIFE_TIME + UnityEngine.Random.Range(0.0f,DIMOND_LIFE_TIME*100.0f)*0.1f;
	}
	//===================================================
	private void SetBonus()
	{
		// Color 22 or 23 picks BonusesPrefab[0] or BonusesPrefab[1].
		GameObject bonus =
			Instantiate(BonusesPrefab[color - BONUS], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		ActualBall = bonus;
		bonus.transform.parent = gameObject.transform;
		bonus.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);		
	}
	//===================================================
	private void SetTotem()
	{
		GameObject ball =
			Instantiate(TotemPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		ActualBall = ball;
		ball.transform.parent = gameObject.transform;
		ball.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);		
	}
	//===================================================
	private void SetSprite()
	{
		// Every rebuild drops a pending hit animation and live countdown. SetDiamond and SetMoney
		// turn isLiveItem back on.
		isAnim = false;
		isLiveItem = false;
		isLive = false;
		// Codes above 0 activate the cell. Codes 1 to 39 each reach one Set method, and a higher
		// code stays active with no visual.
		if(color > 0)
			gameObject.SetActive(true);
		else
			gameObject.SetActive(false);
		switch(color)
		{
		case 0:
			gameObject.SetActive(false);
			break;
		// Code 35 uses the plain ball path.
		case 35: case 1: case 2: case 3: case 4:
		case 5: case 6: case 7:
				SetBall();
			break;
		case 8: case 9: case 10: case 11: case 12:
		case 13: case 14:
				SetHardBall();
			break;
		case 15: case 16: case 17: case 18: case 19:
		case 20: case 21:
				SetBubble();
			break;
		case 22: case 23: 
				SetBonus();
			break;
		case 24: case 25: case 26: case 27: 
				SetMoney();
			break;
		case 28:
				SetWall();
			break;
		case 29: case 30: case 31: case 32: case 33:
		case 34:
				SetTotem();
			break;
		case 36: case 37: case 38: case 39:
				SetDiamond();
			break;
		}
	}
	//===================================================
	public void Hit(int sc)
	{
		// color is cleared now, but the visual stays until Anim ends because RecolorBall is not
		// called here. A delay of 5 keeps it for 0.5 s.
		score = sc;
		color = 0;
		fAnimTime = delay*0.1f;
		isAnim = true;
		
	}
	//===================================================
	public void RecolorBall()
	{
		// Destroying the old visual before SetSprite spawns a new one keeps repeated calls from
		// stacking visuals.
		if(ActualBall)
			Destroy(ActualBall);
		SetSprite();
	}
	//===================================================
    private void Reset()
    {
        // Clears per-turn flags and the lifetime without touching color, neighbor links or the
        // visual.
        delay = 0;
        connect = false;
        hit = false;
        timer = false;
        frame = 0;
        lifeTime = -1.0f;
        reset = false;
		isAnim = false;
	}
	//===================================================
    public void Init(int id, int col, Vector3 pos, int delta)
    {
	    // Resets the live state and every neighbor link to -1 before SetSprite builds the visual
	    // at the given local position.
	    isLiveItem = false;
	    color = col;
        px = delta; 
        tileID = id;

        upRight = -1;
        up = -1;
        left = -1;
        right = -1;
        downRight = -1;
        down = -1;
        delay = 0;
        connect = false;
        hit = false;
        timer = false;
        frame = 0;
        lifeTime = -1.0f;
        reset = false;
		isAnim = false;
	    gameObject.transform.localPosition = pos;
        SetSprite();
              
    }
	//===================================================
}
