/*
 * Switches between menu and in-game panels, which are never shown together, and swaps the info
 * text sprite by index.
 */
using UnityEngine;

public class CMainHud : MonoBehaviour
{
	public GameObject MenuHud;
	public GameObject InGameHud;
	public GameObject InfoText;
	public Sprite[] InfoTextSprites;
	
	void Start()
	{

	}

	void Update()
	{

	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void ShowMenuHud()
	{
		MenuHud.SetActive(true);
		InGameHud.SetActive(false);
	}

	public void HideMenuHud()
	{
		MenuHud.SetActive(false);
	}

	public void ShowInGameHud()
	{
		MenuHud.SetActive(false);
		InGameHud.SetActive(true);
	}

	public void HideInGameHud()
	{
		InGameHud.SetActive(false);
	}

	public void SetInfoText(int textID)
	{
		// textID indexes InfoTextSprites directly, so values outside 0 to Length-1 throw; InfoText
		// needs a SpriteRenderer.
		InfoText.GetComponent<SpriteRenderer>().sprite = InfoTextSprites[textID];
	}
}
