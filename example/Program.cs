// The example host: it does the engine's part for the game's scripts and no more. It builds the two scenes in
// code, steps the frame loop at 60 frames a second, turns typed commands into clicks, keys, touches and
// collisions, and prints a short state after each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// One frame lasts 1/60 s, about 0.0167 s. The wait command converts seconds into frames by
	/// this value, so "wait 2" steps 120 frames.
	/// </summary>
	const float Frame = 1f / 60;
	/// <summary>
	/// The current scene's objects by name.
	/// </summary>
	public static Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
	/// <summary>
	/// These are the names whose active state PrintState lists, set by whichever builder ran last.
	/// PrintState looks each one up in objects, so every listed name must be made by that same
	/// builder.
	/// </summary>
	static string[] shown;

	public static void Main()
	{
		Start();
		string line;
		// The loop stops once a script calls Application.Quit or input ends. An exception from one
		// command is printed, and the next line is still read.
		while (!Application.quit && (line = Console.ReadLine()) != null)
		{
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
	}

	/// <summary>
	/// Registers the scene builders and opens the main menu.
	/// </summary>
	public static void Start()
	{
		// Builders must be registered before any load request, because Engine.Step runs the
		// builder under the requested name at the start of its frame.
		SceneManager.builders["MainMenu"] = BuildMenu;
		SceneManager.builders["GamePlay"] = BuildGamePlay;
		SceneManager.LoadSceneAsync("MainMenu");
		// The load takes place inside this step. The menu is built, each component's Awake runs as
		// it is added, and then Start and Update run in the same frame.
		Engine.Step(Frame);
		PrintState();
	}

	static GameObject Make(string name, bool active = true)
	{
		GameObject made = new GameObject(name);
		made.SetActive(active);
		// A repeated name overwrites the dictionary entry, but the earlier object stays in the
		// engine's list and keeps running.
		objects[name] = made;
		return made;
	}

	/// <summary>
	/// Sets the script's GameObject fields to the scene's objects of the same names, as the scene file does.
	/// </summary>
	static void Wire(MonoBehaviour script)
	{
		// Only public GameObject fields whose names match an object made so far are set, so Wire
		// must follow the making of those objects.
		foreach (FieldInfo field in script.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject) && objects.ContainsKey(f.Name)))
		{
			field.SetValue(script, objects[field.Name]);
		}
	}

	static void BuildMenu()
	{
		objects.Clear();
		shown = new[] { "MenuPanel", "ShowRoom", "ShowroomPanel", "LevelsPanel", "ExitPanel", "Loading", "Play", "Lock", "MusicOn", "MusicOff" };
		foreach (string name in shown)
		{
			// Index above 5 means Play, Lock, MusicOn and MusicOff start active along with
			// MenuPanel, while ShowRoom through Loading start hidden.
			Make(name, name == "MenuPanel" || Array.IndexOf(shown, name) > 5);
		}
		Make("cam").transform.position = new Vector3(0, 5, -10);
		for (int i = 1; i <= 10; i++)
		{
			Transform car = Make("car" + i).transform;
			// car1 to car10 stand at x = 10, 20 … 100, each yawed 36° more than the last. For
			// example, car3 sits at x = 30, turned 108° about y and tilted 10° about x.
			car.position = new Vector3(10 * i, 1, 0);
			car.rotation = Quaternion.Euler(new Vector3(10, 36 * i, 0));
		}
		Make("AdsManager").AddComponent<AdsManager>();
		MenuUserInterface menu = Make("Menu").AddComponent<MenuUserInterface>();
		Wire(menu);
		// These fields are not GameObjects, so Wire does not reach them and they are set here.
		menu.LevelNeededTounlock = Make("LevelNeededTounlock").AddComponent<Text>();
		menu.mainMenu = Make("mainMenu").AddComponent<Animator>();
		menu.LevelsToiteract = Enumerable.Range(0, 20).Select(i => Make("level button " + i).AddComponent<Button>()).ToList();
		// All twenty buttons start locked; Open reads whatever the menu script later sets.
		menu.LevelsToiteract.ForEach(b => b.interactable = false);
	}

	static void BuildGamePlay()
	{
		objects.Clear();
		shown = new[] { "HUD", "GameFailPanel", "GameCompletePanel" };
		Make("HUD");
		Make("GameFailPanel", false);
		Make("GameCompletePanel", false);
		// Wire runs after AddComponent, so GameDesign's Awake still sees its panel fields unset.
		Wire(Make("Scripts").AddComponent<GameDesign>());
		Make("AdsManager").AddComponent<AdsManager>();
		Make("Sun");
		GameObject finish = Make("finish");
		finish.tag = "finish";
		finish.AddComponent<Collider>();
		foreach (string name in new[] { "barrier", "cone" })
		{
			GameObject obstacle = Make(name);
			obstacle.tag = "obstacle";
			obstacle.AddComponent<Renderer>().material = new Material { name = "Stone" };
		}
		objects["barrier"].AddComponent<Animator>();
		GameObject car = Make("car");
		car.layer = 2;
		Obstacles obstacles = car.AddComponent<Obstacles>();
		// Wiring comes after finish, barrier and cone exist, so fields with those names can find
		// them.
		Wire(obstacles);
		obstacles.materialToAssign = new Material { name = "Flash" };
		car.AddComponent<RCCCarControllerV2>();
		Camera camera = Make("camera").AddComponent<Camera>();
		camera.orthographicSize = 5;
		camera.pixelWidth = 800;
		camera.pixelHeight = 600;
		camera.gameObject.AddComponent<TouchCamera>();
		Make("back key").AddComponent<StartAppBackPlugin>();
	}

	/// <summary>
	/// Carries out one typed command, steps at least one frame and prints the state.
	/// </summary>
	public static void Run(string line)
	{
		// Extra spaces are dropped. Only the first two words count, except for touch.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		// With no argument, level makes int.Parse throw, and Main prints that error.
		string argument = words.Length > 1 ? words[1] : null;
		int frames = 1;
		switch (words[0])
		{
			case "click":
				if (SceneManager.loadedScene == "MainMenu")
				{
					objects["Menu"].GetComponent<MenuUserInterface>().MenuUI(argument);
				}
				else if (argument == "next")
				{
					objects["Scripts"].GetComponent<GameDesign>().Next();
				}
				break;
			case "level":
				// Level N's button is button N - 1: button 0 opens on a fresh install, and each completed
				// level opens the next one's button.
				int level = int.Parse(argument);
				if (Open(level))
				{
					objects["Menu"].GetComponent<MenuUserInterface>().LevelToSelect(level);
				}
				else
				{
					Console.WriteLine("level " + level + " is locked");
				}
				break;
			case "key":
				// Parsing ignores case, so "escape" matches. The key reads as pressed in this
				// frame and as released in the following one.
				Input.pressed = Enum.Parse<KeyCode>(argument, true);
				Engine.Step(Frame);
				Input.released = Input.pressed;
				Input.pressed = null;
				break;
			case "wait":
				// For example, "wait 0.5" gives 0.5 / (1/60) = 30 frames. "wait 0" still steps 1
				// frame.
				frames = Math.Max(1, (int)Math.Round(float.Parse(argument) / Frame));
				break;
			case "finish":
				objects["car"].SendMessage("OnTriggerEnter", objects["finish"].GetComponent<Collider>());
				break;
			case "crash":
				// An unknown name throws KeyNotFoundException before any message is sent.
				objects["car"].SendMessage("OnCollisionEnter", new Collision { gameObject = objects[argument] });
				break;
			case "touch":
				// Touches stay set across later commands until the next touch command. A bare
				// "touch" clears them.
				Input.touches = words.Skip(1).Select(Finger).ToArray();
				break;
			default:
				Console.WriteLine("commands: click NAME, level N, key escape, wait S, finish, crash NAME, touch X,Y [X,Y]");
				return;
		}
		for (int i = 0; i < frames; i++)
		{
			Engine.Step(Frame);
		}
		// Clearing here means a key release is seen only during its own command's frames.
		Input.released = null;
		PrintState();
	}

	/// <summary>
	/// Whether level N's button, button N - 1, is interactable.
	/// </summary>
	static bool Open(int level) => objects["level button " + (level - 1)].GetComponent<Button>().interactable;

	static Touch Finger(string pixels)
	{
		float[] xy = pixels.Split(',').Select(float.Parse).ToArray();
		return new Touch { position = new Vector2(xy[0], xy[1]) };
	}

	static void PrintState()
	{
		string state = SceneManager.loadedScene + ": " + string.Join(" ", shown.Where(name => objects[name].activeSelf));
		if (SceneManager.loadedScene == "MainMenu")
		{
			IEnumerable<int> open = Enumerable.Range(1, 20).Where(Open);
			state += $" | car {MenuUserInterface.CarSelected} \"{objects["LevelNeededTounlock"].GetComponent<Text>().text}\" cam {objects["cam"].transform.position} | open levels {string.Join(",", open)}";
		}
		else
		{
			state += " | level " + MenuUserInterface.Level;
			foreach (string name in new[] { "barrier", "cone" })
			{
				// A dash stands for an obstacle with no Rigidbody.
				state += $" | {name} {objects[name].GetComponent<Renderer>().material.name} mass " + (objects[name].TryGetComponent(out Rigidbody body) ? body.mass : "-");
			}
			Camera camera = objects["camera"].GetComponent<Camera>();
			Quaternion turn = camera.transform.localRotation;
			// 2·atan2(z, w) gives the turn about z. A pure 30° z-turn has z = sin 15° and w = cos
			// 15°, which prints 30.0.
			state += $" | car control {objects["car"].GetComponent<RCCCarControllerV2>().enabled} | camera {camera.transform.position} size {camera.orthographicSize:0.00} turned {2 * Math.Atan2(turn.z, turn.w) * 180 / Math.PI:0.0}";
		}
		// Unset PlayerPrefs keys read as 0.
		Console.WriteLine(state + $" | saved levels={PlayerPrefs.GetInt("levels")} music={PlayerPrefs.GetInt("music")} | pause={AudioListener.pause}");
	}
}
