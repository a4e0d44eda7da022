/*
 * A falling reward object. Init places it, attaches one child prefab (money for item IDs below 36,
 * a diamond otherwise), gives it a random fall speed and plays its sound. Update then moves it
 * down each frame. When it touches an object tagged "Board", it adds one diamond to the HUD,
 * spawns a particle burst and destroys itself. Init must be called first, because speed and isAnim
 * are only set there.
 */
using UnityEngine;

public class CDropItem : MonoBehaviour 
{
	/// <summary>
	/// Diamond prefabs are indexed from itemID - 36 and money prefabs from itemID - 24; for
	/// example, item 40 picks DiamondsPrefab[4] and item 30 picks MoneyPrefab[6].
	/// </summary>
	static int DIAMONDS = 36;
	static int MONEY = 24;

	public AudioClip sample;

	public GameObject[] DiamondsPrefab;
	public GameObject[] MoneyPrefab;
	public GameObject ParticleEmiterPrefab;

	private float speed;
	private bool isAnim;

	public int EXPLODE_PARTICLE_COUNT = 10;
	public float EXPLODE_LIVE_TIME_MAX = 2f;
	public float EXPLODE_LIVE_TIME_MIN = 1f;
	public float EXPLODE_SPEED_MAX = 3f;
	public float EXPLODE_SPEED_MIN = 1f;
	public float EXPLODE_SIZE_MAX = 1f;
	public float EXPLODE_SIZE_MIN = 0.5f;

	private void SfxPlay()
	{
		GameObject go = GameObject.FindGameObjectWithTag("Game");
		// The clip plays only when game sound is on and the source is idle, so overlapping drops
		// do not restart it.
		if(go.GetComponent<CGame>().GetSoundActive() && !GetComponent<AudioSource>().isPlaying)
		{
			GetComponent<AudioSource>().clip = sample;
			GetComponent<AudioSource>().Play();
		}
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(isAnim)
			Anim();
	}

	private void Anim()
	{
		Vector3 pos = gameObject.transform.localPosition;
		pos.y -= speed*Time.deltaTime;
		gameObject.transform.localPosition = pos;
	}

	private void SetDiamond(int itemID)
	{
		GameObject go = Instantiate(DiamondsPrefab[itemID - DIAMONDS],new Vector3(0,0,0),Quaternion.identity);
		go.transform.parent = gameObject.transform;
		go.gameObject.transform.localPosition = new Vector3(0,0,0);
		go.GetComponent<CDiamond>().RemoveMask();
	}

	private void SetMoney(int itemID)
	{
		GameObject go = Instantiate(MoneyPrefab[itemID - MONEY],new Vector3(0,0,0),Quaternion.identity);
		go.transform.parent = gameObject.transform;
		go.gameObject.transform.localPosition = new Vector3(0,-0.08f,0);
	}
		
	public void Init(Vector3 pos, int itemID)
	{
		gameObject.transform.localPosition = pos;
		if(itemID < DIAMONDS)
			SetMoney(itemID);
		else
			SetDiamond(itemID);
		// Random.Range(0,100) * 0.01 adds between 0 and 1, so the fall speed is 2 to 3 units per
		// second.
		speed = 2 + Random.Range(0f,100f)*0.01f;
		isAnim = true;

		SfxPlay();
	}

	private void AddPartice()
	{
		GameObject go = Instantiate(ParticleEmiterPrefab,new Vector3(0,0,0),Quaternion.identity);

		go.GetComponent<CParticleEmiter>().Init(gameObject.transform.localPosition,1,
			EXPLODE_PARTICLE_COUNT,EXPLODE_LIVE_TIME_MAX,EXPLODE_LIVE_TIME_MIN,
			EXPLODE_SPEED_MAX,EXPLODE_SPEED_MIN,EXPLODE_SIZE_MAX,EXPLODE_SIZE_MIN);
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if(col.tag == "Board")
		{
			// Each item adds one diamond, whether its child was a money or a diamond prefab.
			int diamonds = 1;
			GameObject hud = GameObject.FindGameObjectWithTag("InGameHud");
			if(hud)
			{
				hud.GetComponent<CHud>().AddDiamonds(diamonds);
			}
			// The particles take the item's local position, so they must be spawned before Destroy
			// removes it.
			AddPartice();
			isAnim = false;
			Destroy(gameObject);
		}
	}
}
