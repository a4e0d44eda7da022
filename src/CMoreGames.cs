/*
 * Runs a scrollable list of linked icons with a back button. Update tracks the mouse frame by
 * frame: a press first tests the back rectangle, dragging scrolls pItems vertically within
 * aspect-dependent limits, and a release without dragging hit-tests the banner or each icon. Init
 * must run before icons exist, since it builds them from the parallel name, price, link and icon
 * arrays.
 */
using System.Collections.Generic;
using UnityEngine;

public class CMoreGames : MonoBehaviour {
	
	public GameObject pMainMenu;

	public GameObject	pBackButton;

	bool isInit;

	public Camera cam;
	
	void Start () {
		
	}
	
	void Update () {
		touchPosition = Input.mousePosition;
	
		if (isClick)
		{
			if (Input.GetMouseButtonUp(0))
			{
				isClick = false;
				if (!isMove)
				{
					checkItems(Input.mousePosition);	
				}	
			}
			else
			{
				Vector3 position;
				// Vertical movement since the previous frame in pixels; truncating to int means
				// moves under one pixel neither scroll nor mark the gesture as a drag.
				float deltaY = (touchPosition.y - oldTouchPosition.y);
				int iY = (int)deltaY;
				
				if (iY != 0)
				{
					isMove = true;
				
					position = pItems.transform.localPosition;
					// Each pixel dragged scrolls 0.05 units.
					position.y += (deltaY * 0.05f);
					
					float height = UnityEngine.Screen.height;
					float width = UnityEngine.Screen.width;
					float k = width / height;
					
					float heightScreen = 4.8f;
					float offset = 0;
					
					if (k < 0.58f)
		        	{
						heightScreen = 11.36f;
						offset = this.fItemsY;
					}
					else if (k < 0.68f)
					{
						heightScreen = 9.6f;
						offset = this.fItemsY;
					}
		            else
		        	{
		        		heightScreen = 10.24f;
						offset = this.fItemsY;
					}
					
					// The bound depends only on aspect, e.g. a ratio below 0.58 with fItemsY 1.77
					// gives 41.4 - 22.72 + 1.77 = 20.45, so y is clamped to [1.77, 20.45].
					float up = 41.399998f - heightScreen * 2 + offset;
			
					float down = up;
					
			    	if (position.y < offset)
					{
						position.y = offset;
					}
			    	else if (position.y > down)
					{
						position.y = down;
					}
				
					pItems.transform.localPosition = position;
				}
			}
		}
		else
		{
			// Only the press frame sets isClick, so checkExit runs once per press, before any drag
			// or release handling.
			isClick = Input.GetMouseButtonDown(0);
			isMove  = false;
			
			if(isClick)
			{
				checkExit(Input.mousePosition);	
			}
		}
		
		// Updated every frame, not only while pressed, so the first drag frame measures from the
		// frame before the press.
		oldTouchPosition = touchPosition;
	}
	
	void checkExit(Vector3 touchPosition)
	{
		// The hit box is centred at x 3.9 and the button's local y, 5 wide and 2 tall, and is
		// compared with the world point from cam.
		Vector3 newTouch = cam.ScreenToWorldPoint(touchPosition);
		
		Vector3 position = this.pBackButton.transform.localPosition;
		
		float middleX = 3.9f;
		float middleY = position.y; 
		
		float width = 5f;
		float height = 2f;
		
		float left = middleX - width * 0.5f;
		float right = middleX + width * 0.5f;
		
		float down = middleY - height * 0.5f;
		float up = middleY + height * 0.5f;
		
		if (left <= newTouch.x && right >= newTouch.x && 
		    down <= newTouch.y && up >= newTouch.y)
		{
			pMainMenu.SetActive(true);
			gameObject.SetActive(false);
		}
	}
	
	void checkItems(Vector3 touchPosition)
	{
		Vector3 newTouch = Camera.main.ScreenToWorldPoint(touchPosition);
		
		Vector2 pos = new Vector2(newTouch.x, newTouch.y);
		
		// A hit on the banner collider opens only the banner link; the icons are tested only when
		// the banner is missed.
		if(this.pBanerCollider == Physics2D.OverlapPoint(pos))
		{
			Application.OpenURL(this.pBanerURL);
		}
		else
		{
		
			for (int i =0; i < this.pIconObject.Count; i++)	
			{
				GameObject icon = this.pIconObject[i];
				icon.GetComponent<CBaner>().check(touchPosition);	
			}
		}
	}
	
