// The scenes that the Unity editor would hold, made in code: objects, placeholders with blank art,
// and the field values that the scripts read.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public static void menu()
	{
		camera();
		// The canvas is a root object named canvas, which is the name Player.show looks up to
		// print the interface.
		GameObject canvas = ui(null, "canvas");
		canvas.AddComponent<Canvas>();
		GameObject jackets = ui(canvas, "jacketContainer");
		string[] names = { "word1Jacket", "word2Jacket", "word3Jacket", "word4Jacket", "word5Jacket", "word6Jacket", "word7Jacket", "word8Jacket", "wordFutureJacket" };
		// Slot of each jacket, in step with names: x = 406 * slot, so word4Jacket sits at -406,
		// word5Jacket at -812 and wordFutureJacket at 2436.
		int[] places = { 0, 1, 2, -1, -2, 3, 4, 5, 6 };
		for (int i = 0; i < names.Length; i++) {
			GameObject jacket = ui(jackets, names[i]);
			jacket.transform.localPosition = new Vector3(406f * places[i], 0f, 0f);
			text(jacket, "name");
			text(jacket, "score");
			// Each jacket gets a name and a score text, a lock image that starts disabled, and a
			// Button, so click can press it.
			image(jacket, "lock").enabled = false;
			jacket.AddComponent<Button>();
		}
		GameObject audio = ui(canvas, "audioButton");
		Toggle toggle = audio.AddComponent<Toggle>();
		ToggleButton toggleButton = audio.AddComponent<ToggleButton>();
		toggleButton.toggleOnSprite = new Sprite("sound_on", 1f, 1f);
		toggleButton.toggleOffSprite = new Sprite("sound_off", 1f, 1f);
		image(audio, "audioImage").sprite = toggleButton.toggleOnSprite;
		GameObject credit = ui(canvas, "creditContainer");
		text(credit, "creditText").text = "Credits";
		// The credits and unlock panels are built with their texts and then hidden, so show leaves
		// them out while they stay inactive.
		credit.SetActive(false);
		GameObject unlock = ui(canvas, "unlockContainer");
		text(unlock, "unlockText");
		unlock.SetActive(false);

		GameObject go = new GameObject("menuScene");
		MainMenuScene scene = go.AddComponent<MainMenuScene>();
		scene.music = clip("menu music");
		scene.snd = sounds();
		scene.audioButton = audio;
		scene.jacketContainer = jackets;
		scene.creditContainer = credit;
		scene.unlockContainer = unlock;
		// A change of the toggle updates the scene's audio first and the button's image second.
		toggle.onValueChanged.AddListener(() => {
			scene.updateAudio();
			toggleButton.updateImage();
		});
		// The font pre-cache on the same object asks for the digits and the signs m, s, + and - at
		// size 40.
		PreCacheFont preCache = go.AddComponent<PreCacheFont>();
		preCache.font = new Font();
		preCache.data = new PreCacheFontData[] { new PreCacheFontData { chars = "0123456789ms+-", size = 40 } };
	}

	public static void world(int a_num)
	{
		// The game script sits on the camera object, and num keeps the world number the scene was
		// registered with.
		GameScene1 game = camera().AddComponent<GameScene1>();
		game.num = a_num;
		game.res = new WorldRes();
		// Each brick is (code, width): brick4 is 2 wide like brick2, and brick3 is the widest at
		// 3.
		game.res.briques = new GameObject[] { brick(1, 1), brick(2, 2), brick(3, 3), brick(4, 2) };
		// The socle is 4 by 1 and the hanging platform 1.06 by 0.25; block puts each on the layer
		// of its name.
		game.res.socle = block("socle", 4f, 1f);
		game.res.suspendu = block("suspendu", 1.06f, 0.25f);
		// Music is named per world, so world 3 plays a clip named world3 music.
		game.res.music = clip("world" + a_num + " music");
		game.snd = sounds();
		game.spr = new WorldSpr();
		game.spr.comet = particles("comet");
		game.spr.explo = particles("explo");
		game.spr.timerBar = bar("timerBar");
		game.spr.hsBar = bar("hsBar");
		game.spr.durciceurBar = bar("durciceurBar");
		game.font = new Font();

		GameObject canvas = ui(null, "canvas");
		game.canvas = canvas.AddComponent<Canvas>();
		game.timerLabelNode = text(canvas, "timerLabel");
		game.hauteurLabelNode = text(canvas, "hauteurLabel");
		image(canvas, "pauseGameButton");
		game.validateButton = image(canvas, "validateGameButton").gameObject;
		game.bonusMalusContainer = ui(canvas, "bonusMalusContainer");
		game.pauseContainer = ui(canvas, "pauseContainer");
		image(game.pauseContainer, "pauseReplayButton");
		image(game.pauseContainer, "pauseValidateButton");
		image(game.pauseContainer, "pauseHomeButton");

		game.gameOverContainer = ui(canvas, "gameOverContainer");
		GameObject scores = ui(game.gameOverContainer, "scores");
		GameObject score = ui(scores, "scoreBox");
		text(score, "scoreTitle");
		text(score, "score");
		GameObject best = ui(scores, "bestBox");
		text(best, "bestTitle");
		text(best, "best");
		foreach (string name in new string[] { "restartGameScene", "homeButton", "rateButton", "noAdsButton", "showAchievements", "showLeaderboard" }) {
			image(game.gameOverContainer, name);
		}
		game.fbButton = image(game.gameOverContainer, "fbButton").gameObject;
		game.twButton = image(game.gameOverContainer, "twButton").gameObject;
		game.copyRight = image(canvas, "copyRight").gameObject;
		game.copyRight.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
		game.hideButton = image(canvas, "hideButton").gameObject;

		game.extraTimeContainer = ui(canvas, "extraTimeContainer");
		GameObject offer = image(game.extraTimeContainer, "extraTimeButton").gameObject;
		((RectTransform)offer.transform).sizeDelta = new Vector2(400f, 120f);
		text(game.extraTimeContainer, "noVideo").text = "No video available";
		game.countDownCropNode = ui(canvas, "countDown");
		image(game.countDownCropNode, "countDownBack");
		// The countdown fill gets its own material named countDown.
		image(game.countDownCropNode, "countDownFill").material = new Material("countDown");

		game.helpContainer = ui(canvas, "helpContainer");
		for (int i = 1; i <= 6; i++) {
			GameObject item = ui(game.helpContainer, "helpItem" + i);
			image(item, "icon");
			text(item, "text");
		}
		game.tutoValidationContainer = ui(canvas, "tutoValidationContainer");
		text(game.tutoValidationContainer, "message");
		game.tutoRetryContainer = ui(canvas, "tutoRetryContainer");
		text(game.tutoRetryContainer, "message");
		game.overloadContainer = ui(canvas, "overloadContainer");
		text(game.overloadContainer, "message");

		// These ten start hidden; the labels, the pause and validate buttons and the bonus
		// container stay visible.
		foreach (GameObject panel in new GameObject[] { game.pauseContainer, game.gameOverContainer, game.copyRight, game.hideButton, game.extraTimeContainer, game.countDownCropNode, game.helpContainer, game.tutoValidationContainer, game.tutoRetryContainer, game.overloadContainer }) {
			panel.SetActive(false);
		}
	}

	private static GameObject camera()
	{
		GameObject go = new GameObject("Main Camera");
		go.AddComponent<Camera>().depth = 1f;
		return go;
	}

	private static GameObject ui(GameObject a_parent, string a_name)
	{
		GameObject go = new GameObject(a_name);
		// Every interface node gets a RectTransform; passing false to SetParent keeps its local
		// position, rotation and scale as set rather than as seen from the world.
		go.AddComponent<RectTransform>();
		if (a_parent != null) {
			go.transform.SetParent(a_parent.transform, false);
		}
		return go;
	}

	private static Text text(GameObject a_parent, string a_name)
	{
		return ui(a_parent, a_name).AddComponent<Text>();
	}

	private static Image image(GameObject a_parent, string a_name)
	{
		return ui(a_parent, a_name).AddComponent<Image>();
	}

	private static AudioClip clip(string a_name)
	{
		return new AudioClip(a_name);
	}

	private static WorldSnd sounds()
	{
		WorldSnd snd = new WorldSnd();
		snd.stack = clip("stack");
		snd.blast2 = clip("blast");
		snd.bonus1 = clip("bonus");
		snd.error = clip("error");
		return snd;
	}

	private static GameObject sprite(string a_name, float a_width, float a_height)
	{
		GameObject go = Engine.asset(new GameObject(a_name));
		go.AddComponent<SpriteRenderer>().sprite = new Sprite(a_name, a_width, a_height);
		return go;
	}

	private static GameObject bar(string a_name)
	{
		return sprite(a_name, 2.5f, 0.2f);
	}

	// a socle stands under y = 0; a hanging platform is centred on its position
	private static GameObject block(string a_layer, float a_width, float a_height)
	{
		GameObject go = sprite(a_layer, a_width, a_height);
		// a_layer names both the sprite and its layer, so it must be one of the user layers set in
		// Player.start.
		go.layer = LayerMask.NameToLayer(a_layer);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(a_width, a_height);
		// Worked: a socle of height 1 gets offset -0.5, so its box spans y from -1 to 0 relative
		// to its position.
		box.offset = new Vector2(0f, a_layer == "socle" ? -a_height * 0.5f : 0f);
		return go;
	}

	private static GameObject brick(int a_code, int a_size)
	{
		// The sprite is a_size wide and 1 high, matching the box collider, and every brick starts
		// on the current layer.
		GameObject go = sprite("brick" + a_code, a_size, 1f);
		go.layer = LayerMask.NameToLayer("current");
		Bloc bloc = go.AddComponent<Bloc>();
		bloc.code = a_code;
		bloc.size = a_size;
		// Gravity scale 0 keeps a brick out of gravity's pull.
		go.AddComponent<Rigidbody2D>().gravityScale = 0f;
		go.AddComponent<BoxCollider2D>().size = new Vector2(a_size, 1f);
		return go;
	}

	private static GameObject particles(string a_name)
	{
		GameObject go = Engine.asset(new GameObject(a_name));
		go.AddComponent<ParticleSystem>();
		// A material named like the particle object, with _Alpha at 1, is the shared one; each
		// renderer takes its own copy on first read of material.
		Material material = new Material(a_name);
		material.SetFloat("_Alpha", 1f);
		go.AddComponent<ParticleSystemRenderer>().sharedMaterial = material;
		return go;
	}
}
