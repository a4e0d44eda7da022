using UnityEngine;

/// <summary>
/// Floating score. The number is built from digit sprites centred on pos, then it drifts and fades
/// out like CInfoEmiter and destroys itself.
/// </summary>
public class CPointsEmiter : MonoBehaviour 
{
	public GameObject DigitPrefab;
	public Sprite[] DigitsSprite;
	public float fDigitW = 0.22f;

	private GameObject[] DigitArray;
	private Vector2 vSpeed;
	private bool isAnim;
	private float fAlpha = 1;
	private float speed = 0.5f;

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
		// Same timing as CInfoEmiter: 0.5 alpha per second, gone after 2 s.
		fAlpha -= speed * Time.deltaTime;

		if (fAlpha > 0)
		{
			Vector3 pos = gameObject.transform.localPosition;
			pos.x += vSpeed.x * Time.deltaTime;
			pos.y += vSpeed.y * Time.deltaTime;
			gameObject.transform.localPosition = pos;

			for (int i = 0; i < DigitArray.Length; i++)
			{
				Color c = DigitArray[i].GetComponent<SpriteRenderer>().color;
				c.a = fAlpha;
				DigitArray[i].GetComponent<SpriteRenderer>().color = c;
			}
		}
		else
		{
			isAnim = false;
			Destroy(gameObject);
		}
	}

	public void Init(Vector3 pos, int score)
	{
		gameObject.transform.localPosition = pos;

		string digits = score.ToString();
		int count = digits.Length;
		DigitArray = new GameObject[count];

		// Leftmost digit first; the row is centred on pos.
		float x = -0.5f * fDigitW * (count - 1);
		for (int i = 0; i < count; i++)
		{
			GameObject go = Instantiate(DigitPrefab, new Vector3(0, 0, 0), Quaternion.identity);
			go.transform.parent = gameObject.transform;
			go.transform.localPosition = new Vector3(x + i * fDigitW, 0, 0);
			go.GetComponent<SpriteRenderer>().sprite = DigitsSprite[digits[i] - '0'];
			DigitArray[i] = go;
		}

		// Same drift as CInfoEmiter: x in [-0.5, 0.5], y in [1, 2] units per second.
		float xSpeed = 0.5f - Random.Range(0.0f, 100.0f) * 0.01f;
		float ySpeed = 1.0f + Random.Range(0.0f, 100.0f) * 0.01f;

		vSpeed = new Vector2(xSpeed, ySpeed);
		fAlpha = 1;
		isAnim = true;
	}
}
