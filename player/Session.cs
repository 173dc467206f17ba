using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// One run of the game as the Unity player would run it: the six scenes registered under the names
/// LevelLoader loads, MainMenu booted first, and the user's commands turned into input and frames.
/// </summary>
public class Session
{
	/// <summary>
	/// Set by the quit command or the game quitting; Program stops reading input.
	/// </summary>
	public bool quit { get; private set; }

	/// <summary>
	/// Game exceptions already shown; those of the boot show with the first command.
	/// </summary>
	int exceptionsShown = 0;

	public Session()
	{
		string serverUrl = Environment.GetEnvironmentVariable("COMPETITION_SERVER_URL");
		if (!string.IsNullOrEmpty(serverUrl))
			ServerCommunication.serverUrl = serverUrl;

		EngineHost.Reset();
		EngineHost.RegisterScene("MainMenu", MainMenuScene.Build);
		EngineHost.RegisterScene("EraSelect", EraSelectScene.Build);
		EngineHost.RegisterScene("ChapterIntro", ChapterIntroScene.Build);
		EngineHost.RegisterScene("City", CityScene.Build);
		EngineHost.RegisterScene("RecipeSelection", RecipeSelectionScene.Build);
		EngineHost.RegisterScene("Crafting", CraftingScene.Build);
		EngineHost.Boot("MainMenu");
		// The first frame, as the player shows it at once: Start runs and the menu is up.
		EngineHost.Step();
	}

	/// <summary>
	/// Runs one command line and returns what it printed (the game's own output included).
	/// </summary>
	public string Execute(string line)
	{
		StringWriter output = new StringWriter();
		TextWriter previous = Console.Out;
		Console.SetOut(output);
		try
		{
			Run(line.Trim(), output);
			if (EngineHost.quit)
				quit = true;
		}
		catch (Exception e)
		{
			output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
			Console.Error.WriteLine(e);
		}
		finally
		{
			Console.SetOut(previous);
		}
		// Exceptions the game threw inside its messages (the engine logs them and goes on, as Unity does).
		for (; exceptionsShown < EngineHost.exceptions.Count; exceptionsShown++)
		{
			Exception e = EngineHost.exceptions[exceptionsShown];
			output.WriteLine("exception: " + e.GetType().Name + ": " + e.Message + Where(e));
		}
		return output.ToString();
	}

	void Run(string line, TextWriter output)
	{
		if (line.Length == 0)
			return;

		string command = line;
		string rest = string.Empty;
		int space = line.IndexOfAny(new char[] { ' ', '\t' });
		if (space >= 0)
		{
			command = line.Substring(0, space);
			rest = line.Substring(space + 1).Trim();
		}

		switch (command)
		{
		case "click":
			// The mouse button is up after a click, a press held before let go.
			WithObject(rest, output, go => { UICamera.Click(go); EngineHost.SetPointer(ScreenPoint(go), false); });
			break;
		case "press":
		case "release":
			WithObject(rest, output, go => Press(go, command == "press"));
			break;
		case "drag":
			Drag(rest, output);
			break;
		case "type":
			Type(rest, output);
			break;
		case "tap":
			Tap(rest, output);
			break;
		case "wait":
			Wait(rest, output);
			break;
		case "look":
			EngineHost.Step();
			Look(output);
			break;
		case "buttons":
			EngineHost.Step();
			Buttons(output);
			break;
		case "quit":
			quit = true;
			break;
		default:
			output.WriteLine("error: unknown command '" + command + "' (click, press, release, drag, type, tap, wait, look, buttons, quit)");
			break;
		}
	}

	void WithObject(string spec, TextWriter output, Action<GameObject> action)
	{
		string error;
		GameObject go = SceneQuery.Find(Unquote(spec), out error);
		if (go == null)
		{
			output.WriteLine("error: " + error);
			return;
		}
		Covering(go, output);
		action(go);
		EngineHost.Step();
	}

	/// <summary>
	/// The active full-screen blocker that lies over the object and takes its input, said when there is one.
	/// </summary>
	static GameObject Covering(GameObject go, TextWriter output)
	{
		GameObject blocker = UICamera.Blocker(go);
		if (blocker != null)
			output.WriteLine("covered: " + go.name + " lies under " + blocker.name);
		return blocker;
	}

