using UnityEngine;

/// <summary>
/// A burst of particles. Each one flies out in a random direction and fades as its life runs out;
/// the emitter destroys itself once all of them are gone.
/// </summary>
public class CParticleEmiter : MonoBehaviour 
{
	public GameObject ParticlePrefab;
	public Sprite[] ParticleSprites;	// 0 a ball's pop, 1 a collected item's burst

	// Particle state, one entry per particle. A destroyed particle is left as null.
	private GameObject[] ParticleArray;
	private Vector2[] vSpeedArray;
	private float[] fLiveArray;
	private float[] fLiveMaxArray;

	private bool isAnim;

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
		int alive = 0;

		for (int i = 0; i < ParticleArray.Length; i++)
		{
			GameObject go = ParticleArray[i];
			if (go == null)
				continue;

			fLiveArray[i] -= Time.deltaTime;

			if (fLiveArray[i] > 0)
			{
				Vector3 pos = go.transform.localPosition;
				pos.x += vSpeedArray[i].x * Time.deltaTime;
				pos.y += vSpeedArray[i].y * Time.deltaTime;
				go.transform.localPosition = pos;

				Color c = go.GetComponent<SpriteRenderer>().color;
				c.a = fLiveArray[i] / fLiveMaxArray[i];
				go.GetComponent<SpriteRenderer>().color = c;

				alive++;
			}
			else
			{
				Destroy(go);
				ParticleArray[i] = null;
			}
		}

		if (alive == 0)
		{
			isAnim = false;
			Destroy(gameObject);
		}
	}

	public void Init(Vector3 pos, int type, int count, float liveMax, float liveMin, float speedMax, float speedMin, float sizeMax, float sizeMin)
	{
		gameObject.transform.position = pos;

		ParticleArray = new GameObject[count];
		vSpeedArray = new Vector2[count];
		fLiveArray = new float[count];
		fLiveMaxArray = new float[count];

		for (int i = 0; i < count; i++)
		{
			GameObject go = Instantiate(ParticlePrefab, new Vector3(0, 0, 0), Quaternion.identity);
			go.transform.parent = gameObject.transform;
			go.transform.localPosition = new Vector3(0, 0, 0);

			float size = Random.Range(sizeMin, sizeMax);
			go.transform.localScale = new Vector3(size, size, 1.0f);

			go.GetComponent<SpriteRenderer>().sprite = ParticleSprites[type];

			float angle = Random.Range(0.0f, 2.0f * Mathf.PI);
			float speed = Random.Range(speedMin, speedMax);
			vSpeedArray[i] = new Vector2(Mathf.Cos(angle) * speed, Mathf.Sin(angle) * speed);

			fLiveArray[i] = Random.Range(liveMin, liveMax);
			fLiveMaxArray[i] = fLiveArray[i];

			ParticleArray[i] = go;
		}

		isAnim = true;
	}
}
