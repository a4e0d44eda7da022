/*
 * Bobs the Arrow object vertically by sliding its local y from 0 toward plus or minus AMPLI and
 * snapping it back to 0, with DragDirect choosing the direction.
 */
using UnityEngine;

public class CArrowAnim : MonoBehaviour {

	public GameObject Arrow;
	public GameObject Spiral;
  
	public int DragDirect;
	
	private static float AMPLI = 0.05f;
	private static float SPEED = 0.05f;
  
	private float fPosY;
	
	public float angle = 0.1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// At SPEED 0.05 per second and AMPLI 0.05, each cycle lasts about one second. DragDirect
		// values other than 0 or 1 leave fPosY frozen, but it is still written to the arrow below.
		switch (this.DragDirect)
		{
			case 0:
			{
				this.fPosY += CArrowAnim.SPEED * Time.deltaTime;
				if (this.fPosY > CArrowAnim.AMPLI)
				{
					this.fPosY = 0;
				}
				break;	
			}
			case 1:
			{
				this.fPosY -= CArrowAnim.SPEED * Time.deltaTime;
				if (this.fPosY < -CArrowAnim.AMPLI)
				{
					this.fPosY = 0;
				}
				break;	
			}
		}

		Vector3 newPosition = this.Arrow.transform.localPosition;

		newPosition.y = this.fPosY;
		
		this.Arrow.transform.localPosition = newPosition;
	}
}