	public void Init()
	{
		isMove = false;
		isClick = false;
		
		// The isInit guard makes icon creation happen once, while the click state above is reset
		// on every call.
		if (!isInit)
		{
			float height = UnityEngine.Screen.height;
			float width = UnityEngine.Screen.width;
			float k = width / height;
			float offset = 0;
			float heightScreen = 0;
			
			// Aspect picks the layout: 9:16 (0.5625) gives offset 1.76 and heightScreen 3.7, 2:3
			// gives 0 and 0, 3:4 gives 0.64 and 1.3.
			if (k < 0.58f)
        	{
				offset =  1.76f;
				heightScreen = 3.7f;
			}
			else if (k < 0.68f)
			{
				offset = 0f;
				heightScreen = 0f;
			}
            else
        	{
				offset = 0.64f;
				heightScreen = 1.3f;
        	}
			
			
			Vector3 tempVector = this.pItems.transform.localPosition;
			tempVector.y  += offset;
			this.pItems.transform.localPosition = tempVector;
			
			
			isInit = true;
			
			Vector3 startPosition = new Vector3(0,0.8f + offset,0);
			float iconHeight = 1.8f + 0.375f;
			
			int background = 0;
			
			for (int i = 0; i < this.pIcons.Length; i++)
			{
				GameObject pIconPref = Instantiate(this.pIconPrefab,new Vector3(0,0,0),Quaternion.identity);
				
				this.pIconObject.Add(pIconPref);
				
				// Set before parenting, so this acts as a world position that the parent
				// assignment preserves; each icon's offset inside pItems therefore depends on
				// where pItems sits at this moment.
				pIconPref.transform.localPosition = startPosition;

				pIconPref.transform.parent = this.pItems.transform;
				
				// Index i must be valid in pName, pPrice and pLinks, and the background index
				// alternates 0, 1, so those arrays need at least pIcons.Length entries and
				// pBackgroundSprites at least two.
				pIconPref.GetComponent<CBaner>().Init(this.pName[i], this.pPrice[i] , this.pLinks[i], this.pIcons[i], this.pBackgroundSprites[background]);
				
				background++;
				
				if (background > 1)
				{
					background = 0;
				}
				
				startPosition.y -= iconHeight;
			}
			Vector3 localPosition = this.pItems.transform.localPosition;
			localPosition.y = this.fItemsY;
			this.pItems.transform.localPosition = localPosition;
			
			localPosition = this.pBackButton.transform.localPosition;
			// With fItemsY 1.77 on a 9:16 screen this gives -4.35 + 1.77 - 3.7 = -6.28.
			localPosition.y = -4.35f + this.fItemsY - heightScreen;
			this.pBackButton.transform.localPosition = localPosition;
		}
	}
	
	public Collider2D pBackCollider;
	
	public Collider2D pBanerCollider;
	
	public Sprite[] pBackgroundSprites;
	
	public Sprite[] pIcons;
	
	/// <summary>
	/// Filled once by Init and walked by checkItems on every tap that misses the banner.
	/// </summary>
	List<GameObject> pIconObject = new List<GameObject>();
	
	public GameObject pItems;
	
	public string pBanerURL = "http://itunes.apple.com/us/app/atomic-galactic-rider-van/id523252225?mt=8";
	
	public string[] pLinks = new string[]{"http://itunes.apple.com/us/app/apocalypse-zombie-commando/id473693138?mt=8",
												"http://itunes.apple.com/pl/app/montezuma-stones/id438592801?mt=8",
												"http://itunes.apple.com/us/app/crush-the-balls/id434563672?mt=8", 
	                                            "http://itunes.apple.com/us/app/swapper-the-rolling-ball-machine/id347635955?mt=8",
												"http://itunes.apple.com/us/app/van-pershing-the-showdown/id417237577?mt=8",
												"http://itunes.apple.com/us/app/van-pershing/id392720418?mt=8",
	"http://itunes.apple.com/us/app/mr-monster-runner/id408743554?mt=8",
	"http://itunes.apple.com/us/app/swapper-time-attack/id362147606?mt=8"			};
	
	public string[] pName = new string[]{"Apocalypse Zombie Commando",
												"Montezuma Stones",
												"Crush The Balls", 
	                                            "Swapper The Rolling Ball Machine",
												"Van Pershing The Showdown",
												"Van Pershing Monster Hunter",
												"MR - Monster Runner",
												"Swapper Time Attack"			};
	
	
	public string[] pPrice = new string[]{"0.99$",
												"FREE",
												"0.99$", 
	                                            "0.99$",
												"0.99$",
												"0.99$",
	                                            "0.99$",
												"0.99$"			};
	
	public GameObject pIconPrefab;
	
	/// <summary>
	/// Both the initial y of pItems and the lowest y the scroll clamp allows.
	/// </summary>
	public float fItemsY = 1.77f;
	
	bool isMove;
	
	bool isClick;
	
	Vector3 touchPosition;
	
	Vector3 oldTouchPosition;
}
