/*
 * Short floating message. Init picks a sprite by clamped ID and gives it a random drift, and
 * Update then moves and fades it until it destroys itself. Nothing moves before Init is called.
 */
using UnityEngine;

public class CInfoEmiter : MonoBehaviour 
{
    // ******************************
    // Public
    // ******************************	
    public Sprite[] InfoSprites;

    // ******************************
    // Private
    // ******************************	
    private Vector2 vSpeed;
    private bool isAnim;
    /// <summary>
    /// Opacity, starting at 1; falling at 0.5 per second, a message lives about 2 s.
    /// </summary>
    private float fAlpha = 1;
    private float speed = 0.5f;

    // ******************************
    // Methods
    // ******************************	
	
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
	}

    private void Anim() //анимация сообщения
    {
        fAlpha -= speed * Time.deltaTime;
        
        // Position and alpha change only while alpha is above 0; on the frame it reaches 0 the
        // object is destroyed.
        if (fAlpha > 0)
        {
            Vector3 pos = gameObject.transform.localPosition;
            pos.x += vSpeed.x * Time.deltaTime;
            pos.y += vSpeed.y * Time.deltaTime;
            gameObject.transform.localPosition = pos;

            Color c = gameObject.GetComponent<SpriteRenderer>().color;
            c.a = fAlpha;
            gameObject.GetComponent<SpriteRenderer>().color = c;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Init(Vector3 pos, int infoID)   //инициализация сообщения
    {
        if (infoID < 0)
        {
            infoID = 0;
        }

        // Out-of-range IDs snap to the nearest end: -3 uses sprite 0 and 99 uses the last.
        // InfoSprites needs at least one entry.
        if (infoID > InfoSprites.Length - 1)
        {
            infoID = InfoSprites.Length - 1;
        }

        gameObject.transform.localPosition = pos;
        gameObject.GetComponent<SpriteRenderer>().sprite = InfoSprites[infoID];

        // x speed lies in [-0.5, 0.5] and y speed in [1, 2] units per second, so messages rise
        // with a random sideways drift.
        float xSpeed = 0.5f - Random.Range(0.0f, 100.0f) * 0.01f;
        float ySpeed = 1.0f + Random.Range(0.0f, 100.0f) * 0.01f;

        vSpeed = new Vector2(xSpeed, ySpeed);
        fAlpha = 1;
        isAnim = true;
    }
}
