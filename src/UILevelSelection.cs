/*
 * Drives the level-selection screen. On start it seeds PlayerPrefs with one unlocked level, hides
 * lock icons of unlocked levels and starts ads. Clicking a level highlights it and, if unlocked,
 * stores its number; Next then loads the scene "Level" plus that number.
 */
using UnityEngine;

public class UILevelSelection : MonoBehaviour 
{
	public GameObject levelsSelection;
	public int totalLevels;
	public bool isLevelClicked = false;
	public GameObject loadingScreen;
	int unLockedLevels;
	int oldLevel = -1;
	int levelNo;
	public AudioSource buttonSound;

	void Start () 
	{
		unLockedLevels = PlayerPrefs.GetInt("unlockedLevels");
		// A missing key reads as 0, so the first run gets one unlocked level.
		if(unLockedLevels == 0)
		{
			PlayerPrefs.SetInt("unlockedLevels", 1);
	    }
		 StartCoroutine(AdNetwork_Unity.ShowUnityVideo());
		unLockedLevels = PlayerPrefs.GetInt("unlockedLevels");
		// Child i is level i+1, so unlockedLevels 3 clears the locks of levels 2 and 3.
		for(int i = 1; i < unLockedLevels; i++)
		{
			levelsSelection.transform.GetChild(i).FindChild("Lock").gameObject.SetActive(false);
		}
		if(!AdsManager.isAdmobInterstitialLoaded()) {
			AdsManager.loadAdmobIntrestitial();
		}
	}
	
	void Update () 
	{
	
	}

	public void OnLevelClick(int levelNo)
	{
		buttonSound.Play();
		// Level numbers are 1-based, so child levelNo - 1 is that level's button.
		levelsSelection.transform.GetChild(levelNo - 1).FindChild("Selected").gameObject.SetActive(true);
		
		// The old highlight is cleared only when a different level is chosen; re-clicking the same
		// level keeps it.
		if(oldLevel == -1 || oldLevel != levelNo)
		{
			if(oldLevel > -1)
				levelsSelection.transform.GetChild(oldLevel - 1).FindChild("Selected").gameObject.SetActive(false);
			
			oldLevel = levelNo;
		}
		
		// Locked levels are still highlighted but clear isLevelClicked, so Next does nothing.
		if(levelNo <= unLockedLevels)
		{
			isLevelClicked = true;
			PlayerPrefs.SetInt("levelNumber", levelNo);
		}
		else
		{
			isLevelClicked = false;
		}	
	}
	
	public void OnNextClick()
	{
		if(isLevelClicked)
		{
			buttonSound.Play();
			isLevelClicked = false;
			loadingScreen.SetActive(true);
			// Level 4, for example, loads scene "Level4".
			levelNo = PlayerPrefs.GetInt("levelNumber");
			Application.LoadLevel("Level" + levelNo);
		}
	}
	
	public void OnBackClick()
	{
		buttonSound.Play();
		Application.LoadLevel("UIMainMenu");
	}
	public void OnImageClicked(int iconNo)
	{
		// Icon numbers 1 to 5 each open a store page; other numbers do nothing.
		if(iconNo == 1)
		{
			Application.OpenURL("market://details?id=com.example.city.horse.carriage.transport.Driver.sim");
		}
		else if(iconNo == 2)
		{
			Application.OpenURL("market://details?id=com.example.city.police.horse.vs.bank.robbers");
		}
		else if(iconNo == 3)
		{
			Application.OpenURL("market://details?id=com.example.angry.bull.city.attack.simulator3d");
		}
		else if(iconNo == 4)
		{
			Application.OpenURL("market://details?id=com.example.city.helicopter.ambulance.sim3d");
		}
		else if(iconNo == 5)
		{
			Application.OpenURL("market://details?id=com.example.virtual.horse.racing.champion");
		}

	}
}