	/// <summary>
	/// Where the object is on the screen, through the camera that shows it.
	/// </summary>
	static Vector2 ScreenPoint(GameObject go)
	{
		Camera camera = go.transform.root.gameObject.name == "UI Root" ? UICamera.mainCamera : Camera.main;
		if (camera == null)
			return Vector2.zero;
		Vector3 screen = camera.WorldToScreenPoint(go.transform.position);
		return new Vector2(screen.x, screen.y);
	}

	/// <summary>
	/// The mouse button goes down over the object and stays down until the release, as the game's
	/// InputController sees it (held a frame first: a pointer released just before leaves it then).
	/// </summary>
	void Press(GameObject go, bool down)
	{
		Vector2 position = ScreenPoint(go);
		if (down)
		{
			EngineHost.SetPointer(position, true);
			EngineHost.Step();
		}
		UICamera.Press(go, down);
		if (!down)
			EngineHost.SetPointer(position, false);
	}

	void Drag(string rest, TextWriter output)
	{
		List<string> tokens = Tokenize(rest);
		GameObject item = null;
		GameObject surface = null;
		string error = "drag needs an object";
		// Names may hold spaces ("UI Root/..."): without quotes, every split point is tried.
		for (int split = 1; split < tokens.Count && item == null; split++)
		{
			string itemSpec = string.Join(" ", tokens.GetRange(0, split));
			string surfaceSpec = string.Join(" ", tokens.GetRange(split, tokens.Count - split));
			string itemError, surfaceError;
			GameObject i = SceneQuery.Find(itemSpec, out itemError);
			GameObject s = SceneQuery.Find(surfaceSpec, out surfaceError);
			if (i != null && s != null)
			{
				item = i;
				surface = s;
			}
			else if (split == 1 || i != null)
			{
				error = i == null ? itemError : surfaceError;
			}
		}
		// With no surface named, the item is dropped over empty space.
		if (tokens.Count == 1)
			item = SceneQuery.Find(tokens[0], out error);
		if (item == null)
		{
			output.WriteLine("error: " + error);
			return;
		}
		if (Covering(item, output) != null)
		{
			UICamera.DragAndDrop(item, surface);
			EngineHost.Step();
			return;
		}
		if (Camera.main != null && surface != null && item.transform.root.gameObject.name != "UI Root" && surface.transform.root.gameObject.name != "UI Root" && SceneQuery.ComponentOn<UIDragDropItem>(item) == null)
		{
			PointerDrag(item, surface);
			return;
		}
		// The drop happens where the pointer is (the game reads the drop point from InputController),
		// so the mouse button is held there through the drag, and goes up after.
		Vector2 position = surface != null ? ScreenPoint(surface) : Vector2.zero;
		EngineHost.SetPointer(position, true);
		// Held two frames: in the first, a pointer released just before leaves InputController.
		EngineHost.Step();
		EngineHost.Step();
		UICamera.DragAndDrop(item, surface);
		EngineHost.Step();
		EngineHost.SetPointer(position, false);
		EngineHost.Step();
	}

	/// <summary>
	/// A drag with no NGUI drag item, from one world object (or empty spot) to another, e.g. to pan
	/// the city: the pointer goes down on the first, moves over a few frames to where the second
	/// was on the screen, and goes up there.
	/// </summary>
	void PointerDrag(GameObject from, GameObject to)
	{
		Vector3 a = Camera.main.WorldToScreenPoint(from.transform.position);
		Vector3 b = Camera.main.WorldToScreenPoint(to.transform.position);
		EngineHost.SetPointer(new Vector2(a.x, a.y), true);
		EngineHost.Step();
		EngineHost.Step();
		const int moves = 5;
		for (int i = 1; i <= moves; i++)
		{
			Vector3 p = Vector3.Lerp(a, b, (float)i / moves);
			EngineHost.SetPointer(new Vector2(p.x, p.y), true);
			EngineHost.Step();
		}
		EngineHost.SetPointer(new Vector2(b.x, b.y), false);
		EngineHost.Step();
	}

