using UnityEngine;

/// <summary>
/// Bomb blast. Over fLifeTime it grows from scale 1 to 2 and fades out, then destroys itself.
/// </summary>
public class CBlast : MonoBehaviour 
{
	public float fLifeTime = 0.5f;

	private float fTime;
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
		fTime += Time.deltaTime;

		if (fTime < fLifeTime)
		{
			float t = fTime / fLifeTime;	// 0 at start, 1 at the end

			float scale = 1.0f + t;
			gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);

			Color c = gameObject.GetComponent<SpriteRenderer>().color;
			c.a = 1.0f - t;
			gameObject.GetComponent<SpriteRenderer>().color = c;
		}
		else
		{
			isAnim = false;
			Destroy(gameObject);
		}
	}

	public void Init(Vector3 pos)
	{
		gameObject.transform.position = pos;
		gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		Color c = gameObject.GetComponent<SpriteRenderer>().color;
		c.a = 1.0f;
		gameObject.GetComponent<SpriteRenderer>().color = c;

		fTime = 0;
		isAnim = true;
	}
}
