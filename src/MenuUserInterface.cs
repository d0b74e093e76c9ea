/*
 * Drives the main menu, car showroom, level grid and exit prompt by switching panel GameObjects on
 * and off. Start opens level buttons from the saved "levels" progress and restores the music
 * setting. Each frame, Update glides the camera toward the selected car and shows Play or Lock
 * depending on the level that car needs. MenuUI handles every button by a string name, and
 * LevelToSelect stores the chosen level in the static Level before loading the "GamePlay" scene,
 * where Obstacles reads Level to save progress.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using Heyzap;

public class MenuUserInterface : MonoBehaviour
{
	/// <summary>
	/// Static so it outlives the scene change; LevelToSelect sets it, Obstacles.levelComplete reads
	/// it, and Start resets it to 1.
	/// </summary>
	public static int Level;
	/// <summary>
	/// Buttons in level order; index i becomes clickable once saved progress reaches i.
	/// </summary>
	public List<Button> LevelsToiteract;
	public GameObject MenuPanel,ShowRoom,ShowroomPanel,LevelsPanel,ExitPanel;
	public GameObject Play,Lock;
	public Text LevelNeededTounlock;
	public Animator mainMenu;

	public GameObject cam, car1, car2, car3, car4, car5, car6, car7, car8, car9, car10;
	public GameObject MusicOn;
	public GameObject MusicOff;
	bool IsmusicOn;
	/// <summary>
	/// Kept between 1 and 10 by the "next" and "prev" buttons; picks which car Update moves the
	/// camera toward. Start resets it to 1.
	/// </summary>
	public static int CarSelected;

	public GameObject Loading;
	/// <summary>
	/// Lets LevelToSelect show only one interstitial per menu visit; Start sets it back to true.
	/// </summary>
	bool adBool;

	private void Start()
	{
		adBool = true;
		AdsManager.Instance.ShowSmartBannerAtTop();

		// When GameDesign.isnext is set, the menu opens straight on the level grid; the "back"
		// button clears the flag.
		if (GameDesign.isnext)
		{
			LevelsPanel.SetActive(true);
		}
		Level = 1;
		CarSelected = 1;
		Time.timeScale = 1;
		// The "levels" pref stores the highest completed level. Buttons 0 through that value are
		// enabled, as far as the list goes, so with 2 saved the first three buttons open.
		for (int i = 0; i <= PlayerPrefs.GetInt("levels") && i < LevelsToiteract.Count; i++)
		{
			LevelsToiteract[i].interactable = true;
		}
		// In the "music" pref, 0 means on and 1 means off. An unset pref reads as 0, so music
		// starts on.
		if (PlayerPrefs.GetInt("music") == 0)
		{
			IsmusicOn = true;
		}
		else
		{
			IsmusicOn = false;
		}
		if (IsmusicOn)
		{
			MusicOff.SetActive(false);
			MusicOn.SetActive(true);
			AudioListener.pause = false;
		}
		else
		{
			MusicOff.SetActive(true);
			MusicOn.SetActive(false);
			AudioListener.pause = true;
		}
	}

	private void Update()
	{
		// Lerp with Time.deltaTime as t covers a fraction of the remaining gap each frame, so the
		// camera eases in. Car 1 uses rate 1 and the others 2, e.g. at 60 fps about 1/60 versus
		// 1/30 of the gap per frame. Car 1 is never locked.
		if (CarSelected == 1)
		{
			cam.transform.position = Vector3.Lerp(cam.transform.position, car1.transform.position, Time.deltaTime * 1f);
			cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, car1.transform.rotation, Time.deltaTime * 1f);
			Play.SetActive(true);
			Lock.SetActive(false);
		}
		else if (CarSelected == 2)
		{
			cam.transform.position = Vector3.Lerp(cam.transform.position, car2.transform.position, Time.deltaTime * 2f);
			cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, car2.transform.rotation, Time.deltaTime * 2f);
			// Cars 2 to 10 need saved levels 3, 6, 9, 10, 12, 14, 16, 18 and 19 in turn; while
			// locked, the text names the level to finish.
			if (PlayerPrefs.GetInt("levels") >= 3)
			{
				Play.SetActive(true);
				Lock.SetActive(false);
			}
			else
			{
				LevelNeededTounlock.text = "Complete Level 3";
				Play.SetActive(false);
				Lock.SetActive(true);
			}
		}
		else if (CarSelected == 3)
		{
			cam.transform.position = Vector3.Lerp(cam.transform.position, car3.transform.position, Time.deltaTime * 2f);
			cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, car3.transform.rotation, Time.deltaTime * 2f);
			if (PlayerPrefs.GetInt("levels") >= 6)
			{
				Play.SetActive(true);
				Lock.SetActive(false);
			}
			else
			{
				LevelNeededTounlock.text = "Complete Level 6";
				Play.SetActive(false);
				Lock.SetActive(true);
			}
		}
		else if (CarSelected == 4)
		{
			cam.transform.position = Vector3.Lerp(cam.transform.position, car4.transform.position, Time.deltaTime * 2f);
			cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, car4.transform.rotation, Time.deltaTime * 2f);
			if (PlayerPrefs.GetInt("levels") >= 9)
			{
				Play.SetActive(true);
				Lock.SetActive(false);
			}
			else
			{
				LevelNeededTounlock.text = "Complete Level 9";
				Play.SetActive(false);
				Lock.SetActive(true);
			}
		}
		else if (CarSelected == 5)
		{
			cam.transform.position = Vector3.Lerp(cam.transform.position, car5.transform.position, Time.deltaTime * 2f);
			cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, car5.transform.rotation, Time.deltaTime * 2f);
			if (PlayerPrefs.GetInt("levels") >= 10)
			{
				Play.SetActive(true);
				Lock.SetActive(false);
			}
			else
			{
				LevelNeededTounlock.text = "Complete Level 10";
				Play.SetActive(false);
				Lock.SetActive(true);
			}
		}
		else if (CarSelected == 6)
		{
			cam.transform.position = Vector3.Lerp(cam.transform.position, car6.transform.position, Time.deltaTime * 2f);
			cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, car6.transform.rotation, Time.deltaTime * 2f);
			if (PlayerPrefs.GetInt("levels") >= 12)
			{
				Play.SetActive(true);
				Lock.SetActive(false);
			}
			else
			{
				LevelNeededTounlock.text = "Complete Level 12";
				Play.SetActive(false);
				Lock.SetActive(true);
			}
		}
		else if (CarSelected == 7)
		{
			cam.transform.position = Vector3.Lerp(cam.transform.position, car7.transform.position, Time.deltaTime * 2f);
			cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, car7.transform.rotation, Time.deltaTime * 2f);
			if (PlayerPrefs.GetInt("levels") >= 14)
			{
				Play.SetActive(true);
				Lock.SetActive(false);
			}
			else
			{
				LevelNeededTounlock.text = "Complete Level 14";
				Play.SetActive(false);
				Lock.SetActive(true);
			}
		}
		else if (CarSelected == 8)
		{
			cam.transform.position = Vector3.Lerp(cam.transform.position, car8.transform.position, Time.deltaTime * 2f);
			cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, car8.transform.rotation, Time.deltaTime * 2f);
			if (PlayerPrefs.GetInt("levels") >= 16)
			{
				Play.SetActive(true);
				Lock.SetActive(false);
			}
			else
			{
				LevelNeededTounlock.text = "Complete Level 16";
				Play.SetActive(false);
				Lock.SetActive(true);
			}
		}
		else if (CarSelected == 9)
		{
			cam.transform.position = Vector3.Lerp(cam.transform.position, car9.transform.position, Time.deltaTime * 2f);
			cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, car9.transform.rotation, Time.deltaTime * 2f);
			if (PlayerPrefs.GetInt("levels") >= 18)
			{
				Play.SetActive(true);
				Lock.SetActive(false);
			}
			else
			{
				LevelNeededTounlock.text = "Complete Level 18";
				Play.SetActive(false);
				Lock.SetActive(true);
			}
		}
		else if (CarSelected == 10)
		{
			cam.transform.position = Vector3.Lerp(cam.transform.position, car10.transform.position, Time.deltaTime * 2f);
			cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, car10.transform.rotation, Time.deltaTime * 2f);
			if (PlayerPrefs.GetInt("levels") >= 19)
			{
				Play.SetActive(true);
				Lock.SetActive(false);
			}
			else
			{
				LevelNeededTounlock.text = "Complete Level 19";
				Play.SetActive(false);
				Lock.SetActive(true);
			}
		}

		// Escape from the levels panel steps back to the showroom, and from the showroom to the
		// menu.
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			// The exit prompt and the menu swap with each other; opening the prompt also shows a
			// StartApp ad.
			if (ExitPanel.activeSelf) 
			{
				ExitPanel.SetActive(false);
				MenuPanel.SetActive(true);
			}
			else if (MenuPanel.activeSelf) 
			{
				MenuPanel.SetActive(false);
				ExitPanel.SetActive(true);
				AdsManager.Instance.ShowStartApp();
			}
			if (ShowRoom.activeSelf && !LevelsPanel.activeSelf)
			{
				ShowroomPanel.SetActive(false);
				ShowRoom.SetActive(false);
				MenuPanel.SetActive(true);
				mainMenu.enabled = true;
			}
			// Runs after the showroom check on purpose. That check skips while the levels panel is
			// open, so one press goes back a single step. In the other order, this block would
			// reopen the showroom and the check would then jump on to the menu.
			if (LevelsPanel.activeSelf)
			{
				LevelsPanel.SetActive(false);
				ShowRoom.SetActive(true);
				ShowroomPanel.SetActive(true);
			}
		}
	}


	/// <summary>
	/// Each button passes its own name. The checks are separate ifs, so an unknown name does
	/// nothing.
	/// </summary>
	public void MenuUI(string buttonName)
	{
		if (buttonName == "play") 
		{
			ShowRoom.SetActive(true);
			mainMenu.enabled = false;
			// Stops the menu animator, and one second later showroom() swaps the menu panel for
			// the showroom panel.
			Invoke("showroom", 1f);
		}
		if (buttonName == "levels") 
		{
			ShowroomPanel.SetActive(false);
			MenuPanel.SetActive(false);
			LevelsPanel.SetActive(true);
		}
		
		if (buttonName == "back") 
		{
			// After a finished level (isnext), back returns to the showroom and clears the flag.
			// Otherwise it repeats the Escape handling in Update, but without the ad.
			if (GameDesign.isnext)
			{
				ShowroomPanel.SetActive(true);
				ShowRoom.SetActive(true);
				mainMenu.enabled = false;
				LevelsPanel.SetActive(false);
				Invoke("showroom", 1f);
				GameDesign.isnext = false;
			}
			else
			{
				if (ExitPanel.activeSelf) 
				{
					MenuPanel.SetActive(true);
					ExitPanel.SetActive(false);
				}
				else if (MenuPanel.activeSelf)
				{
					MenuPanel.SetActive(false);
					ExitPanel.SetActive(true);
				}
				if (ShowRoom.activeSelf && !LevelsPanel.activeSelf)
				{
					ShowroomPanel.SetActive(false);
					ShowRoom.SetActive(false);
					MenuPanel.SetActive(true);
					mainMenu.enabled = true;
				}
				if (LevelsPanel.activeSelf)
				{
					LevelsPanel.SetActive(false);
					ShowRoom.SetActive(true);
					ShowroomPanel.SetActive(true);
				}
			}
		}

		if (buttonName == "yes") 
		{
			Application.Quit();
		}
		
		if (buttonName == "no") 
		{
			ExitPanel.SetActive(false);
			MenuPanel.SetActive(true);
		}

		if (buttonName == "cross") 
		{
			ExitPanel.SetActive(false);
			MenuPanel.SetActive(true);
		}

		if(buttonName == "exit")
		{
			ExitPanel.SetActive(true);
			AdsManager.Instance.ShowStartApp();
		}

		// Wraps from 10 to 1; "prev" wraps from 1 to 10.
		if(buttonName == "next")
		{
			CarSelected++;
			if(CarSelected > 10){
				CarSelected = 1;
			}
		}

		if(buttonName == "prev")
		{
			CarSelected--;
			if(CarSelected < 1){
				CarSelected = 10;
			}
		}

		if(buttonName == "music")
		{
			// Flips the state and saves it with the same 0-on, 1-off encoding that Start reads.
			// AudioListener.pause mutes all game audio.
			IsmusicOn = !IsmusicOn;
			if (IsmusicOn)
			{
				MusicOff.SetActive(false);
				MusicOn.SetActive(true);
				PlayerPrefs.SetInt("music",0);
				AudioListener.pause = false;
			}
			else
			{
				MusicOff.SetActive(true);
				MusicOn.SetActive(false);
				PlayerPrefs.SetInt("music", 1);
				AudioListener.pause = true;
			}
		}
	}


	/// <summary>
	/// Called by name through Invoke, so renaming it breaks "play" and "back".
	/// </summary>
	void showroom()
	{
		ShowroomPanel.SetActive(true);
		MenuPanel.SetActive(false);
	}

	/// <summary>
	/// Called by a level button with its number. Only the first call per menu visit shows an
	/// interstitial, and Loading covers the screen while "GamePlay" loads.
	/// </summary>
	public void LevelToSelect(int levelNum) 
	{
		if (adBool) 
		{
			AdsManager.Instance.ShowInterstitial();
			adBool = false;
		}
		Level = levelNum;
		Loading.SetActive(true);
		SceneManager.LoadSceneAsync("GamePlay");
	}
}