	void Type(string rest, TextWriter output)
	{
		List<string> tokens = Tokenize(rest);
		if (tokens.Count == 0)
		{
			output.WriteLine("error: type needs an input and a text");
			return;
		}
		string error;
		GameObject go = SceneQuery.Find(tokens[0], out error);
		if (go == null)
		{
			output.WriteLine("error: " + error);
			return;
		}
		UIInput input = SceneQuery.ComponentOn<UIInput>(go);
		if (input == null)
		{
			output.WriteLine("error: '" + tokens[0] + "' is not an input");
			return;
		}
		input.value = string.Join(" ", tokens.GetRange(1, tokens.Count - 1));
		EngineHost.Step();
	}

	void Tap(string spec, TextWriter output)
	{
		string error;
		GameObject go = SceneQuery.Find(Unquote(spec), out error);
		if (go == null)
		{
			output.WriteLine("error: " + error);
			return;
		}
		if (Camera.main == null)
		{
			output.WriteLine("error: this scene has no main camera");
			return;
		}
		if (Covering(go, output) != null)
		{
			UICamera.Click(go);
			EngineHost.Step();
			return;
		}
		Vector2 position = ScreenPoint(go);
		EngineHost.SetPointer(position, true);
		EngineHost.Step();
		EngineHost.SetPointer(position, false);
		EngineHost.Step();
	}

	void Wait(string rest, TextWriter output)
	{
		float seconds;
		if (!float.TryParse(Unquote(rest), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds) || seconds < 0)
		{
			output.WriteLine("error: wait needs a number of seconds");
			return;
		}
		EngineHost.Run(seconds);
		EngineHost.Step();
	}

	/// <summary>
	/// The scene's name, the text of every active, enabled label that shows any, then the music playing and heard.
	/// </summary>
	void Look(TextWriter output)
	{
		output.WriteLine("scene: " + Application.loadedLevelName);
		foreach (UILabel label in SceneQuery.VisibleLabels())
		{
			output.WriteLine(Flatten(label.text));
		}
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
		{
			if (source.isPlaying && source.volume > 0f)
				output.WriteLine("music: " + source.clip.name);
		}
	}

	/// <summary>
	/// Names of the active objects a click can reach (game OnClick handlers or wired UIButtons).
	/// </summary>
	void Buttons(TextWriter output)
	{
		foreach (string name in SceneQuery.ClickableNames())
		{
			output.WriteLine(name);
		}
	}

	/// <summary>
	/// The game method an exception came from.
	/// </summary>
	static string Where(Exception e)
	{
		System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(e, false);
		foreach (System.Diagnostics.StackFrame frame in trace.GetFrames())
		{
			System.Reflection.MethodBase method = frame.GetMethod();
			if (method != null && method.DeclaringType != null && method.DeclaringType.Assembly == typeof(LevelLoader).Assembly)
				return " (in " + method.DeclaringType.Name + "." + method.Name + ")";
		}
		return string.Empty;
	}

	static string Flatten(string text)
	{
		StringBuilder sb = new StringBuilder();
		foreach (string part in text.Split('\n'))
		{
			string p = part.Trim();
			if (p.Length == 0)
				continue;
			if (sb.Length > 0)
				sb.Append(' ');
			sb.Append(p);
		}
		return sb.ToString();
	}

	static string Unquote(string s)
	{
		s = s.Trim();
		if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
			return s.Substring(1, s.Length - 2);
		return s;
	}

	static List<string> Tokenize(string s)
	{
		List<string> tokens = new List<string>();
		int i = 0;
		while (i < s.Length)
		{
			if (char.IsWhiteSpace(s[i]))
			{
				i++;
				continue;
			}
			if (s[i] == '"')
			{
				int end = s.IndexOf('"', i + 1);
				if (end < 0)
					end = s.Length;
				tokens.Add(s.Substring(i + 1, end - i - 1));
				i = end + 1;
			}
			else
			{
				int start = i;
				while (i < s.Length && !char.IsWhiteSpace(s[i]))
					i++;
				tokens.Add(s.Substring(start, i - start));
			}
		}
		return tokens;
	}
}
