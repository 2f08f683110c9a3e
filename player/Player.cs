// The host program: plays the Unity player's part - sets the screen and layers, registers the
// scenes, loads "menu" first, then reads commands from standard input and drives the frames.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
	public static void Main()
	{
		start(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "stacking-game", "prefs.txt"));
		string line;
		while ((line = Console.ReadLine()) != null) {
			try {
				exec(line);
			} catch (FormatException exception) {
				Console.WriteLine(exception.Message);
			}
		}
	}

	// a fresh player: no objects, no singletons, the prefs of that file
	public static void start(string a_prefsPath)
	{
		Engine.reset();
		Chartboost.reset();
		AndroidInAppPurchaseManager.reset();
		MySingletonCenter.instance = null;
		ManagerAudio.instance = null;
		PlayerPrefs.path = a_prefsPath;
		Engine.fps = 60f;
		Screen.width = 768;
		Screen.height = 1024;
		LayerMask.userLayers = new string[] { "current", "bloc", "socle", "suspendu", "phantom" };
		// The phantom layer ignores collisions with all 32 layers, itself included, so nothing on
		// it collides with anything.
		for (int layer = 0; layer < 32; layer++) {
			Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("phantom"), layer);
		}
		Engine.registerScene("menu", Scenes.menu);
		for (int num = 1; num <= 8; num++) {
			// A fresh copy each pass: a for loop's variable is shared by all its lambdas, so
			// capturing num would make every world scene read 9.
			int world = num;
			Engine.registerScene("world" + num, () => Scenes.world(world));
		}
		Engine.load("menu");
		Engine.frame();
	}

	public static void exec(string a_line)
	{
		string[] words = a_line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		// wait, fps, show and unknown words return without a frame; the input commands break out
		// and then run one frame so their effect is processed.
		switch (words[0]) {
			case "wait":
				// Seconds become frames at the current rate: wait 1.5 at 60 fps runs 90 frames,
				// and wait 0 runs none.
				int frames = (int)Math.Round(number(words, 1) * Engine.fps);
				for (int i = 0; i < frames; i++) {
					Engine.frame();
				}
				return;
			case "fps":
				Engine.fps = number(words, 1);
				return;
			case "show":
				Console.Write(show());
				return;
			case "touch":
				// Coordinates are fractions of the screen: touch 0.5 0.25 presses at (384, 256) on
				// the 768 by 1024 screen, and the touch stays until release.
				Input.touches = new Touch[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(number(words, 1) * Screen.width, number(words, 2) * Screen.height) } };
				break;
			case "release":
				Input.touches = new Touch[0];
				break;
			case "click":
				click(words[1]);
				break;
			case "call":
				call(words[1], words.Length > 2 ? words[2] : null);
				break;
			case "background":
			case "foreground":
				Engine.sendToAll("OnApplicationPause", words[0] == "background");
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				return;
		}
		Engine.frame();
	}

	// a command's number; a missing or mistyped one makes the whole command a bad one
	private static float number(string[] a_words, int a_index)
	{
		float value;
		// The invariant culture makes 0.5 parse the same under any machine locale.
		if (a_index >= a_words.Length || !float.TryParse(a_words[a_index], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
			throw new FormatException("bad command: " + string.Join(" ", a_words));
		}
		return value;
	}

	private static void click(string a_name)
	{
		GameObject go = GameObject.Find(a_name);
		Button button = go == null ? null : go.GetComponent<Button>();
		Toggle toggle = go == null ? null : go.GetComponent<Toggle>();
		// A Button is invoked, otherwise a Toggle is flipped; an object with neither, or no object
		// of that name, only gets a message.
		if (button != null) {
			button.onClick.Invoke();
		} else if (toggle != null) {
			toggle.isOn = !toggle.isOn;
		} else {
			Console.WriteLine("no button " + a_name);
		}
	}

	private static void call(string a_method, string a_name)
	{
		MonoBehaviour script = GameScene1.instance != null ? (MonoBehaviour)GameScene1.instance : MainMenuScene.instance;
		MethodInfo method = script == null ? null : script.GetType().GetMethod(a_method, BindingFlags.Public | BindingFlags.Instance);
		if (method == null) {
			Console.WriteLine("no method " + a_method);
			return;
		}
		try {
			// A method with no parameters gets none; any other gets one argument, whatever
			// GameObject.Find returns for the given name, which may be null.
			method.Invoke(script, method.GetParameters().Length == 0 ? null : new object[] { GameObject.Find(a_name) });
		} catch (TargetInvocationException exception) {
			Console.Error.WriteLine(exception.InnerException);
		}
	}

	// the screen as text: the scene, the sprites in view, the canvas and the clips that play
	public static string show()
	{
		StringBuilder text = new StringBuilder("scene " + Application.loadedLevelName + "\n");
		Camera camera = MySingletonCenter.instance.camera;
		Vector3 eye = camera.transform.position;
		float height2 = camera.orthographicSize;
		// orthographicSize is half the view height; half the width follows the aspect, so size 5
		// on 768 by 1024 gives 3.75.
		float width2 = height2 * Screen.width / Screen.height;
		foreach (GameObject go in Engine.objects) {
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			Vector3 position = go.transform.position;
			// A sprite is listed only when active and its position lies within those half extents
			// of the camera; one whose centre is outside is left out.
			if (sprite != null && go.activeInHierarchy && Math.Abs(position.x - eye.x) <= width2 && Math.Abs(position.y - eye.y) <= height2) {
				text.AppendFormat(CultureInfo.InvariantCulture, "sprite {0} ({1:0.00}, {2:0.00}) {3}\n", go.name, position.x, position.y, sprite.color);
			}
		}
		GameObject canvas = GameObject.Find("canvas");
		if (canvas != null) {
			ui(text, canvas.transform, "");
		}
		text.Append("playing:");
		foreach (GameObject go in Engine.objects) {
			foreach (AudioSource source in go.GetComponents<AudioSource>()) {
				if (source.isPlaying) {
					text.Append(" " + source.clip.name + ";");
				}
			}
		}
		return text.Append("\n").ToString();
	}

	private static void ui(StringBuilder a_text, Transform a_node, string a_indent)
	{
		GameObject go = a_node.gameObject;
		a_text.Append(a_indent + go.name);
		Vector3 position = a_node.localPosition;
		if (position.x != 0f || position.y != 0f) {
			a_text.AppendFormat(CultureInfo.InvariantCulture, " ({0:0.#}, {1:0.#})", position.x, position.y);
		}
		Text label = go.GetComponent<Text>();
		Image image = go.GetComponent<Image>();
		Toggle toggle = go.GetComponent<Toggle>();
		if (label != null) {
			// Colours are compared by their text form and printed only when they differ from
			// opaque white.
			a_text.Append(" \"" + label.text + "\"" + (label.color.ToString() == "#FFFFFFFF" ? "" : " " + label.color));
		}
		if (image != null) {
			a_text.Append(" [image" + (image.sprite == null ? "" : " " + image.sprite.name) + (image.enabled ? "" : " off") + (image.color.ToString() == "#FFFFFFFF" ? "" : " " + image.color) + "]");
		}
		if (toggle != null) {
			a_text.Append(toggle.isOn ? " [on]" : " [off]");
		}
		a_text.Append("\n");
		// Inactive children are skipped with their whole subtree, and each level is indented two
		// spaces; the node passed in is printed whatever its own state.
		foreach (Transform child in a_node) {
			if (child.gameObject.activeSelf) {
				ui(a_text, child, a_indent + "  ");
			}
		}
	}
}
