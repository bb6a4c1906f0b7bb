// The start: does the engine's part (the scene's root objects, the frame loop) and reads the player's typed commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the scene's root objects that the code finds by name (the cameras, the d10 and d11
/// canvases, the EventSystem, the UIBuilderMgr object with its builders), lets UIBuilderInit start
/// as the engine would, and runs the frame loop at real time while no command is pending.
/// Commands, one a line: tap NAME, type NAME TEXT, touch, show, wait SECONDS, back, key NAME, quit.
/// </summary>
public static class Host
{
	const int FrameMilliseconds = 33;

	public static void Main(string[] args)
	{
		if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_NO_NETWORK")))
			Application.internetReachability = NetworkReachability.NotReachable;
		SceneManager.sceneLoaded += (scene, mode) => BuildScene();
		BuildScene();

		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				commands.Add(line);
			commands.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		while (!Application.QuitRequested)
		{
			string line;
			if (commands.TryTake(out line, FrameMilliseconds))
			{
				if (!Command(line))
					break;
			}
			else if (commands.IsCompleted)
				break;
			else
				EngineLoop.Step();
		}
	}

	#region Scene
	/// <summary>
	/// The scene's root objects, each made unless one of its name is there already (a manager kept
	/// across a scene load).
	/// </summary>
	public static void BuildScene()
	{
		GameObject mainCamera = Root("Main Camera", typeof(Camera));
		mainCamera.tag = "MainCamera";
		Root("d3_SubUICamera", typeof(Camera));
		Root("CharacterCamera", typeof(Camera));
		Root("EventSystem", typeof(EventSystem));
		Root("d10_SubUIPopupCanvas", typeof(Canvas), typeof(CanvasScaler)).GetComponent<Canvas>().sortingOrder = 10;
		Root("d11_SubUIPopupCanvas", typeof(Canvas), typeof(CanvasScaler)).GetComponent<Canvas>().sortingOrder = 11;

		if (GameObject.Find("UIBuilderMgr") != null)
			return;
		// Made inactive and then shown, as a scene is loaded: the two builders that wait for
		// UIBuilderMgr.SetActive are disabled before any of them wakes, and UIBuilderInit runs
		// firstInit in its Start.
		GameObject builders = new GameObject("UIBuilderMgr");
		builders.SetActive(false);
		builders.AddComponent<UIBuilderMgr>();
		builders.AddComponent<UIBuilderInit>();
		builders.AddComponent<UIBuilderOutGame>().enabled = false;
		builders.AddComponent<UIBuilderInGame>().enabled = false;
		builders.SetActive(true);
	}

	static GameObject Root(string name, params Type[] components)
	{
		GameObject go = GameObject.Find(name);
		return (go != null) ? go : new GameObject(name, components);
	}
	#endregion

	#region Commands
	/// <summary>
	/// Runs one command; false for quit.
	/// </summary>
	public static bool Command(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = (words.Length > 1) ? words[1].Trim() : string.Empty;
		switch ((words.Length > 0) ? words[0] : string.Empty)
		{
			case "":
				break;
			case "tap":
				if (!Tap(arg))
					Console.WriteLine("no active button " + arg);
				EngineLoop.Step();
				break;
			case "show":
				Console.Write(ShowScreen());
				break;
			case "wait":
				DateTime end = DateTime.Now.AddSeconds(double.Parse(arg, CultureInfo.InvariantCulture));
				while (DateTime.Now < end && !Application.QuitRequested)
				{
					EngineLoop.Step();
					Thread.Sleep(FrameMilliseconds);
				}
				break;
			case "type":
				string[] field = arg.Split(new[] { ' ' }, 2);
				if (!Type(field[0], (field.Length > 1) ? field[1] : string.Empty))
					Console.WriteLine("no active input field " + field[0]);
				EngineLoop.Step();
				break;
			case "touch":
				// A touch on the screen, on no button: the touch's first frame, then its end.
				Input.SetTouches(new Touch { phase = TouchPhase.Began });
				Input.SetMouseButton(0, true, Vector3.zero);
				EngineLoop.Step();
				Input.SetTouches();
				Input.SetMouseButton(0, false, Vector3.zero);
				EngineLoop.Step();
				break;
			case "back":
				Input.TapKey(KeyCode.Escape);
				EngineLoop.Step();
				break;
			case "key":
				Input.TapKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
				EngineLoop.Step();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("commands: tap NAME, type NAME TEXT, touch, show, wait SECONDS, back, key NAME, quit");
				break;
		}
		return true;
	}

	/// <summary>
	/// Taps the active button of that name, the one on the top popup first; false if there is none.
	/// A name "PARENT/NAME" picks among buttons of the same name the one under an object PARENT.
	/// </summary>
	public static bool Tap(string name)
	{
		string top = MonoSingleton<StageMgr>.instance.CurPopupName;
		string parent = name.Contains("/") ? name.Substring(0, name.LastIndexOf('/')) : null;
		name = name.Substring(name.LastIndexOf('/') + 1);
		Button found = null;
		foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
		{
			if (button.name != name || !button.IsInteractable())
				continue;
			Transform t = button.transform.parent;
			while (parent != null && t != null && t.name != parent)
				t = t.parent;
			if (parent != null && t == null)
				continue;
			Stage stage = button.GetComponentInParent<Stage>();
			if (found == null || (stage != null && stage.stageName == top))
				found = button;
		}
		if (found == null)
			return false;
		// As the engine's event system does, a fault in the click's handler is logged (and kept
		// with the frame loop's) and the game goes on.
		try
		{
			found.onClick.Invoke();
		}
		catch (Exception e)
		{
			EngineLoop.Exceptions.Add(e);
			Debug.LogException(e);
		}
		return true;
	}

	/// <summary>
	/// Types the text into the active input field of that name; false if there is none.
	/// </summary>
	public static bool Type(string name, string text)
	{
		foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>())
		{
			if (field.name == name)
			{
				field.text = text;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The open stage and popups, each with its active texts by object name, its active buttons
	/// and its other active objects.
	/// </summary>
	public static string ShowScreen()
	{
		StageMgr stageMgr = MonoSingleton<StageMgr>.instance;
		System.Text.StringBuilder screen = new System.Text.StringBuilder();
		foreach (Stage stage in UnityEngine.Object.FindObjectsOfType<Stage>())
		{
			string role = (stage.stageName == stageMgr.CurStageName) ? "stage" : (stage.stageName == stageMgr.CurPopupName) ? "popup, top" : "popup";
			screen.AppendLine("[" + role + "] " + stage.stageName);
			List<string> buttons = new List<string>();
			List<string> objects = new List<string>();
			foreach (Transform t in stage.GetComponentsInChildren<Transform>())
			{
				Text text = t.GetComponent<Text>();
				if (text != null)
					screen.AppendLine("  " + t.name + ": " + text.text);
				else if (t.GetComponent<Button>() != null)
					buttons.Add(t.name);
				else if (t != stage.transform)
					objects.Add(t.name);
			}
			screen.AppendLine("  buttons: " + string.Join(", ", buttons));
			screen.AppendLine("  objects: " + string.Join(", ", objects));
		}
		return screen.ToString();
	}
	#endregion
}
