using UnityEngine;

/// <summary>
/// The flying shot. It moves along the aim, bounces off the side walls and reports its first
/// contact to the board, which then destroys it.
/// </summary>
public class CShotBall : MonoBehaviour 
{
	public Sprite[] BallSpriteArray;
	public float fSpeed = 10.0f;

	// Same side limits as the dotted line in CHud.DrawHitLine.
	private static float X_MIN = -2.74f;
	private static float X_MAX = 2.74f;

	private int iColor;
	private Vector2 vSpeed = new Vector2(0.0f, 0.0f);

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = gameObject.transform.position;
		pos.x += vSpeed.x * Time.deltaTime;
		pos.y += vSpeed.y * Time.deltaTime;

		// Put back on the wall and turn the x speed inward, so a fast frame cannot leave it outside.
		if (pos.x > X_MAX)
		{
			pos.x = X_MAX;
			if (vSpeed.x > 0)
				vSpeed.x = -vSpeed.x;
		}

		if (pos.x < X_MIN)
		{
			pos.x = X_MIN;
			if (vSpeed.x < 0)
				vSpeed.x = -vSpeed.x;
		}

		gameObject.transform.position = pos;
	}

	/// <summary>
	/// angle is in radians, 0 straight up, with the direction (-sin, cos) that CHud uses for the aim.
	/// </summary>
	public void Init(int color, float angle)
	{
		Recolor(color);
		vSpeed = new Vector2(-Mathf.Sin(angle) * fSpeed, Mathf.Cos(angle) * fSpeed);
	}

	public void Recolor(int color)
	{
		iColor = color;
		gameObject.GetComponent<SpriteRenderer>().sprite = BallSpriteArray[color];
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		GameObject board = GameObject.FindGameObjectWithTag("Board");
		if (!board)
			return;

		if (col.tag == "UpBar")
		{
			board.GetComponent<CBoard>().UpBarHit(iColor);
		}
		else
		{
			CItem item = col.GetComponent<CItem>();
			if (item != null)
				board.GetComponent<CBoard>().ShotBallHit(item.tileID, iColor);
		}
	}
}
