/*
 * Drives the main menu: a row of world jackets that scrolls sideways, where each jacket opens its
 * world scene if unlocked, plus audio, store, social and credit buttons. Awake registers the
 * static instance before starting the persistent Loader and audio, because audio setup reads this
 * instance's sound set. Start wires the jacket clicks, fills in names, high scores and lock icons,
 * scrolls the row to the last selected world and may schedule a home-screen interstitial. Update
 * turns mouse or touch drags into one-jacket steps, and a short cooldown after a swipe keeps the
 * release from also counting as a jacket click.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SmartLocalization;
using DG.Tweening;

public class MainMenuScene : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is non-null only while a menu scene is alive;
	/// ManagerAudio checks it to choose clips.
	/// </summary>
	public static MainMenuScene instance;

	[Header("Resources")]
	public AudioClip music;
	public WorldSnd snd;
	
	[Header("Shortcuts")]
	public GameObject audioButton;
	public GameObject jacketContainer;
	public GameObject creditContainer;
	public GameObject unlockContainer;

	/// <summary>
	/// The menu interstitial is considered only once nbParties exceeds this value.
	/// </summary>
	public static int NB_PARTIES_AVANT_PUBS_MENU = 1;

	/// <summary>
	/// A toggle that is on means sound is on. The flag is written before the calls because
	/// playMusic checks it, while stopAll stops sources whatever its value.
	/// </summary>
	public void updateAudio()
	{
		Toggle audioToggle = audioButton.GetComponent<Toggle>();
		MySingletonCenter.instance.isAudioOff = !audioToggle.isOn;
		if (MySingletonCenter.instance.isAudioOff)
			ManagerAudio.instance.stopAll();
		else
			ManagerAudio.instance.playMusic();
	}
	
	public void hide(GameObject a_go)
	{
		a_go.SetActive(false);
	}
	
	/// <summary>
	/// Marks help as requested in the shared singleton, then loads world1 through the Loader fade.
	/// </summary>
	public void help_button()
	{
		ManagerAudio.instance.playBonus1();
		MySingletonCenter.instance.isHelpRequested = true;
		ManagerAudio.instance.stopAll();
		Loader.staticLoad("world1");
	}
	
	public void achievements_button()
	{
		ManagerCenter.instance.showAchievements();
	}

	public void leaderboard_button()
	{
		ManagerCenter.instance.showLeaderboard();
	}
	
	public void launchFullVersionInAppPuchase()
	{
		ManagerPurchase.instance.purchase();
	}
	
	public void restore()
	{
		MySingletonCenter.instance.isFullVersion = false;
		ManagerPurchase.instance.restore();
	}

    public void rate_button()
    {
        Application.OpenURL("market://details?id=com.belratix.stack.heroes");
    }

    public void like_button()
    {
        Application.OpenURL("https://www.facebook.com/belratix");
    }

    public void twitter_button()
    {
        Application.OpenURL("https://twitter.com/BelratixGaming");
    }

    /// <summary>
    /// The store link comes from localized text, so each language can carry its own target.
    /// </summary>
    public void more_apps()
    {
        Application.OpenURL(LanguageManager.Instance.GetTextValue("MORE_APPS_URL"));
    }
    
	public void credit_button()
	{
		creditContainer.SetActive(true);
	}
	
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable stops the static Loader event from holding
	/// and calling this component after its scene is gone.
	/// </summary>
	private void OnEnable()
	{
		Loader.AfterIn += _initDeferred;
	}
	
	private void OnDisable()
	{
		Loader.AfterIn -= _initDeferred;
	}
	
	/// <summary>
	/// Runs when the Loader finishes its fade in, so the singleton's deferred setup happens after
	/// the menu is on screen rather than during Awake.
	/// </summary>
	private void _initDeferred()
	{
		MySingletonCenter.instance.initDeferredOnce();
		MySingletonCenter.instance.initDeferredAlways();
	}
	
	private void OnDestroy()
	{
		instance = null;
	}	
	
	/// <summary>
	/// Order matters: instance must be set before Loader.staticInit, because on first launch that
	/// call runs ManagerAudio.init, which reads MainMenuScene.instance.snd for the effect clips.
	/// </summary>
	private void Awake()
	{
		instance = this;
		Loader.staticInit();
		MySingletonCenter.init();
	}
    
	private void Start()
	{
		// Switches the persistent music source to this scene's clip and plays it unless audio is
		// off.
		ManagerAudio.instance.initOnScene();
		
		// Jackets are found by object name, so renaming one in the scene makes these lookups
		// return null and throw.
		GameObject.Find ("word1Jacket").GetComponent<Button>().onClick.AddListener(() =>{
			_loadLevel(1);
		});
		GameObject.Find ("word2Jacket").GetComponent<Button>().onClick.AddListener(() =>{
			_loadLevel(2);
		});
		GameObject.Find ("word3Jacket").GetComponent<Button>().onClick.AddListener(() =>{
			_loadLevel(3);
		});
		GameObject.Find ("word4Jacket").GetComponent<Button>().onClick.AddListener(() =>{
			_loadLevel(4);
		});
		GameObject.Find ("word5Jacket").GetComponent<Button>().onClick.AddListener(() =>{
			_loadLevel(5);
		});
		GameObject.Find ("word6Jacket").GetComponent<Button>().onClick.AddListener(() =>{
			_loadLevel(6);
		});
		GameObject.Find ("word7Jacket").GetComponent<Button>().onClick.AddListener(() =>{
			_loadLevel(7);
		});
		GameObject.Find ("word8Jacket").GetComponent<Button>().onClick.AddListener(() =>{
			_loadLevel(8);
		});
		
		// Mirrors updateAudio: on means audio is enabled.
		Toggle audioToggle = audioButton.GetComponent<Toggle>();
		audioToggle.isOn = !MySingletonCenter.instance.isAudioOff;
		
		// On each jacket, child 0 holds the localized world name, child 1 the high-score text with
		// an m suffix and child 2 a lock image. World 1 is always shown unlocked.
		Transform world = GameObject.Find ("word1Jacket").transform;
		world.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("WORLD1_NAME");
		world.GetChild(1).GetComponent<Text>().text = MySingletonCenter.instance.getHsWorld(1) + "m";
		worldJacketX[0] = world.localPosition.x;
		

		world = GameObject.Find ("word2Jacket").transform;
		world.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("WORLD2_NAME");
		// A locked world leaves child 1 as it is and only shows the lock image.
		if (isLevelUnlocked(2))
			world.GetChild(1).GetComponent<Text>().text = MySingletonCenter.instance.getHsWorld(2) + "m";
		else
			world.GetChild(2).GetComponent<Image>().enabled = true;
		worldJacketX[1] = world.localPosition.x;
		
		world = GameObject.Find ("word3Jacket").transform;
		world.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("WORLD3_NAME");
		if (isLevelUnlocked(3))
			world.GetChild(1).GetComponent<Text>().text = MySingletonCenter.instance.getHsWorld(3) + "m";
		else
			world.GetChild(2).GetComponent<Image>().enabled = true;
		worldJacketX[2] = world.localPosition.x;
		
		world = GameObject.Find ("word4Jacket").transform;
		world.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("WORLD4_NAME");
		if (isLevelUnlocked(4))
			world.GetChild(1).GetComponent<Text>().text = MySingletonCenter.instance.getHsWorld(4) + "m";
		else
			world.GetChild(2).GetComponent<Image>().enabled = true;
		worldJacketX[3] = world.localPosition.x;
		
		world = GameObject.Find ("word5Jacket").transform;
		world.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("WORLD5_NAME");
		if (isLevelUnlocked(5))
			world.GetChild(1).GetComponent<Text>().text = MySingletonCenter.instance.getHsWorld(5) + "m";
		else
			world.GetChild(2).GetComponent<Image>().enabled = true;
		worldJacketX[4] = world.localPosition.x;
		
		world = GameObject.Find ("word6Jacket").transform;
		world.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("WORLD6_NAME");
		if (isLevelUnlocked(6))
			world.GetChild(1).GetComponent<Text>().text = MySingletonCenter.instance.getHsWorld(6) + "m";
		else
			world.GetChild(2).GetComponent<Image>().enabled = true;
		worldJacketX[5] = world.localPosition.x;
		
		world = GameObject.Find ("word7Jacket").transform;
		world.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("WORLD7_NAME");
		if (isLevelUnlocked(7))
			world.GetChild(1).GetComponent<Text>().text = MySingletonCenter.instance.getHsWorld(7) + "m";
		else
			world.GetChild(2).GetComponent<Image>().enabled = true;
		worldJacketX[6] = world.localPosition.x;
		
		world = GameObject.Find ("word8Jacket").transform;
		world.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("WORLD8_NAME");
		if (isLevelUnlocked(8))
			world.GetChild(1).GetComponent<Text>().text = MySingletonCenter.instance.getHsWorld(8) + "m";
		else
			world.GetChild(2).GetComponent<Image>().enabled = true;
		worldJacketX[7] = world.localPosition.x;
		
		// The last jacket is a placeholder with a fixed, non-localized label and no click handler.
		world = GameObject.Find ("wordFutureJacket").transform;
		world.GetChild(0).GetComponent<Text>().text = "Coming soon!";
		worldJacketX[8] = world.localPosition.x;
		

		// Restores the row to the last chosen world. The slot offsets give the visual order 5, 4,
		// 1, 2, 3, 6, 7, 8 from left to right, and world 1 falls to default and keeps moveCount 0.
		// Example: world 3 gives moveCount 2, so x = -2 * 406 = -812.
		if (MySingletonCenter.instance.worldSelected > 0) {
			switch (MySingletonCenter.instance.worldSelected) {
				case 6:{
					moveCount = 3;
					break;
				}
				case 2:{
					moveCount = 1;
					break;
				}
				case 7:{
					moveCount = 4;
					break;
				}
				case 4:{
					moveCount = -1;
					break;
				}
				case 8:{
					moveCount = 5;
					break;
				}
				case 5:{
					moveCount = -2;
					break;
				}
				case 3:{
					moveCount = 2;
					break;
				}
				default:{
					break;
				}
			}
			// Placed directly rather than animated, so the menu opens already centred on that
			// jacket, with y kept at the 42 offset.
			jacketContainer.GetComponent<RectTransform>().localPosition = new Vector3(- moveCount * JACKET_MOVEX, JACKET_OFFSETY, 0f);
			jacketContainer.GetComponent<RectTransform>().DOLocalMoveX(- moveCount * JACKET_MOVEX, 0.1f, false);
		}
		
		
		// Shown only when the version is not full, nbParties exceeds the threshold and the menu
		// flag is still set, and only after a 0.3 s delay.
		if ((!MySingletonCenter.instance.isFullVersion) && (MySingletonCenter.instance.nbParties > NB_PARTIES_AVANT_PUBS_MENU) && (MySingletonCenter.instance.isPubMenuEnabled)) {
			// If no interstitial is cached yet, this only requests one. Either way the flag is
			// cleared, so the menu does not try again while it stays false.
			DOTween.Sequence().AppendInterval(0.3f).OnComplete( () => {
				if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.HomeScreen)) {
					ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.HomeScreen);
				} else {
					ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.HomeScreen);
				}
				MySingletonCenter.instance.isPubMenuEnabled = false;
			});
		}
	}
	
	/// <summary>
	/// Turns pointer input into pan state each frame: a pan starts on press, panl or panr latches
	/// once the drag passes the threshold, and the jacket step is applied on release.
	/// </summary>
	private void Update()
	{
		int touchCount = 0;
		float touchX = 0f;
		float touchY = 0f;

		// The mouse counts as one contact, each live touch adds one more, and finger 0 overrides
		// the position.
		if (Input.GetMouseButton(0))
		{
			touchCount = 1;
			touchX = Input.mousePosition.x;
			touchY = Input.mousePosition.y;
		}
		
		Touch[] touches = Input.touches;
		foreach(Touch t in touches)
		{
			if ((t.phase != TouchPhase.Ended) && (t.phase != TouchPhase.Canceled))
			{
				touchCount += 1;
				if (t.fingerId == 0)
				{
					touchX = t.position.x;
					touchY = t.position.y;
				}
			}
		}
		
		// x becomes -1..1 across the screen width. y becomes the distance from the jacket row, in
		// units where the screen width is 768, shifted by JACKET_OFFSETY and made absolute.
		// Example on 1024x768: a touch at y=384 gives 0 - 42, so 42.
		touchX = (touchX * 2)/Screen.width -1;
		touchY = (touchY - 0.5f * Screen.height) * 768 / Screen.width - JACKET_OFFSETY;
		if (touchY < 0) touchY = -touchY;
		
		// pant is a cooldown in seconds, clamped to exactly 0, and _loadLevel ignores clicks until
		// it reaches that value.
		pant -= Time.deltaTime;
		if (pant < 0) pant = 0;
		
		if (touchCount > 0)
		{
			if (!pan)
			{
				// A pan only starts on a press within 300 units of the row, so taps elsewhere do
				// not scroll.
				if (touchY < 300){
					pan = true;
					panx = touchX;
				}
			} else {
				if ((!panr) && (!panl)) {	
					// The threshold is 0.03 on the -1..1 scale, which is 1.5% of the screen width.
					// Dragging left latches panr, which later moves the row left to reveal jackets
					// on the right. Only the first crossing counts, so panl and panr are never
					// both set.
					if (touchX < (panx - PAN_THRESHOLD)) {
						panr = true;
					}
					if (touchX > (panx + PAN_THRESHOLD)) {
						panl = true;
					}
				}
				else
				{
					// While a direction is latched and the finger stays down, the cooldown is
					// refreshed every frame, so it is still 0.1 s when the release click arrives.
					pant = PAN_DELAY;
				}
			}
		}
		
		if (touchCount == 0)
		{
			if (pan)
			{
				pan = false;
				if (panr)
				{
					// moveCount stays within -moveMaxLeft..moveMaxRight, which is -2..6: eight
					// world slots plus the placeholder. The container x is -moveCount * 406.
					if (moveCount < moveMaxRight)
					{
						moveCount++;
						jacketContainer.GetComponent<RectTransform>().DOLocalMoveX(- moveCount * JACKET_MOVEX, 0.1f, false);
					}
				}		
				else if (panl)
				{
					if (moveCount > -moveMaxLeft)
					{
						moveCount--;
						jacketContainer.GetComponent<RectTransform>().DOLocalMoveX(- moveCount * JACKET_MOVEX, 0.1f, false);
					}
				}
				// Both latches are reset whether or not a step happened, so a swipe past either
				// end just ends.
				panr = false;
				panl = false;
			}
		}
	}
	
	/// <summary>
	/// A full version unlocks everything. Otherwise a world needs a score above 1500 in its
	/// prerequisite world: 2 and 4 need 1, 3 needs 2, 5 needs 4, 6 needs 3, 7 needs 6 and 8 needs
	/// 7. World 1 and any other number fall to default and are unlocked.
	/// </summary>
	private bool isLevelUnlocked(int myLevel) {
		bool res = MySingletonCenter.instance.isFullVersion;
		switch (myLevel) {
			case 2:
			if (MySingletonCenter.instance.getHsWorld(1) > 1500)
				res = true;
			break;
			case 3:
			if (MySingletonCenter.instance.getHsWorld(2) > 1500)
				res = true;
			break;
			case 4:
			if (MySingletonCenter.instance.getHsWorld(1) > 1500)
				res = true;
			break;
			case 5:
			if (MySingletonCenter.instance.getHsWorld(4) > 1500)
				res = true;
			break;
			case 6:
			if (MySingletonCenter.instance.getHsWorld(3) > 1500)
				res = true;
			break;
			case 7:
			if (MySingletonCenter.instance.getHsWorld(6) > 1500)
				res = true;
			break;
			case 8:
			if (MySingletonCenter.instance.getHsWorld(7) > 1500)
				res = true;
			break;
			default:
			res = true;
			break;
		}
		return res;
	}
	
	/// <summary>
	/// Clicks are ignored during the post-swipe cooldown. The prerequisite table below must match
	/// isLevelUnlocked, or the lock message names the wrong world or score.
	/// </summary>
	private void _loadLevel(int a_level)
	{
		if (pant == 0f) {
			if (isLevelUnlocked(a_level)) {
				ManagerAudio.instance.stopAll();
				ManagerAudio.instance.playBonus1();
				Loader.staticLoad("world" + a_level);
			} else {
				unlockContainer.SetActive (true);
				int desiredScore = 0;
				int desiredWorld = 0;
				switch (a_level) {
				case 2:
					desiredScore = 1500;
					desiredWorld = 1;
					break;
				case 3:
					desiredScore = 1500;
					desiredWorld = 2;
					break;
				case 4:
					desiredScore = 1500;
					desiredWorld = 1;
					break;
				case 5:
					desiredScore = 1500;
					desiredWorld = 4;
					break;
				case 6:
					desiredScore = 1500;
					desiredWorld = 3;
					break;
				case 7:
					desiredScore = 1500;
					desiredWorld = 6;
					break;
				case 8:
					desiredScore = 1500;
					desiredWorld = 7;
					break;
				default:
					break;
				}
				// %i takes the score and %s the localized prerequisite name; for world 5 these are
				// 1500 and the WORLD4_NAME text.
				string myMessage = LanguageManager.Instance.GetTextValue("LOCK_MESSAGE").Replace("%i",""+desiredScore).Replace("%s", ""+LanguageManager.Instance.GetTextValue("WORLD"+desiredWorld+"_NAME"));
				unlockContainer.transform.GetChild(0).GetComponent<Text>().text = myMessage;
			}
		}
	}
	
	private float[] worldJacketX = new float[9];
	
	/// <summary>
	/// Scroll limits in jacket steps from world 1's slot: two to the left, six to the right.
	/// </summary>
	private int moveMaxLeft = 2;
	private int moveMaxRight = 6;
	private static float PAN_THRESHOLD = 0.03f;
	private static float PAN_DELAY = 0.1f;
	private static float JACKET_OFFSETY = 42f;
	private static float JACKET_MOVEX = 406f;
	/// <summary>
	/// Current slot offset: 0 is world 1, and positive values show the jackets further right.
	/// </summary>
	private int moveCount;
	/// <summary>
	/// pan means a press started on the row; panl and panr hold the latched drag direction; panx is
	/// the normalized x at the press; pant is the remaining click cooldown in seconds.
	/// </summary>
	private bool pan;
	private bool panl;
	private bool panr;
	private float panx;
	private float pant;
}
