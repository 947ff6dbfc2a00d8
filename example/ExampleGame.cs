// The example's face for the program and the tests: start the scene, pass typed commands on as input, read the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class ExampleGame
{
	public const int FramesPerSecond = 30;
	public const string Help = "commands: swipe right|top|left|bottom, click NAME, tile COL ROW, touch NAME, back, wait SECONDS, show, pause, resume, quit\n";

	// A fresh scene on a save folder (Unity's persistentDataPath); runs its first second.
	public static void Start(string saveFolder, bool quiet)
	{
		Engine.Reset();
		Debug.quiet = quiet;
		Directory.CreateDirectory(saveFolder);
		Application.persistentDataPath = Path.GetFullPath(saveFolder);
		BuildScene();
		guideAlert = false;
		Frames(FramesPerSecond);
	}

	// Leaves the tutorial's saved flag as a finished tutorial does (TutorialManager's "tutorial.file.name").
	public static void SkipTutorial(string saveFolder)
	{
		Directory.CreateDirectory(saveFolder);
		File.WriteAllText(Path.Combine(saveFolder, "tutorial.file.name"), "False");
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.RunFrame();
			guideAlert |= TutorialManager.Instance.uiParent.GetComponentsInChildren(typeof(Transform), false).Any(t => t.transform.localScale.x > 1.01f);
		}
	}

	// A tutorial guide's pointer bouncing larger since the last screen: the alert of an input the guide does not take.
	static bool guideAlert;

	// One typed command, then a second of game time; returns the screen (or a note).
	public static string Command(string line)
	{
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string arg = string.Join(" ", word.Skip(1));
		string note = "";
		int begin = Engine.frame;
		try
		{
			switch (word.Length == 0 ? "" : word[0])
			{
				case "swipe": if (!Swipe(arg)) return Help; break;
				case "click": if (!Click(arg)) note = "no button called " + arg + " can be tapped\n"; break;
				case "tile":
					Tile tile = word.Length == 3 ? TileManager.Instance.GetTile(new Vector2(int.Parse(word[1]), int.Parse(word[2]))) : null;
					if (tile == null) return "tile COL ROW (0..3)\n";
					Tap(ScreenPoint(tile.transform.position));
					break;
				case "touch":
					GameObject target = GameObject.Find(arg);
					if (target == null) note = "no object called " + arg + "\n"; else Tap(ScreenPoint(target.transform.position));
					break;
				case "back": Input.PressKey(KeyCode.Escape); break;
				case "wait": Frames((int)Math.Round(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) * FramesPerSecond)); return Screen();
				case "show": return Screen();
				case "pause": Engine.Broadcast("OnApplicationPause", true); Engine.Broadcast("OnApplicationFocus", false); break;
				case "resume": Engine.Broadcast("OnApplicationPause", false); Engine.Broadcast("OnApplicationFocus", true); break;
				case "quit": Engine.Broadcast("OnApplicationFocus", false); return "";
				default: return Help;
			}
		}
		catch (Exception e)
		{
			note = "error: " + e.Message + "\n";
		}
		Frames(FramesPerSecond - (Engine.frame - begin));
		return note + Screen();
	}

	// A drag of 300 px from the centre, in the screen direction the game reads as that MoveDirection (y grows upwards).
	public static bool Swipe(string direction)
	{
		int i = Array.IndexOf(new[] { "right", "top", "left", "bottom" }, direction);
		if (i < 0) return false;
		UIScrollView pages = Modal()?.GetComponentInChildren(typeof(UIScrollView)) as UIScrollView;
		if (pages != null && i % 2 == 0) { pages.Drag(i == 0 ? 544 : -544); return true; }
		Vector3 centre = new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0);
		Drag(centre, centre + new Vector3(i == 0 || i == 3 ? 212 : -212, i < 2 ? 212 : -212, 0));
		return true;
	}

	public static void Tap(Vector3 screenPoint) => Drag(screenPoint, screenPoint);

	// Press, move, release: three frames of mouse input.
	public static void Drag(Vector3 from, Vector3 to)
	{
		Input.SetMouse(true, from);
		Engine.RunFrame();
		Input.SetMouse(true, (from + to) / 2);
		Engine.RunFrame();
		Input.SetMouse(false, to);
		Engine.RunFrame();
	}

	public static Vector3 ScreenPoint(Vector3 world)
	{
		Vector3 v = Camera.main.WorldToViewportPoint(world);
		return new Vector3(v.x * UnityEngine.Screen.width, v.y * UnityEngine.Screen.height, 0);
	}

	// NGUI's tap on a button: its click delegates run; an open popup's background keeps taps off what lies behind it.
	public static bool Click(string name)
	{
		UIButton button = FindButton(name);
		if (button == null) return false;
		foreach (EventDelegate d in button.onClick.ToArray()) d.Execute();
		return true;
	}

	public static UIButton FindButton(string name)
	{
		GameObject modal = Modal();
		return Object.FindObjectsOfType<UIButton>().LastOrDefault(b => Bare(b.name) == name && b.isEnabled && (modal == null || Under(b.transform, modal)));
	}

	static GameObject Modal()
	{
		GameObject popup = PopupManager.Instance.currentPopup;
		Transform open = PopupManager.Instance.popupUiParent.transform;
		for (int i = open.childCount - 1; i >= 0; i--) if (open.GetChild(i).gameObject.activeSelf) { popup = open.GetChild(i).gameObject; break; } // the front one
		Transform rewards = MissionUIManager.Instance.missionRewardUIParent.transform;
		for (int i = 0; popup == null && i < rewards.childCount; i++)
			if (rewards.GetChild(i).gameObject.activeSelf) popup = rewards.GetChild(i).gameObject;
		return popup;
	}

	static bool Under(Transform t, GameObject ancestor)
	{
		for (; t != null; t = t.parent) if (t.gameObject == ancestor) return true;
		return false;
	}

	static string Bare(string name) => name.Replace("(Clone)", "");

	// The text of the first label of that name a player can see, or null.
	public static string Label(string name) => Visible(out _).FirstOrDefault(w => w.Item1 == name).Item2;

	// What a player reads: labels by object name (not empty, transparent or off the screen's width), and the buttons that take a tap.
	static List<(string, string)> Visible(out List<string> buttons)
	{
		var widgets = new List<(string, string)>();
		var tappable = new List<string>();
		GameObject modal = Modal();
		void Walk(Transform t, float x, float alpha)
		{
			if (!t.gameObject.activeSelf) return;
			UIRect rect = t.GetComponent<UIRect>();
			alpha *= rect != null ? rect.alpha : 1;
			x += t.localPosition.x;
			if (alpha > 0.01f && Math.Abs(x) <= UnityEngine.Screen.width / 2 + 40)
			{
				string name = Bare(t.name);
				UILabel label = t.GetComponent<UILabel>();
				UIButton button = t.GetComponent<UIButton>();
				if (label != null && label.text != "") widgets.Add((name, label.text.Replace("\n", " / ")));
				if (button != null && button.isEnabled && (modal == null || Under(t, modal))) tappable.Add(name);
			}
			for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), x, alpha);
		}
		Walk(uiRoot.transform, 0, 1);
		buttons = tappable;
		return widgets;
	}

	public static string Screen()
	{
		var text = new StringBuilder("board (row 3 at the top, col 0 at the left):\n");
		for (int row = 3; row >= 0; row--)
		{
			for (int col = 0; col < 4; col++)
			{
				Tile tile = TileManager.Instance.GetTile(new Vector2(col, row));
				text.Append((tile == null || tile.IsEmpty() ? "." : tile.CurrentBlock.Value.ToString()).PadLeft(8));
			}
			text.Append('\n');
		}
		var widgets = Visible(out List<string> buttons);
		foreach (var w in widgets) text.Append(w.Item1).Append(": ").Append(w.Item2).Append('\n');
		var popups = new List<string>();
		if (Modal() != null) popups.Add(Bare(Modal().name));
		foreach (Transform t in new[] { PopupManager.Instance.popupUiParent.transform, TutorialManager.Instance.uiParent.transform })
			for (int i = 0; i < t.childCount; i++)
				if (t.GetChild(i).gameObject.activeSelf && !popups.Contains(Bare(t.GetChild(i).name))) popups.Add(Bare(t.GetChild(i).name));
		if (popups.Count > 0) text.Append("open: ").Append(string.Join(", ", popups)).Append('\n');
		List<Zombie> road = ZombieManager.Instance.ZombiesOnWaveList;
		if (road != null && road.Count > 0) text.Append("zombies on the road: ").Append(string.Join(", ", road.Select(z => Bare(z.name) + " " + z.HP + "/" + z.ZombieData.Hp + " hp"))).Append('\n');
		if (AdsManager.Instance.rewardAdsObject_IceCreamTruck.GetComponent<Animator>().state == "Appear") text.Append("the ice-cream truck is here (touch IceCreamTruck)\n");
		if (GameManager.Instance.endingCinema.gameObject.activeSelf) text.Append("the ending cinema plays\n");
		if (Modal()?.GetComponent<TutorialPopup>() is TutorialPopup help)
			text.Append("page ").Append(help.pager.FindIndex(p => p.spriteName.EndsWith("page02")) + 1).Append(" of ").Append(help.pager.Count).Append(" (swipe left|right)\n");
		foreach (CollectionButton b in Object.FindObjectsOfType<CollectionButton>()) if (b.notiNewIcon.gameObject.activeSelf) text.Append("new mark on ").Append(Bare(b.name)).Append('\n');
		if (guideAlert) text.Append("the tutorial guide flashes its alert: not that move\n");
		guideAlert = false;
		return text.Append("buttons: ").Append(string.Join(", ", buttons)).Append("\n\n").ToString();
	}
}
