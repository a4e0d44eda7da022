using UnityEngine;

/// <summary>
/// One row of the more-games list: icon, background, name and price. A tap on the row opens its
/// store link.
/// </summary>
public class CBaner : MonoBehaviour {
	
	public GameObject Icon;
	
	public GameObject Background;
	
	public TextMesh NameText;
	
	public TextMesh PriceText;
	
	string link;
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	public void Init(string name, string price, string link, Sprite icon, Sprite background)
	{
		this.Icon.GetComponent<SpriteRenderer>().sprite = icon;
		this.Background.GetComponent<SpriteRenderer>().sprite = background;
		this.NameText.text = name;
		this.PriceText.text = price;
		this.link = link;
	}
	
	// touchPosition is in screen pixels, as CMoreGames.checkItems receives it.
	public void check(Vector3 touchPosition)
	{
		Vector3 newTouch = Camera.main.ScreenToWorldPoint(touchPosition);
		
		Vector2 pos = new Vector2(newTouch.x, newTouch.y);
		
		if (GetComponent<Collider2D>() == Physics2D.OverlapPoint(pos))
		{
			Application.OpenURL(this.link);
		}
	}
}
