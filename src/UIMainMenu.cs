/*
 * Handles main-menu buttons: Play loads level selection, More Games opens a store search, and
 * Escape or Exit shows an interstitial and swaps the game panel for a yes/no exit panel.
 */
using UnityEngine;

public class UIMainMenu : MonoBehaviour 
{
	public GameObject exitPanel;
	public GameObject gamePanel;
	public AudioSource buttonSound;

	void Start () 
	{
		AdsManager.showHeyzapIntrestitial();

	}

	void Update () 
	{

		// Escape also reports Android's back button.
		if(Input.GetKeyDown(KeyCode.Escape)) 
		{
			AdsManager.showHeyzapIntrestitial();
			gamePanel.SetActive(false);
			exitPanel.SetActive(true);
		}
	}

	public void OnPlayClick()
	{
		buttonSound.Play();
		Application.LoadLevel("UILevelSelection");
	}

	public void OnMoreGamesClick()
	{
		buttonSound.Play();
		Application.OpenURL("market://search?q=pub:Example Studio");
	}
	public void OnRemoveAdsClick()
	{
		// Reloads this same main-menu scene.
		Application.LoadLevel("UIMainMenu");
	}
	public void OnExitClick()
	{
		AdsManager.showHeyzapIntrestitial();
		buttonSound.Play();
		gamePanel.SetActive(false);
		exitPanel.SetActive(true);
	}
	
	/// <summary>
	/// Undoes the panel swap made by Escape or OnExitClick.
	/// </summary>
	public void OnNoClick()
	{
		buttonSound.Play();
		exitPanel.SetActive(false);
		gamePanel.SetActive(true);
	}
	
	public void OnYesClick()
	{
		buttonSound.Play();
		Application.Quit();
	}
}
