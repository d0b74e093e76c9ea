/*
 * Drives the game through the host's text commands (clicks, keys, waits, level picks, crashes,
 * finishes, touches) and checks object visibility, saved PlayerPrefs, the loaded scene and the
 * lines that the ad classes print. Every test enters through Start, which sends console output to
 * this instance's buffer, resets the static state that tests share and rebuilds the menu through
 * Host.Start. Because that state is static, parallel test runs are switched off above. Ads()
 * counts interstitials and videos from the captured text, so tests that care only about later ads
 * clear the buffer first.
 */
using System;
using System.IO;
using System.Linq;
using Heyzap;
using StartApp;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs, run through the example host's scenes, frames and commands.
/// </summary>
public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test captures into an empty buffer.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	/// <summary>
	/// Opens the menu with this saved progress, music on and no Unity Ads or Heyzap ad ready.
	/// </summary>
	void Start(int levels = 0, bool unityAds = false, bool heyzap = false)
	{
		// Redirected before Host.Start so that lines printed while the menu starts, such as the
		// banner, are captured.
		Console.SetOut(output);
		PlayerPrefs.SetInt("levels", levels);
		PlayerPrefs.SetInt("music", 0);
		// Static and set by GameDesign.Next, so a value left by an earlier test is cleared before
		// the menu is built.
		GameDesign.isnext = false;
		// These flags are all that IsReady and IsAvailable return; false means that network has no
		// ad to show.
		Advertisement.ready = unityAds;
		HZInterstitialAd.available = heyzap;
		Host.Start();
	}

	static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Host.Run(command);
		}
	}

	/// <summary>
	/// Reads the object's own active flag only, not its parents'.
	/// </summary>
	static bool Shown(string name) => Host.objects[name].activeSelf;

	static GameObject Find(string name) => Host.objects[name];

	/// <summary>
	/// Each ad class prints one line ending in " shown" for each ad; the banner line reads "banner
	/// at" and is not counted.
	/// </summary>
	string[] Ads() => output.ToString().Split('\n').Where(line => line.Contains(" shown")).ToArray();

	[Fact]
	public void MenuNavigation()
	{
		Start();
		Run("click play");
		Assert.True(Shown("ShowRoom"));
		Assert.False(Shown("ShowroomPanel"));
		Run("wait 1");
		Assert.True(Shown("ShowroomPanel"));
		Assert.False(Shown("MenuPanel"));
		Run("key escape");
		Assert.True(Shown("MenuPanel"));
		Assert.False(Shown("ShowRoom"));
		Run("click play", "wait 1", "click levels");
		Assert.True(Shown("LevelsPanel"));
		Run("click back");
		Assert.False(Shown("LevelsPanel"));
		Assert.True(Shown("ShowRoom"));
		Assert.True(Shown("ShowroomPanel"));
		Assert.False(Shown("MenuPanel"));
		Run("click levels", "key escape");
		Assert.True(Shown("ShowroomPanel"));
		Assert.False(Shown("MenuPanel"));
	}

	[Fact]
	public void ExitDialog()
	{
		Start();
		Run("click exit");
		Assert.True(Shown("ExitPanel"));
		Run("click no", "key escape");
		Assert.True(Shown("ExitPanel"));
		Assert.False(Shown("MenuPanel"));
		// StartAppWrapper.showAd prints only when an ad is loaded, so this counts interstitials
		// that actually appeared.
		Assert.Equal(2, Ads().Count(ad => ad.StartsWith("StartApp")));
		Run("click cross");
		Assert.False(Shown("ExitPanel"));
		Run("click yes");
		Assert.Contains("Application.Quit", output.ToString());
	}

	[Fact]
	public void BackClosesExitDialog()
	{
		Start();
		Run("click exit", "click back");
		Assert.False(Shown("ExitPanel"));
		Assert.True(Shown("MenuPanel"));
	}

	[Fact]
	public void ShowroomCyclesCarsAndFollowsProgress()
	{
		Start(2);
		Run("click play", "click prev");
		Assert.Equal(10, MenuUserInterface.CarSelected);
		Run("click next", "click next");
		Assert.Equal(2, MenuUserInterface.CarSelected);
		Assert.True(Shown("Lock"));
		Assert.Equal("Complete Level 3", Find("LevelNeededTounlock").GetComponent<Text>().text);
		// The gap to car2 is taken before the wait; after one second its x part must fall below a
		// quarter of its starting value.
		Vector3 gap = Find("car2").transform.position - Find("cam").transform.position;
		Run("wait 1");
		Vector3 left = Find("car2").transform.position - Find("cam").transform.position;
		Assert.True(left.x < gap.x / 4);
	}

	[Fact]
	public void CarsUnlockAtTheirLevel()
	{
		// needed[i] is the level that unlocks car i + 2: car 2 with progress 2 shows "Complete
		// Level 3" and opens once progress is 3.
		int[] needed = { 3, 6, 9, 10, 12, 14, 16, 18, 19 };
		for (int car = 2; car <= 10; car++)
		{
			Start(needed[car - 2] - 1);
			MenuUserInterface.CarSelected = car;
			// A zero wait still runs Start and Update in Engine.Step without advancing time, so
			// the menu reads the new selection.
			Run("wait 0");
			Assert.True(Shown("Lock"));
			Assert.Equal("Complete Level " + needed[car - 2], Find("LevelNeededTounlock").GetComponent<Text>().text);
			// Progress is changed in place without a restart; the next frame must pick it up.
			PlayerPrefs.SetInt("levels", needed[car - 2]);
			Run("wait 0");
			Assert.True(Shown("Play"));
			Assert.False(Shown("Lock"));
		}
	}

	[Fact]
	public void LevelSelection()
	{
		Start(2);
		Assert.True(Find("level button 2").GetComponent<Button>().interactable);
		Assert.False(Find("level button 3").GetComponent<Button>().interactable);
		Run("level 4");
		Assert.Equal("MainMenu", SceneManager.loadedScene);
		Find("Menu").GetComponent<MenuUserInterface>().LevelToSelect(1);
		Assert.True(Shown("Loading"));
		Run("level 3");
		Assert.Equal("GamePlay", SceneManager.loadedScene);
		Assert.Equal(3, MenuUserInterface.Level);
		Assert.Single(Ads());
		Start(20);
		Assert.True(Find("level button 19").GetComponent<Button>().interactable);
		Assert.False(Shown("MusicOff"));
	}

	[Fact]
	public void MusicToggle()
	{
		Start();
		Run("click music");
		Assert.True(Shown("MusicOff"));
		Assert.False(Shown("MusicOn"));
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.True(AudioListener.pause);
		// Music is saved as 1 by the click; clearing the pause and restarting must restore both
		// from that saved value.
		AudioListener.pause = false;
		Host.Start();
		Assert.True(Shown("MusicOff"));
		Assert.True(AudioListener.pause);
	}

	[Fact]
	public void MenuBanner()
	{
		Start();
		Assert.Contains("StartApp: banner at TOP", output.ToString());
	}

	[Fact]
	public void LevelCompleteSavesProgress()
	{
		Start(2);
		Run("level 3", "finish");
		Assert.False(Shown("GameCompletePanel"));
		Run("wait 1");
		Assert.True(Shown("GameCompletePanel"));
		Assert.False(Shown("HUD"));
		Assert.False(Find("car").GetComponent<RCCCarControllerV2>().enabled);
		Assert.Equal(3, PlayerPrefs.GetInt("levels"));
		// Two interstitials by the time the panel shows; the banner line is not counted.
		Assert.Equal(2, Ads().Length);
		// Replaying level 3 with progress 5 must leave progress at 5, not lower it.
		Start(5);
		Run("level 3", "finish", "wait 1");
		Assert.Equal(5, PlayerPrefs.GetInt("levels"));
	}

	[Fact]
	public void LevelFail()
	{
		Start();
		// At 0.25 seconds the barrier is mid-flash, heavier and unanimated; at one second it is
		// back to Stone and the fail panel shows.
		Run("level 1", "crash barrier", "wait 0.25");
		Assert.Equal("Flash", Find("barrier").GetComponent<Renderer>().material.name);
		Assert.Equal(10, Find("barrier").GetComponent<Rigidbody>().mass);
		Assert.False(Find("barrier").GetComponent<Animator>().enabled);
		Assert.False(Shown("GameFailPanel"));
		Run("wait 0.75");
		Assert.Equal("Stone", Find("barrier").GetComponent<Renderer>().material.name);
		Assert.True(Shown("GameFailPanel"));
		Assert.False(Shown("HUD"));
		Assert.StartsWith("StartApp", Ads().Last());
	}

	[Fact]
	public void ObstacleWithoutAnimatorOffTheCarLayer()
	{
		Start();
		Run("level 1");
		// With the car off its layer a crash still fails the level but adds no Rigidbody to the
		// cone.
		Find("car").layer = 0;
		Run("crash cone", "wait 1");
		Assert.False(Find("cone").TryGetComponent(out Rigidbody _));
		Assert.True(Shown("GameFailPanel"));
		GameObject stand = new GameObject("stand");
		// GetComponentInParent walks up the parents, so the Animator on the new parent is the one
		// a crash disables.
		Find("cone").transform.parent = stand.transform;
		Animator animator = stand.AddComponent<Animator>();
		Run("crash cone");
		Assert.False(animator.enabled);
	}

	[Fact]
	public void OnlyTheFirstOutcomeCountsWithOneAd()
	{
		Start();
		Run("level 1");
		output.GetStringBuilder().Clear();
		// The crash comes first, so it decides the outcome and the later crash and finish add
		// nothing, with a single ad.
		Run("crash barrier", "crash cone", "finish", "wait 1");
		Assert.True(Shown("GameFailPanel"));
		Assert.False(Shown("GameCompletePanel"));
		Assert.Single(Ads());
		Start();
		Run("level 1", "finish", "crash cone", "wait 1");
		Assert.True(Shown("GameCompletePanel"));
		Assert.False(Shown("GameFailPanel"));
		Assert.False(Find("cone").TryGetComponent(out Rigidbody _));
	}

	/// <summary>
	/// A finish tries Unity Ads before Heyzap; a crash tries Heyzap before Unity Ads; each row
	/// shows the winner.
	/// </summary>
	[Theory]
	[InlineData("finish", true, true, "Unity Ads")]
	[InlineData("finish", false, true, "Heyzap")]
	[InlineData("crash cone", true, true, "Heyzap")]
	[InlineData("crash cone", true, false, "Unity Ads")]
	public void AdOrder(string outcome, bool unityAds, bool heyzap, string network)
	{
		Start(0, unityAds, heyzap);
		Run("level 1");
		output.GetStringBuilder().Clear();
		Run(outcome, "wait 1");
		Assert.StartsWith(network, Assert.Single(Ads()));
	}

	[Fact]
	public void NextReturnsToLevelsPanel()
	{
		Start();
		Run("level 1", "finish", "wait 1", "click next", "wait 0");
		Assert.Equal("MainMenu", SceneManager.loadedScene);
		Assert.True(Shown("LevelsPanel"));
		Run("click back");
		Assert.False(Shown("LevelsPanel"));
		Assert.False(GameDesign.isnext);
		Assert.True(Shown("ShowRoom"));
		Run("wait 1", "click back");
		Assert.True(Shown("MenuPanel"));
	}

	[Fact]
	public void BackKeyGoesToStartAppFirst()
	{
		Start();
		Action build = SceneManager.builders["GamePlay"];
		// The scene's AdsManager has used up the ad it loaded, so only the plugin's own load is left.
		SceneManager.builders["GamePlay"] = () =>
		{
			build();
			StartAppWrapper.showAd();
		};
		Run("level 1");
		output.GetStringBuilder().Clear();
		// onBackPressed returns showAd, which shows the one loaded ad and does not reload, so the
		// first Escape shows it and the second finds none and quits.
		Run("key escape");
		Assert.StartsWith("StartApp", Assert.Single(Ads()));
		Assert.DoesNotContain("Application.Quit", output.ToString());
		Run("key escape");
		Assert.Contains("Application.Quit", output.ToString());
	}

	[Fact]
	public void TouchCamera()
	{
		Start();
		Run("level 1", "touch 400,300", "touch 300,300");
		Camera camera = Find("camera").GetComponent<Camera>();
		Assert.Equal(1.667f, camera.transform.position.x, 0.01f);
		Run("touch 350,300 450,300", "touch 300,300 500,300");
		Assert.Equal(2.5f, camera.orthographicSize, 0.01f);
		Run("touch 400,200 400,400");
		// Two touches stacked vertically turn the camera a quarter turn about z, whose quaternion
		// z part is -sin 45°, about -0.707.
		Assert.Equal(-0.707f, camera.transform.localRotation.z, 0.01f);
		Vector3 before = camera.transform.position;
		Run("touch 100,100");
		Assert.Equal(before, camera.transform.position);
	}
}
