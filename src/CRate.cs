using UnityEngine;

public class CRate : MonoBehaviour {
	
	public Camera cam;
	
	public Collider2D[] pButtonsCollider;
	
	private bool isActive = true;
	
	void Start () {
	
	}
	
	void Update () {
	
		if (this.isActive)
		{
#if UNITY_ANDROID
			if ( (Application.platform == RuntimePlatform.Android) && Input.GetKey (KeyCode.Escape)) { 
				Application.Quit();                   
			} 
#endif
			if (Input.GetMouseButtonUp(0)) 
			{
				this.check(Input.mousePosition);
			}
		}
	}
	
	void check(Vector3 touchPosition)
	{
		
		GameObject game = GameObject.FindGameObjectWithTag("Game");
		
		
		Vector3 newTouch = this.cam.ScreenToWorldPoint( touchPosition );
		
		float offsetScreenLeft = -1.5f;
		float offsetScreenRight = 1.5f;
		
		float middleY = -0.25f;
		float radiusMiddleX = 0.6f;

		if(middleY - radiusMiddleX <= newTouch.y && middleY + radiusMiddleX >= newTouch.y)
		{
			if (offsetScreenLeft - radiusMiddleX <= newTouch.x && offsetScreenLeft + radiusMiddleX >= newTouch.x)
			{
				game.GetComponent<CGame>().RateAndroid(0);
				this.isActive = false;
				this.gameObject.SetActive(false);
			}
			else
			{
				offsetScreenLeft = offsetScreenRight;
				if (offsetScreenLeft - radiusMiddleX <= newTouch.x && offsetScreenLeft + radiusMiddleX >= newTouch.x)
				{
					game.GetComponent<CGame>().RateAndroid(1);
					this.gameObject.SetActive(false);
					this.isActive = false;
				}
			}
		}
	}
	
	public void Show()
	{
		this.isActive = true;
	}
	
	
}
