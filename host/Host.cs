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
/// Commands, one a line: tap NAME [ROW], press NAME [ROW], drag NAME DX DY, type NAME TEXT, touch,
/// show, wait SECONDS, back, key NAME, quit.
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
				if (!Tap(Name(arg), Row(arg)))
					Console.WriteLine("no active button " + arg);
				EngineLoop.Step();
				break;
			case "press":
				if (!Press(Name(arg), Row(arg)))
					Console.WriteLine("no active object to press " + arg);
				EngineLoop.Step();
				break;
			case "drag":
				string[] drag = arg.Split(' ');
				if (drag.Length != 3 || !Drag(drag[0], float.Parse(drag[1], CultureInfo.InvariantCulture), float.Parse(drag[2], CultureInfo.InvariantCulture)))
					Console.WriteLine("no active object to drag " + arg);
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
				Finger(true, Vector3.zero);
				EngineLoop.Step();
				Finger(false, Vector3.zero);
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
				Console.WriteLine("commands: tap NAME [ROW], press NAME [ROW], drag NAME DX DY, type NAME TEXT, touch, show, wait SECONDS, back, key NAME, quit");
				break;
		}
		return true;
	}

	/// <summary>
	/// A command's NAME, without the ROW that may follow it.
	/// </summary>
	static string Name(string arg)
	{
		return (Row(arg) > 0) ? arg.Substring(0, arg.LastIndexOf(' ')).Trim() : arg;
	}

	/// <summary>
	/// A command's ROW, the number after its NAME; 0 if there is none.
	/// </summary>
	static int Row(string arg)
	{
		int row;
		int space = arg.LastIndexOf(' ');
		return (space > 0 && int.TryParse(arg.Substring(space + 1), out row)) ? row : 0;
	}

	/// <summary>
	/// The active object of that name that the test accepts, in the order the objects were made (a
	/// list's rows from the top, as show lists them): those on the top popup if there are any, else
	/// all. A name "PARENT/NAME" takes only those under an object PARENT. The row-th (from 1) of
	/// them; with no row the top popup's last, else the first.
	/// </summary>
	static GameObject Find(string name, int row, Predicate<GameObject> accepts)
	{
		string top = MonoSingleton<StageMgr>.instance.CurPopupName;
		string parent = name.Contains("/") ? name.Substring(0, name.LastIndexOf('/')) : null;
		name = name.Substring(name.LastIndexOf('/') + 1);
		List<GameObject> all = new List<GameObject>();
		List<GameObject> onTop = new List<GameObject>();
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
		{
			if (go.name != name || !accepts(go))
				continue;
			Transform t = go.transform.parent;
			while (parent != null && t != null && t.name != parent)
				t = t.parent;
			if (parent != null && t == null)
				continue;
			Stage stage = go.GetComponentInParent<Stage>();
			((stage != null && stage.stageName == top) ? onTop : all).Add(go);
		}
		List<GameObject> found = (onTop.Count > 0) ? onTop : all;
		if (row > 0)
			return (row <= found.Count) ? found[row - 1] : null;
		return (found.Count == 0) ? null : (onTop.Count > 0) ? found[found.Count - 1] : found[0];
	}

	/// <summary>
	/// A finger on the screen at that point (the touch's phase) or lifted, and the mouse button
	/// with it, as the engine's input shows a touch.
	/// </summary>
	static void Finger(bool down, Vector3 at, TouchPhase phase = TouchPhase.Began)
	{
		if (down)
			Input.SetTouches(new Touch { position = at, phase = phase });
		else
			Input.SetTouches();
		Input.SetMouseButton(0, down, at);
	}

	/// <summary>
	/// As the engine's event system does, a fault in an input handler is logged (and kept with
	/// the frame loop's) and the game goes on.
	/// </summary>
	static void Deliver(Action handler)
	{
		try
		{
			handler();
		}
		catch (Exception e)
		{
			EngineLoop.Exceptions.Add(e);
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Taps the active button of that name (see Find); false if there is none. A tap is also the
	/// touch of the screen that it is: the finger comes down for a frame, and the button is
	/// clicked as it lifts.
	/// </summary>
	public static bool Tap(string name, int row = 0)
	{
		GameObject found = Find(name, row, go => go.GetComponent<Button>() != null && go.GetComponent<Button>().IsInteractable());
		if (found == null)
			return false;
		Finger(true, Vector3.zero);
		EngineLoop.Step();
		Finger(false, Vector3.zero);
		Deliver(() => found.GetComponent<Button>().onClick.Invoke());
		return true;
	}

	/// <summary>
	/// Presses the active object of that name (see Find) for a frame: the pointer-down goes to
	/// the first handler of it or its parents, as the engine sends it; false if none has one.
	/// </summary>
	public static bool Press(string name, int row = 0)
	{
		GameObject found = Find(name, row, go => go.GetComponentInParent<IPointerDownHandler>() != null);
		if (found == null)
			return false;
		Finger(true, Vector3.zero);
		Deliver(() => found.GetComponentInParent<IPointerDownHandler>().OnPointerDown(new PointerEventData()));
		EngineLoop.Step();
		Finger(false, Vector3.zero);
		return true;
	}

	/// <summary>
	/// Drags a finger from the screen's centre by (dx, dy) pixels over the active object of that
	/// name (see Find), a step a frame: past the event system's drag threshold the first drag
	/// handler of it or its parents gets the drag's begin, each move and its end; false if none
	/// has one.
	/// </summary>
	public static bool Drag(string name, float dx, float dy)
	{
		GameObject found = Find(name, 0, go => go.GetComponentInParent<IDragHandler>() != null);
		if (found == null)
			return false;
		const int Steps = 10;
		IDragHandler handler = found.GetComponentInParent<IDragHandler>();
		PointerEventData data = new PointerEventData();
		Vector3 from = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Vector3 at = from;
		bool dragging = false;
		for (int i = 0; i <= Steps; i++)
		{
			at = from + new Vector3(dx, dy, 0f) * i / Steps;
			Finger(true, at, (i == 0) ? TouchPhase.Began : TouchPhase.Moved);
			if (!dragging && Vector3.Distance(at, from) >= UnityEngine.Object.FindObjectOfType<EventSystem>().pixelDragThreshold)
			{
				dragging = true;
				if (handler is IBeginDragHandler)
					Deliver(() => ((IBeginDragHandler)handler).OnBeginDrag(data));
			}
			if (dragging)
				Deliver(() => handler.OnDrag(data));
			EngineLoop.Step();
		}
		if (dragging && handler is IEndDragHandler)
			Deliver(() => ((IEndDragHandler)handler).OnEndDrag(data));
		Finger(false, at);
		EngineLoop.Step();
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
	/// The open stage and popups, then the sub UIs shown on the canvases (their active objects
	/// that hold no stage), each with its active texts by object name, its active buttons and its
	/// other active objects.
	/// </summary>
	public static string ShowScreen()
	{
		StageMgr stageMgr = MonoSingleton<StageMgr>.instance;
		System.Text.StringBuilder screen = new System.Text.StringBuilder();
		foreach (Stage stage in UnityEngine.Object.FindObjectsOfType<Stage>())
		{
			string role = (stage.stageName == stageMgr.CurStageName) ? "stage" : (stage.stageName == stageMgr.CurPopupName) ? "popup, top" : "popup";
			Show(screen, "[" + role + "] " + stage.stageName, stage.transform);
		}
		foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
			foreach (Transform subUI in canvas.transform)
				if (subUI.gameObject.activeSelf && subUI.GetComponentInChildren<Stage>() == null)
					Show(screen, "[sub UI] " + subUI.name, subUI);
		return screen.ToString();
	}

	static void Show(System.Text.StringBuilder screen, string title, Transform root)
	{
		screen.AppendLine(title);
		List<string> buttons = new List<string>();
		List<string> objects = new List<string>();
		foreach (Transform t in root.GetComponentsInChildren<Transform>())
		{
			Text text = t.GetComponent<Text>();
			if (text != null)
				screen.AppendLine("  " + t.name + ": " + text.text);
			else if (t.GetComponent<Button>() != null)
				buttons.Add(t.name);
			else if (t != root)
				objects.Add(t.name);
		}
		screen.AppendLine("  buttons: " + string.Join(", ", buttons));
		screen.AppendLine("  objects: " + string.Join(", ", objects));
	}
	#endregion
}
