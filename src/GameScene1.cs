/*
 * Runs one round of a block-stacking game for the world chosen by num. Awake builds the container
 * hierarchy, threshold bars, bases and swinging obstacles from that world number. Update steers
 * the falling block from touches and drives a once-per-second loop that drains the timer. The
 * stack height, taken from the top edge of settled blocs in blocContainer, feeds the score, the
 * time, hardening and record bars, and the camera framing. The flags isHelpShown, isPausedGame,
 * isCountDownRunning and isGameOver gate input, physics and the timer, and tweens carry DOTween
 * ids so pause, resume and game over can pause, play or kill them as groups.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using UnityEngine.UI;
using ChartboostSDK;

public class GameScene1 : MonoBehaviour {
	
	/// <summary>
	/// Half swing distance of each hanging obstacle; _addSuspendu moves it by plus and minus mult
	/// times this value around its start x.
	/// </summary>
	private const float SUSPENDU_WIDTH2 = .53f;
	/// <summary>
	/// Swing amplitude used only in world 6, where the bloc container and the bases slide sideways
	/// together.
	/// </summary>
	private const float SOCLE6_WIDTH3 = 2.063f;
	
	/// <summary>
	/// Horizontal margin kept between each bar sprite and the screen edge when the bars are placed
	/// in Awake.
	/// </summary>
	private const float PADDING_X = .17f;
	
	/// <summary>
	/// Height of a bar, used as the explosion height and in the test for whether a bar still fits
	/// on screen.
	/// </summary>
	private const float BAR_HEIGHT = 2.729f;
	/// <summary>
	/// Band at the top of the view kept free; a bar whose top would enter it is faded out.
	/// </summary>
	private const float TIMERBAR_LIMIT = 2.118f;
	
	private const float UNITS_TO_M = 59;
	/// <summary>
	/// Score is height in units times this factor, and the record bar is placed at hsDuMonde
	/// divided by it, so bar and score agree: a pile 10 units high scores 590 m.
	/// </summary>
	private const float SCREEN_TO_UNITS = 59;
	
	/// <summary>
	/// Vertical step between time bars; the first time bar starts at this height and moves up by
	/// the same step each time the pile reaches it.
	/// </summary>
	private const float INCREMENT_DE_PALIER_DE_TEMPS = 17.355932f/2f;
	/// <summary>
	/// Step by which the hardening bar (world 5 only) moves up after each crossing; it starts at
	/// HAUTEUR_FIRST_PALIER_DURCICEUR.
	/// </summary>
	private const float INCREMENT_DE_PALIER_DURCICEMENT = 34.711864f;
	private const float HAUTEUR_FIRST_PALIER_DURCICEUR = 11.5706215f;
	
	/// <summary>
	/// Bloc type codes; a code is used 1-based to index res.briques, and code 4 is the only type
	/// that can become explosive.
	/// </summary>
	private static int[] WORLD_ELEMENTS = new int[] { 1, 2, 3, 4 };
	
	public static Color BONUS_COLOR = Color.white;
	/// <summary>
	/// Colour of negative time labels; world 6 uses the darker MALUS_COLOR6 and TIMER_COLOR6
	/// instead.
	/// </summary>
	public static Color MALUS_COLOR = new Color(239/255f, 60/255f, 58/255f, 0.8f);
	public static Color MALUS_COLOR6 = new Color(107/255f, 1/255f, 1/255f, 0.8f);
	
	/// <summary>
	/// Tint applied to blocs frozen by a hardening bar.
	/// </summary>
	public static Color DURCISSEMENT_COLOR = new Color(0f/255f, 0f/255f, 0f/255f, 0.6f);
	public static Color SPRITE_VISIBLE = Color.white;
	public static Color SPRITE_INVISIBLE = new Color(1f, 1f, 1f, 0f);
	
	public static Color DEFAULT_UI_COLOR = new Color(1f, 1f, 1f, 0.8f);
	public static Color TIMER_COLOR = new Color(239/255f, 60/255f, 58/255f, 1f);
	public static Color TIMER_COLOR6 = new Color(107/255f, 1/255f, 1/255f, 1f);
		
	private const float SPEED_INCREMENTS = 0.15f;
	
	/// <summary>
	/// Ad thresholds compared with nbParties: an interstitial needs more than 1 game, an in-game
	/// rewarded video more than 5 games and a world record above HS_AVANT_VIDEOS.
	/// </summary>
	public const int NB_PARTIES_AVANT_PUBS_GAMEOVER = 1;
	public const int NB_PARTIES_AVANT_PUBS_IG = 5;
	public const int NB_PARTIES_POUR_FULL_PUBS_PALIERS = 50;
	
	public const int HS_AVANT_VIDEOS = 1500;
	
	/// <summary>
	/// World number set on the scene object; Awake copies it into worldSelected, and it selects the
	/// bases, obstacles, colours and special rules.
	/// </summary>
	public int num;
	
	/// <summary>
	/// Points at the running scene so other scripts can reach it; OnDestroy clears it so no stale
	/// scene stays reachable.
	/// </summary>
	public static GameScene1 instance = null;

	private void OnDestroy() {
		instance = null;
	}
	
	[Header("Resources")]
	public WorldRes res;
	public WorldSnd snd;
	public WorldSpr spr;

	[Header("Shortcuts")]
	public Font font;
	public Canvas canvas;
	public GameObject validateButton;
	public GameObject pauseContainer;
	public GameObject bonusMalusContainer;
	public GameObject gameOverContainer;
	public GameObject copyRight;
	public GameObject hideButton;
	public GameObject extraTimeContainer;
	public GameObject countDownCropNode;
	public GameObject helpContainer;
	public GameObject tutoValidationContainer;
	public GameObject tutoRetryContainer;
	public GameObject overloadContainer;
	public GameObject twButton;
	public GameObject fbButton;

	public Text timerLabelNode;
	public Text hauteurLabelNode;

	private Bloc currentBloc;
	
	private GameObject mainContainer;
	private GameObject stackContainer;
	private GameObject blocContainer;
	private GameObject soclesContainer;
	private GameObject blocSuspendusContainer;
	
	private Text scoreLabelNode;
	private Text bestScoreLabelNode;
	private Text bestTitle;
	
	private Text timeBonusMalus;
	
	private GameObject currentEmitter;
	
	private GameObject timerBar;
	private GameObject hsBar;
	private GameObject durciceurBar;
	
	public int score = 0;
	
	private int startTime;
	/// <summary>
	/// Seconds left; the per-second loop removes one, removeTimeAmoutOf clamps at zero, and zero
	/// starts the validation countdown.
	/// </summary>
	private int timeRemaining;
	
	/// <summary>
	/// Time granted per time bar crossed or per rewarded video; Awake sets it to a third of the
	/// start time, 120 / 3 = 40 s.
	/// </summary>
	private int tempsParPalier;
	
	//gestion du temps de jeu
	private int dureePartie = 0;
	
	//gestion hauteur pile
	private float currentHauteur = 0f;
	
	//gestion vitesses
	private float horizontalMoveSpeed;
	/// <summary>
	/// Falling speed in units per second, raised by 15% per time bar and capped at dropSpeedMax.
	/// </summary>
	private float dropSpeed;
	private float dropSpeedMax;
	/// <summary>
	/// Signed horizontal speed of the current bloc, set each frame from the touch side, or zero
	/// with no touch.
	/// </summary>
	private float currentRightOrLeftSpeed;
	
	//gestion validationCountDown
	private short validationCountDown;
	
	//proba bombe
	private float probaBombe;
	
	//gestion bestScore
	private int bestScoreInThisTry = 0;
	
	private bool isCountDownRunning = false;
	private bool isGameOver = false;
	public bool isPausedGame = false;
	public bool isCurrentBlocFallingWithGravity = false;
	
	private bool isTimeBlinking;
	private bool isExtraTimePopUpDisplayed;
	private bool isExtraTimeUsed;
	private bool isExtraTimeAlreadyRequested;
	
	/// <summary>
	/// Set once the world record is beaten; from then on the record bar is no longer faded in or
	/// tested.
	/// </summary>
	private bool hsBarDepassee;
	/// <summary>
	/// The three ...Cachee flags track the faded state of each bar so fades run only on a change
	/// between visible and hidden.
	/// </summary>
	private bool hsBarCachee; // widget is show on screen or not
	private bool timerBarCachee;
	private bool durciceurBarCachee;

	private bool isBombeEnabled = false;
	private bool isValidationBlinking;
	private bool isOptionPaliersDurciceursEnabled;
	private float hauteurFirstPalierDurciceur;
	
	/// <summary>
	/// Three states: 0 panel shown, 2 hidden by hideDown and waiting for a touch, 1 touched and
	/// waiting for release before the panel returns.
	/// </summary>
	private int isGameOverPannelHiden;
	
	private bool isHelpShown = false;
	
	//gestion surcharge de l'appareil
	private int compteurOverload = 0;
	/// <summary>
	/// Number of net slow samples (frames longer than MAX_DELTA_TIME seconds) that triggers the
	/// overload pause.
	/// </summary>
	private static int MAX_TIME_IN_OVERLOAD = 10;
	private static float MAX_DELTA_TIME = 0.1f;
	
	/// <summary>
	/// Downward offset (always zero or negative) that keeps the pile top in view; new blocs spawn
	/// relative to it and camera y is shifted by it.
	/// </summary>
	private float stackShift;
	private float cameraScale;
	
	private Color fillBarColor;

	/// <summary>
	/// Static services are initialised before worldSelected, the game count and the world record
	/// are read, since everything below depends on them.
	/// </summary>
	void Awake() {
		instance = this;
		
		Loader.staticInit();
		
		MySingletonCenter.init();
		
		GlobalGame.init();

		MySingletonCenter.instance.worldSelected = num;
		
		// Counts this game; the count decides whether help is shown (under 10) and whether ads may
		// run.
		MySingletonCenter.instance.nbParties = MySingletonCenter.instance.nbParties + 1;
		
		hsDuMonde = MySingletonCenter.instance.getHsWorld(num);
		
		m_second = 0.0f;
		// The four allowed bloc rotations, 0, 90, 180 and 270 degrees about z, indexed by the
		// random rotation in addNewBlocWithAdjustedPosition.
		m_rotations = new Quaternion[4];
		for (int i = 0; i < 4; i++)
			m_rotations[i] = Quaternion.Euler(new Vector3(0, 0, i * 90f));
		
		dureePartie = 0;
		
		validationCountDown = 5;
		startTime = 120;
		probaBombe = 1f;
		timeRemaining = startTime;
		tempsParPalier = timeRemaining / 3;
		currentHauteur = 0f;
		bestScoreInThisTry = 0;
		stackShift = 0f;
		
		// Speeds scale with the screen size: with a height of 10 units the drop speed is 3.33 u/s
		// and its cap 5.67 u/s.
		horizontalMoveSpeed = MySingletonCenter.instance.width / 2f;
		currentRightOrLeftSpeed = 0f;
		dropSpeed = MySingletonCenter.instance.height / 3f;
		dropSpeedMax = dropSpeed * 1.7f;
		
		//calque principal
		mainContainer = new GameObject();
		
		//calque contenant le stack
		stackContainer = new GameObject();
		// Bases, settled blocs and obstacles all live under stackContainer so they share one
		// coordinate space; settled blocs in blocContainer are the only ones counted for height.
		stackContainer.transform.SetParent(mainContainer.transform, false);
		
		//calque socles
		soclesContainer = new GameObject();
		soclesContainer.transform.SetParent(stackContainer.transform, false);
			
		//calque contenant les blocs
		blocContainer = new GameObject();
		blocContainer.transform.SetParent(stackContainer.transform, false);
		
		//calque contenant les blocs suspendus
		blocSuspendusContainer = new GameObject();
		blocSuspendusContainer.transform.SetParent(stackContainer.transform, false);
		
		// moving camera
		Camera mainCamera = GetComponent<Camera>();
		// The camera starts at camheight2; later tweens move it from fitPile and
		// updateCameraAndUnfitPileWithActionSpeed.
		mainCamera.transform.localPosition = new Vector3(0f, MySingletonCenter.instance.camheight2, -10f); // moving camera
	
		// Right-aligns the bar: half screen width minus half the sprite width minus the padding
		// gives the centre x.
		float timerBarInitPosX = MySingletonCenter.instance.width2 - spr.timerBar.GetComponent<SpriteRenderer>().sprite.bounds.size.x * 0.5f - PADDING_X;
		timerBar = Instantiate(spr.timerBar, new Vector3(timerBarInitPosX,  INCREMENT_DE_PALIER_DE_TEMPS, 0), Quaternion.identity) as GameObject;
		timerBar.transform.SetParent(stackContainer.transform, false);
		timerBar.GetComponent<SpriteRenderer>().color = SPRITE_INVISIBLE;
		timerBarCachee = true;
		
		float hsBarInitPosX = -MySingletonCenter.instance.width2 + spr.hsBar.GetComponent<SpriteRenderer>().sprite.bounds.size.x * 0.5f + PADDING_X;
		// The record bar sits at the world record height in units; with no record (0) it stays
		// hidden because every record-bar check requires hsDuMonde > 0.
		hsBar = Instantiate(spr.hsBar, new Vector3(hsBarInitPosX,  hsDuMonde/SCREEN_TO_UNITS, 0), Quaternion.identity) as GameObject;
		hsBar.transform.SetParent(stackContainer.transform, false);
		hsBar.GetComponent<SpriteRenderer>().color = SPRITE_INVISIBLE;
		hsBarCachee = true;
		
		// Hardening bars are active only in world 5.
		isOptionPaliersDurciceursEnabled = MySingletonCenter.instance.worldSelected == 5;
		
		float durciceurBarInitPosX = MySingletonCenter.instance.width2 - spr.durciceurBar.GetComponent<SpriteRenderer>().sprite.bounds.size.x * 0.5f - PADDING_X;
		durciceurBar = Instantiate(spr.durciceurBar, new Vector3(durciceurBarInitPosX,  HAUTEUR_FIRST_PALIER_DURCICEUR, 0), Quaternion.identity) as GameObject;
		durciceurBar.transform.SetParent(stackContainer.transform, false);
		durciceurBar.GetComponent<SpriteRenderer>().color = SPRITE_INVISIBLE;
		durciceurBarCachee = true;
		
		// Bases per world: world 3 gets two at x = ±2.95, world 4 three at -4.23, 0 and 4.23,
		// every other world one centred base.
		switch (MySingletonCenter.instance.worldSelected) {
			case 3:
				GameObject socle23 = Instantiate(res.socle, Vector3.zero, Quaternion.identity) as GameObject;
				socle23.transform.SetParent(soclesContainer.transform, false);
				socle23.transform.localPosition = new Vector3(2.95f, 0f, 0f);
				
				GameObject socle24 = Instantiate(res.socle, Vector3.zero, Quaternion.identity) as GameObject;
				socle24.transform.SetParent(soclesContainer.transform, false);
				socle24.transform.localPosition = new Vector3(-2.95f, 0f, 0f);
				break;
				
			case 4:
				GameObject socle32 = Instantiate(res.socle, Vector3.zero, Quaternion.identity) as GameObject;
				socle32.transform.SetParent(soclesContainer.transform, false);
				socle32.transform.localPosition = new Vector3(4.23f, 0f, 0f);
				
				GameObject socle33 = Instantiate(res.socle, Vector3.zero, Quaternion.identity) as GameObject;
				socle33.transform.SetParent(soclesContainer.transform, false);
				socle33.transform.localPosition = new Vector3(0, 0f, 0f);
				
				GameObject socle34 = Instantiate(res.socle, Vector3.zero, Quaternion.identity) as GameObject;
				socle34.transform.SetParent(soclesContainer.transform, false);
				socle34.transform.localPosition = new Vector3(-4.23f, 0f, 0f);
				break;
				
			default:
				GameObject socle31 = Instantiate(res.socle, Vector3.zero, Quaternion.identity) as GameObject;
				socle31.transform.SetParent(soclesContainer.transform, false);
				socle31.transform.localPosition = new Vector3(0f, 0f, 0f);
				break;
		}
		
		
		// Hanging obstacles per world: world 4 uses mult -1 on its second obstacle so the two
		// swing in opposite directions, and world 8 stacks five obstacles one time-bar step apart
		// starting at a tenth of the hardening step.
		switch (MySingletonCenter.instance.worldSelected) {
			case 2:
				_addSuspendu(0f, 6.942373f);
				break;
				
			case 3:
				_addSuspendu(0f, 3.5950003f);
				break;
				
			case 4:
				_addSuspendu(-2.115f, 3.5950003f);
				_addSuspendu(2.115f, 7.1900005f, -1f);
				break;

			case 8:
				float _posyFirstWorld8 = INCREMENT_DE_PALIER_DURCICEMENT * 0.1f;
				float _incrementWorld8 = INCREMENT_DE_PALIER_DE_TEMPS;

				_addSuspendu(0f, _posyFirstWorld8);
				_addSuspendu(0f, _posyFirstWorld8 + _incrementWorld8);
				_addSuspendu(0f, _posyFirstWorld8 + 2 * _incrementWorld8);
				_addSuspendu(0f, _posyFirstWorld8 + 3 * _incrementWorld8);
				_addSuspendu(0f, _posyFirstWorld8 + 4 * _incrementWorld8);
				break;
				
			default:
				break;
		}
		
		
		// World 7 enables bombs and starts at the maximum drop speed.
		if (MySingletonCenter.instance.worldSelected == 7) {
			isBombeEnabled = true;
			dropSpeed = dropSpeedMax;
		}
		else {
			isBombeEnabled = false;
		}
		
		// In world 6 the blocs and the bases follow identical 3 s loops (right, left, back to
		// centre) under the same "socles" id, so pausing or killing that id moves them as one.
		if (MySingletonCenter.instance.worldSelected == 6) {
			DOTween.Sequence().SetId("socles").Append(blocContainer.transform.DOLocalMoveX(SOCLE6_WIDTH3, 0.750f)).Append(blocContainer.transform.DOLocalMoveX(-SOCLE6_WIDTH3, 1.5f)).Append(blocContainer.transform.DOLocalMoveX(0f, 0.75f)).SetLoops(-1);
			DOTween.Sequence().SetId("socles").Append(soclesContainer.transform.DOLocalMoveX(SOCLE6_WIDTH3, 0.750f)).Append(soclesContainer.transform.DOLocalMoveX(-SOCLE6_WIDTH3, 1.5f)).Append(soclesContainer.transform.DOLocalMoveX(0f, 0.75f)).SetLoops(-1);
		}
		
		timerLabelNode.text = string.Empty + timeRemaining + "s";
		hauteurLabelNode.text = string.Empty + 0 + "m";
		
		// Reads the game over panel by child index, so the panel's hierarchy order must stay as
		// these indices expect.
		Transform gameOverContainerChild0 = gameOverContainer.transform.GetChild(0);
		Transform gameOverContainerChild00 = gameOverContainerChild0.GetChild(0);
		gameOverContainerChild00.GetChild(0).GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("GAMEOVER_SCORE_TXT");
		scoreLabelNode = gameOverContainerChild00.GetChild(1).GetComponent<Text>();
		
		Transform gameOverContainerChild01 = gameOverContainerChild0.GetChild(1);
		bestTitle = gameOverContainerChild01.GetChild(0).GetComponent<Text>();
		bestTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("GAMEOVER_BEST_TXT");
		bestScoreLabelNode = gameOverContainerChild01.GetChild(1).GetComponent<Text>();
		
		//tuto validation
		Transform tutoValidationContainerChild = tutoValidationContainer.transform.GetChild(0);
		tutoValidationContainerChild.GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("TUTO_VALIDATION_MESSAGE");
		
		//tuto retry
		Transform tutoRetryContainerChild = tutoRetryContainer.transform.GetChild(0);
		tutoRetryContainerChild.GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("TUTO_RETRY_MESSAGE");

		//overload message
		Transform overloadContainerChild = overloadContainer.transform.GetChild(0);
		overloadContainerChild.GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("OVERLOAD_MESSAGE");

		//couleur du monde
		switch (MySingletonCenter.instance.worldSelected) {
			case 1:
				fillBarColor = new Color(0.004f, 0.608f, 0.608f, 1f);
				break;
			case 2:
				fillBarColor = new Color(0.11f, 0.553f, 0.812f, 1f);
				break;
			case 3:
				fillBarColor = new Color(0.969f, 0.784f, 0.008f, 1f);
				break;
			case 4:
				fillBarColor = new Color(0.729f, 0.337f, 0.761f, 1f);
				break;
			case 5:
				fillBarColor = new Color(0.38f, 0.824f, 0.02f, 1f);
				break;
			case 6:
				fillBarColor = new Color(0.086f, 0.129f, 0.204f, 1f);
				break;
			case 7:
				fillBarColor = new Color(1f, 0.482f, 0f, 1f);
				break;
			case 8:
				fillBarColor = new Color(0.004f, 0.608f, 0.608f, 1f);
				break;
		}
		
		Image countDownImage = countDownCropNode.transform.GetChild(1).GetComponent<Image>();
		countDownImage.color = new Color(fillBarColor.r, fillBarColor.g, fillBarColor.b, 0.8f);
	}
	
	/// <summary>
	/// Help is shown for the first nine games (nbParties is already incremented in Awake) or when
	/// requested; in that case play starts from hideHelp instead of here.
	/// </summary>
	void Start() {
		ManagerAudio.instance.initOnScene();
		
		if (MySingletonCenter.instance.nbParties < 10 || MySingletonCenter.instance.isHelpRequested) {
			isHelpShown = true;
			for (int i = 0; i < 6; i++) {
				helpContainer.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("HELP_ITEM_" + (i + 1));
			}

			Color _color = new Color(fillBarColor.r, fillBarColor.g, fillBarColor.b, 0.9f);
			// Help item at child index 3 is the only one tinted with the world colour.
			helpContainer.transform.GetChild(3).GetChild(0).GetComponent<Image>().color = _color;
			helpContainer.transform.GetChild(3).GetChild(1).GetComponent<Text>().color = _color;

			helpContainer.SetActive(true);
		}
		else {
			startGame();
		}
	}
	
	private void startGame() {
		addNewBlocWithAdjustedPosition(false);
	}
	
	private void _initDeferred() {
		MySingletonCenter.instance.initDeferredOnce();
		
		MySingletonCenter.instance.initDeferredAlways();
	}
	
	/// <summary>
	/// Subscriptions are paired with OnDisable so a disabled or unloaded scene stops receiving
	/// loader and ad callbacks.
	/// </summary>
	private void OnEnable() {
		Loader.AfterIn += _initDeferred;
		Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
	}

	private void OnDisable() {
		Loader.AfterIn -= _initDeferred;
		Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
	}

	/// <summary>
	/// Only a video closed during the validation countdown grants a time bar's worth of seconds and
	/// restarts play; closing the in-game record video leaves the game paused for the player to
	/// resume.
	/// </summary>
	public void didCloseRewardedVideo(CBLocation location)
	{
		if (isCountDownRunning) {
			addTimeAmoutOf(tempsParPalier);
			resetCountDown();
		}
	}
	
	
	public void hideHelp() {
		helpContainer.SetActive(false);
		startGame();
		isHelpShown = false;
	}
	
	/// <summary>
	/// Only the first press in a game counts. With a video ready it pauses the countdown tween and
	/// plays the video; otherwise it shows the no-video panel and caches one while the countdown
	/// keeps running.
	/// </summary>
	public void extraTimeButton() { //called when clicking on extra time popup
		if (!isExtraTimeAlreadyRequested) {
			isExtraTimeAlreadyRequested = true;
			if (Chartboost.hasRewardedVideo(CBLocation.HomeScreen)) {
				extraTimeContainer.transform.GetChild(0).gameObject.SetActive(false);
				DOTween.Pause("CountDownAction"); // stops countdown
				Chartboost.showRewardedVideo(CBLocation.HomeScreen);
			}
			else {
				extraTimeContainer.transform.GetChild(0).gameObject.SetActive(false); 
				extraTimeContainer.transform.GetChild(1).gameObject.SetActive(true);
				Chartboost.cacheRewardedVideo(CBLocation.HomeScreen);
			}
		}
	}
	
	/// <summary>
	/// Ignored once the game is over or the countdown runs, so the pause menu cannot open over
	/// them.
	/// </summary>
	public void pauseGameButton() { //call when clicking on pause touch
		if (!isGameOver && !isCountDownRunning) {
			pauseGame(enum_pause.normal);
		}
	}
	
	public void validateGameButton() {//call when clicking on validation
		if (!isGameOver && !isCountDownRunning) {
			fireCountDownWithExtraTimeEnabled(false);
		}
	}
	
	public void pauseHomeButton() {//call when clicking on pause home button
		MySingletonCenter.instance.isPubMenuEnabled = true;
		backToMenu();
	}
	
	public void pauseReplayButton() {//call when clicking on pause replay btn
		pauseContainer.SetActive(false);
		resumeGame();
	}
	
	public void pauseValidateButton() {//call when clicking on pause validate btn
		pauseContainer.SetActive(false);
		resumeGame();
		fireCountDownWithExtraTimeEnabled(false);
	}
	
	/// <summary>
	/// Reloads the current scene, which rebuilds all state through Awake and Start.
	/// </summary>
	public void restartGameScene() {//call when clicking on button replay
		ManagerAudio.instance.stopAll();
		Loader.staticLoad(Application.loadedLevelName);
	}
	
	public void homeButton() {//call when clicking on home btn 
		backToMenu();
	}
	
	public void rateButton() {//call when clicking on rate btn
		Application.OpenURL("market://details?id=com.belratix.stack.heroes");
	}
	
	public void noAdsButton(){//call when clicking on noads btn
		ManagerPurchase.instance.purchase();
	}
	
	public void showAchievements(){//call when clicking on hall of fame
		ManagerCenter.instance.showAchievements();
	}
	
	public void showLeaderboard(){//call when clicking on leaderboard btn
		ManagerCenter.instance.showLeaderboard();
	}
	
	public void fbButtonPressed() {//call when clicking on facebook share btn
		ManagerSocial.instance.shareFacebook();
	}
	
	public void twButtonPressed() { //call when clicking on twitter share btn
		ManagerSocial.instance.shareTwitter();
	}
	
	/// <summary>
	/// Hides the game over panel; Update brings it back after the next touch is pressed and then
	/// released.
	/// </summary>
	public void hideDown() { //call when clicking on hide
		isGameOverPannelHiden = 2;
		gameOverContainer.SetActive(false);
		hideButton.SetActive(false);
	}

	/// <summary>
	/// Marks the validation tutorial as seen, then validates the pile exactly as the validate
	/// button does.
	/// </summary>
	public void tutoValidationDone() {
		MySingletonCenter.instance.isTutoValidationDone = true;
		
		tutoValidationContainer.SetActive(false);
		resumeGame();
		fireCountDownWithExtraTimeEnabled(false);
	}
	
	/// <summary>
	/// Marks the retry tutorial as seen and leaves the game paused with the normal pause menu
	/// instead of resuming.
	/// </summary>
	public void tutoRetryDone() {
		MySingletonCenter.instance.isTutoRetryDone = true;
		tutoRetryContainer.SetActive(false);
		pauseContainer.SetActive(true);
	}
	
	
	public void overloadValidationButton() {
		overloadContainer.SetActive(false);
		resumeGame();
		fireCountDownWithExtraTimeEnabled(false);
	}
	
	
	public enum enum_pause { normal, overloadMessageRequested, tutoValidationMessageRequested, tutoRetryMessageRequested }
	
	
	/// <summary>
	/// Pauses when the app goes to the background, but only during normal play so no second overlay
	/// opens over help, a countdown or game over.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus ) {
		if (pauseStatus && !isHelpShown && !isPausedGame && !isCountDownRunning && !isGameOver) {
			pauseGame(enum_pause.normal);
		}
	}
	
	
	/// <summary>
	/// Accumulates frame time so the per-second loop can tick once per elapsed second.
	/// </summary>
	private float m_second;
	private Quaternion[] m_rotations;
	/// <summary>
	/// World record loaded in Awake; raised to the new score at game over.
	/// </summary>
	int hsDuMonde;

	/// <summary>
	/// Pointer positions are normalised to -1..1 on both axes; mouse button and touches both count,
	/// and finger 0 gives the position when present, e.g. x at three quarters of the screen width
	/// gives 0.5.
	/// </summary>
	void Update() {
		// gestion des touches
		int howManyFingers = 0;
		float posMouseX = 0;
		float posMouseY = 0;
		
		if (Input.GetMouseButton(0)) {
			howManyFingers = 1;
			posMouseX = 2f*Input.mousePosition.x/Screen.width - 1f;
			posMouseY = 2f*Input.mousePosition.y/Screen.height - 1f;
		}
		
		foreach (Touch touch in Input.touches) {
			if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) {
				howManyFingers++;
				
				if (touch.fingerId == 0) {
					posMouseX = 2f*touch.position.x/Screen.width - 1f;
					posMouseY = 2f*touch.position.y/Screen.height - 1f;
				}
			}
		}
		
		// Restores the game over panel only after a full press and release, so the touch that
		// brings it back cannot also hit a panel button.
		if (isGameOverPannelHiden > 0) {
			if (howManyFingers > 0 && isGameOverPannelHiden == 2) {
				isGameOverPannelHiden = 1;
			}
			if (howManyFingers == 0 && isGameOverPannelHiden == 1) {
				isGameOverPannelHiden = 0;
				gameOverContainer.SetActive(true);
				hideButton.SetActive(true);
			}
		}
		
		// Presses above buttony and beyond ±buttonx sit on the top corner buttons and are dropped
		// so they do not steer the bloc.
		if (!isHelpShown && !isGameOver && !isCountDownRunning && !isPausedGame) {
			// touches sur les boutons du haut ignorees
			if (posMouseY > MySingletonCenter.instance.buttony) {
				if (posMouseX < -MySingletonCenter.instance.buttonx || posMouseX > MySingletonCenter.instance.buttonx) {
					howManyFingers = 0;
				}
			}
			
			// Any press on the right half moves right at full speed, the left half moves left;
			// there is no proportional steering.
			if (howManyFingers > 0) {
				if (posMouseX > 0) {
					currentRightOrLeftSpeed = horizontalMoveSpeed;
				}
				else currentRightOrLeftSpeed = -horizontalMoveSpeed;
			}
			else currentRightOrLeftSpeed = 0;
		}
		
		// Movement runs before the per-second tick so the tick sees this frame's positions.
		didFinishUpdate();
		
		gameLoopEachSeconde();
	}

	
	/// <summary>
	/// Starts validation: sets isCountDownRunning, runs the ring shader's _Progress from 0 to 1
	/// over validationCountDown seconds and ends in game over unless resetCountDown kills the tween
	/// first.
	/// </summary>
	public void fireCountDownWithExtraTimeEnabled(bool isExtraTimeEnabled) {
		ManagerAudio.instance.stopAll();
		isCountDownRunning = true;
		
		countDownCropNode.SetActive(true);
		Transform child = countDownCropNode.transform.GetChild(1);
		Material _material = child.GetComponent<Image>().material;
		_material.SetFloat("_Progress",0.0f);
		_material.DOFloat(1, "_Progress", validationCountDown).OnComplete(_fireCountDownWithExtraTimeEnabled).SetId("CountDownAction");
		
		// The extra time offer fades in and pulses by 10% under the "extratime" id, which is
		// killed when the countdown completes.
		if (isExtraTimeEnabled) {
			isExtraTimePopUpDisplayed = true;
			
			extraTimeContainer.SetActive(true);
			RectTransform offer = extraTimeContainer.transform.GetChild(0) as RectTransform;
			Image offerImage = offer.GetComponent<Image>();
			offerImage.color = SPRITE_INVISIBLE;
			offerImage.DOFade(1, 0.2f).SetId("extratime");
			Vector2 sizeDelta = offer.sizeDelta;
			Vector2 sizeDelta2 = 1.1f*sizeDelta;
			
			DOTween.Sequence().SetId("extratime").Append(offer.DOSizeDelta(sizeDelta2, 0.5f)).Append(offer.DOSizeDelta(sizeDelta, 0.5f)).SetLoops(-1);
			Transform noVideo = extraTimeContainer.transform.GetChild(1);
			noVideo.gameObject.SetActive(false);
		}
		
		// The falling bloc is destroyed with code 99 so removing it costs no time during the
		// countdown.
		if (currentBloc != null) {
			explodeBloc(currentBloc, 99);
		}
		
		updateHauteurAndScore();
		timerBar.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
		hsBar.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
		if (isOptionPaliersDurciceursEnabled) {
			durciceurBar.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
		}
		fitPile();
	}
	
	/// <summary>
	/// Countdown completion: hides the ring and any extra time offer, then ends the game.
	/// </summary>
	private void _fireCountDownWithExtraTimeEnabled(){
		isCountDownRunning = false;
		
		countDownCropNode.SetActive(false);
		
		if (isExtraTimePopUpDisplayed) {
			isExtraTimePopUpDisplayed = false;
			extraTimeContainer.SetActive(false);
			DOTween.Kill("extratime", false);
		}
		
		fireGameOver();
	}
	
	/// <summary>
	/// Cancels the countdown after a rewarded video: the true flag makes
	/// updateCameraAndUnfitPileWithActionSpeed spawn a new bloc and clear isCountDownRunning once
	/// the 0.3 s camera move ends.
	/// </summary>
	public void resetCountDown() {
		ManagerAudio.instance.playMusic();
		countDownCropNode.SetActive(false);
		DOTween.Kill("CountDownAction", false);
		Transform child = countDownCropNode.transform.GetChild(1);
		Material _material = child.GetComponent<Image>().material;
		_material.SetFloat("_Progress",0.0f);
		if (isExtraTimePopUpDisplayed) {
			isExtraTimePopUpDisplayed = false;
			extraTimeContainer.SetActive(false);
		}
		
		updateHauteurAndScore();
		updateCameraAndUnfitPileWithActionSpeed(0.3f, true);
		
		if (!timerBarCachee) {
			timerBar.GetComponent<SpriteRenderer>().DOFade(0.801f, 0.2f);
		}
		if (hsDuMonde > 0 && !hsBarDepassee && !hsBarCachee) {
			hsBar.GetComponent<SpriteRenderer>().DOFade(0.801f, 0.2f);
		}
		if (isOptionPaliersDurciceursEnabled && !durciceurBarCachee) {
			durciceurBar.GetComponent<SpriteRenderer>().DOFade(0.801f, 0.2f);
		}
	}
	
	/// <summary>
	/// Freezes the game: stops the sliding bases and all physics, puts a comet on the top bloc,
	/// shows score and record, reports them and may show an interstitial.
	/// </summary>
	private void fireGameOver() {
		isGameOver = true;
		MySingletonCenter.instance.isHelpRequested = false;
		ManagerAudio.instance.stopAll();
		DOTween.Kill ("socles", false);
		pausePhysicsForAllBlocs();
		
		Bloc _topBloc = updateHauteurAndScore();
		
		//instancier la comete sur ce bloc.
		if (_topBloc != null) {
			currentEmitter = Instantiate(spr.comet);
			currentEmitter.transform.SetParent(blocContainer.transform, false);
			currentEmitter.transform.localPosition = new Vector3(_topBloc.transform.localPosition.x, _topBloc.transform.localPosition.y + _topBloc.height2*1.4f, 0f);
			currentEmitter.transform.localScale = new Vector3(_topBloc.width2, 1f, 1f);
		}
		
		DOTween.Kill("time_blink", false);
		timerLabelNode.color = DEFAULT_UI_COLOR;
		fitPile();
		
		// On a new record both labels show the score, the title switches to the new-best text and
		// the record label pulses in an endless loop.
		if (score > hsDuMonde) {
			MySingletonCenter.instance.setHsWorld(MySingletonCenter.instance.worldSelected, score);
			scoreLabelNode.text = string.Empty + score;
			bestScoreLabelNode.text = string.Empty + score;
			bestTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("GAMEOVER_NEW_BEST_TXT");
			Transform _transform = bestScoreLabelNode.GetComponent<Transform>();
			
			DOTween.Sequence().Append(_transform.DOScale(1.1f,0.5f)).Append(_transform.DOScale(1f,0.5f)).SetLoops(-1);
		}
		else {
			scoreLabelNode.text = string.Empty + score;
			bestScoreLabelNode.text = string.Empty + hsDuMonde;
		}
		
		if (score > hsDuMonde) hsDuMonde = score; 
		
		ManagerCenter.instance.reportHighScore(MySingletonCenter.instance.worldSelected, hsDuMonde);
		ManagerCenter.instance.updateAchievementsForWorld(MySingletonCenter.instance.worldSelected, hsDuMonde);		
		
		copyRight.SetActive(true);
		
		Image _imageCopyRight = copyRight.GetComponent<Image>();
		_imageCopyRight.DOFade(0.8f, 0.2f);
		
		gameOverContainer.SetActive(true);
		hideButton.SetActive(true);

		// Interstitial only for non-full versions after more than one game, delayed 0.5 s; without
		// a loaded ad one is cached for later.
		if (!MySingletonCenter.instance.isFullVersion) {
			if (MySingletonCenter.instance.nbParties > NB_PARTIES_AVANT_PUBS_GAMEOVER) {
				DOTween.Sequence().AppendInterval(0.5f).OnComplete(
					() => {
						if (Chartboost.hasInterstitial(CBLocation.HomeScreen)) {
							Chartboost.showInterstitial(CBLocation.HomeScreen);
						}
						else {
							Chartboost.cacheInterstitial(CBLocation.HomeScreen);
						}
					}
				);
			}
		}
		
		if (isValidationBlinking) {
			Image bttnValidate = validateButton.GetComponent<Image>();
			DOTween.Kill("validate_blink", false);
			bttnValidate.color = DEFAULT_UI_COLOR;
			isValidationBlinking = false;
		}
	}
	
	/// <summary>
	/// Pauses the sliding bases, obstacles, comet and block physics, fades visible bars, zooms to
	/// the whole pile and opens the overlay matching the mode.
	/// </summary>
	public void pauseGame(enum_pause a_mode) {
		isPausedGame = true;
		DOTween.Pause("socles");
		if (currentEmitter != null) {
			currentEmitter.GetComponent<ParticleSystem>().Pause();
		}
		pausePhysicsForAllBlocs();
		updateHauteurAndScore();
		if (!timerBarCachee) {
			timerBar.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
		}
		if (hsDuMonde > 0 && !hsBarDepassee && !hsBarCachee) {
			hsBar.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
		}
		if (isOptionPaliersDurciceursEnabled && !durciceurBarCachee)  {
			durciceurBar.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
		}
		fitPile();
		ManagerAudio.instance.pauseMusic();
		if (a_mode == enum_pause.overloadMessageRequested) {
			ManagerAudio.instance.playError();
			overloadContainer.SetActive(true);
		}
		else if (a_mode == enum_pause.tutoValidationMessageRequested) {
			tutoValidationContainer.SetActive(true);
		}
		else if (a_mode == enum_pause.tutoRetryMessageRequested) {
			tutoRetryContainer.SetActive(true);
		}
		else {
			pauseContainer.SetActive(true);
		}
	}
	
	/// <summary>
	/// Reverses pauseGame; the camera returns to play framing before isPausedGame is cleared.
	/// </summary>
	private void resumeGame() {
		DOTween.Play("socles");
		if (currentEmitter != null) {
			currentEmitter.GetComponent<ParticleSystem>().Play();
		}
		resumePhysicsForAllBlocs();
		updateCameraAndUnfitPileWithActionSpeed(0.3f, false);
		if (!timerBarCachee) {
			timerBar.GetComponent<SpriteRenderer>().DOFade(0.801f, 0.2f);
		}
		if (hsDuMonde > 0 && !hsBarDepassee && !hsBarCachee) {
			hsBar.GetComponent<SpriteRenderer>().DOFade(0.801f, 0.2f);
		}
		if (isOptionPaliersDurciceursEnabled && !durciceurBarCachee) {
			durciceurBar.GetComponent<SpriteRenderer>().DOFade(0.801f, 0.2f);
		}
		ManagerAudio.instance.playMusic();
		isPausedGame = false;
	}
	
	/// <summary>
	/// Subtracting one second instead of zeroing keeps the remainder, so ticks stay aligned over
	/// time; at most one tick runs per frame.
	/// </summary>
	private void gameLoopEachSeconde() {
		if (isHelpShown || isGameOver) {
			return;
		}
		
		m_second += Time.deltaTime;
		if(m_second > 1) // a second has pass.
		{
			m_second--;
			if (!isPausedGame && !isCountDownRunning) {
				dureePartie++;
				deleteBlocsLost();
				removeTimeAmoutOf(1);
				// The first time the timer runs out the countdown offers extra time; any later
				// time-out starts a plain countdown.
				if (testGameOver()) {
					if (!isExtraTimeUsed) {
						fireCountDownWithExtraTimeEnabled(true);
						isExtraTimeUsed = true;
					}
					else {
						fireCountDownWithExtraTimeEnabled(false);
					}
				}
				checkDeviceOverload();
			    // Tutorials fire during play: validation once the score passes 500, retry when the
			    // score falls more than 500 below this game's best, e.g. best 800 and score 250
			    // gives 550.
			    if ((!MySingletonCenter.instance.isTutoValidationDone || MySingletonCenter.instance.isHelpRequested) && score > 500) {
					pauseGame(enum_pause.tutoValidationMessageRequested);
				}
				else if ((!MySingletonCenter.instance.isTutoRetryDone || MySingletonCenter.instance.isHelpRequested) && (bestScoreInThisTry - score)> 500) {
					pauseGame(enum_pause.tutoRetryMessageRequested);
				}
				updateHauteurAndScore();
				// A tutorial or overload pause may have started the countdown path above, so the
				// camera is only reframed when no countdown runs.
				if (!isCountDownRunning) {
					updateCameraAndUnfitPileWithActionSpeed(0.2f, false);
				}
			}
			else if (isCountDownRunning) {
				deleteBlocsLost();
			}
		}
	}
	
	/// <summary>
	/// Per-frame play step: a bloc that leaves the area costs its timeValue (bombs cost nothing)
	/// and is replaced, then the falling bloc moves by the input and drop speeds.
	/// </summary>
	private void didFinishUpdate() {
		if (!isPausedGame && !isGameOver && !isCountDownRunning) {
			if (currentBloc != null) {
				if (currentBloc.isOutside()) {
					if (!currentBloc.isExplosive) {
						addBonusOrMalusLabelOfAmout(-currentBloc.timeValue);
						explodeBloc(currentBloc, 1);
					}
					else {
						explodeBloc(currentBloc, 99);
					}
					
					addNewBlocWithAdjustedPosition(true);
				}
				// Manual movement stops once the bloc falls under physics; the comet trails 1.3
				// half-heights above the bloc.
				if (!isCurrentBlocFallingWithGravity) {
					Vector3 _pos = currentBloc.transform.localPosition;
					_pos.x += currentRightOrLeftSpeed*Time.deltaTime;
					_pos.y += -dropSpeed*Time.deltaTime;
					currentBloc.transform.localPosition = _pos;
					
					Vector3 _pos2 = new Vector3(_pos.x, _pos.y + currentBloc.height2*1.3f, 0f);
					currentEmitter.transform.localPosition = _pos2;
				}
			}
			
			// Obstacles above the top of the view, after applying stackShift, are hidden and moved
			// to the phantom layer; the others are visible on the suspended layer.
			foreach(Transform child in blocSuspendusContainer.transform)  {
				Vector3 _pos = child.localPosition;
				
				if (_pos.y + stackShift > MySingletonCenter.instance.height2) {
					child.GetComponent<SpriteRenderer>().color = SPRITE_INVISIBLE;
					child.gameObject.layer = GlobalGame.LAYER_PHANTOM;
				}
				else {
					child.GetComponent<SpriteRenderer>().color = SPRITE_VISIBLE;
					child.gameObject.layer = GlobalGame.LAYER_SUSPENDU;
				}
			}
		}
	}
	
	
	/// <summary>
	/// The previous bloc moves into blocContainer keeping its world position, so it now counts
	/// toward height; the new bloc gets a random type and rotation.
	/// </summary>
	public void addNewBlocWithAdjustedPosition(bool isPositionAdjusted) {
		if (currentBloc != null) {
			currentBloc.transform.SetParent(blocContainer.transform, true); //calque pour global game
		}
		isCurrentBlocFallingWithGravity = false;
		
		int currentBlocCode;
		
		int rndIndex = UnityEngine.Random.Range(0, WORLD_ELEMENTS.Length);
		currentBlocCode = WORLD_ELEMENTS[rndIndex];
		
		// calculs
		float px = UnityEngine.Random.Range(0f, MySingletonCenter.instance.width2*0.3f);
		
		// random location
		float largeur = UnityEngine.Random.Range(0f, MySingletonCenter.instance.width2*0.3f);
		
		int randomRotation = UnityEngine.Random.Range(0, 4);
		
		// instanciation du bloc
		GameObject blocObject = Instantiate(res.briques[currentBlocCode-1], Vector3.zero, Quaternion.identity) as GameObject;
		
		
		Bloc blocObjectScript = blocObject.GetComponent<Bloc>();
		blocObjectScript.code = currentBlocCode;
		// Rotations 1 and 3 are 90 and 270 degrees, so the bloc's width and height are swapped.
		blocObjectScript.setSizeWithRotation((randomRotation == 1 || randomRotation == 3));
		
		// positionnement
		Vector3 _pos = new Vector3(px - largeur, -stackShift + MySingletonCenter.instance.height - blocObjectScript.height2, 0f);
		
		blocObject.transform.localPosition = _pos;
		blocObject.transform.localRotation = m_rotations[randomRotation];
		
		blocObjectScript.isCurrent = true;
		if (currentBloc != null) {
			currentBloc.gameObject.layer = GlobalGame.LAYER_BLOC; //calque par defaut
			currentBloc.isCurrent = false;
		}
		currentBloc = blocObjectScript;
		
		// The new bloc sits under stackContainer, not blocContainer, so height scans ignore it
		// until it is replaced.
		blocObject.transform.SetParent(stackContainer.transform, false);//calque pour global game
		
		
		stopCurrentEmitter();
		currentEmitter = Instantiate(spr.comet);
		currentEmitter.transform.SetParent(stackContainer.transform, false);
		currentEmitter.transform.localPosition = new Vector3(currentBloc.transform.localPosition.x, currentBloc.transform.localPosition.y + blocObjectScript.height2*1.3f, 0f);
		currentEmitter.transform.localScale = new Vector3(blocObjectScript.width2, 1f, 1f);
		
		//explosivity
		if (blocObjectScript.code == 4 && isBombeEnabled) {
			float currentBombeProba = UnityEngine.Random.value;
			if (currentBombeProba < probaBombe) {
				blocObjectScript.isExplosive = true;
			}
		}
	}
	
	/// <summary>
	/// Height is the highest top edge among non-current settled blocs; returns that bloc, or null
	/// when none are settled.
	/// </summary>
	public Bloc updateHauteurAndScore(){
		currentHauteur = 0f;
		
		Bloc tmpBloc = null;
		foreach (Transform child in blocContainer.transform) {
			Bloc _childScript = child.gameObject.GetComponent<Bloc>();
			if (child.localPosition.y + _childScript.height2 > currentHauteur && !_childScript.isCurrent) {
				currentHauteur = child.localPosition.y + _childScript.height2;
				tmpBloc = _childScript;
			}
		}
		
		score = (int)(currentHauteur * SCREEN_TO_UNITS);
		if (score > bestScoreInThisTry) {
			bestScoreInThisTry = score;
		}
		
		hauteurLabelNode.text = string.Empty + score + "m";
		
		updateValidationButtonColor();
		
		// Crossing the time bar moves it up one step, adds tempsParPalier seconds and raises the
		// drop speed by 15%, e.g. 3.33, 3.83, 4.41, 5.07, then capped at 5.67; only one step is
		// taken per call.
		if (currentHauteur >= timerBar.transform.localPosition.y) {
			ManagerAudio.instance.playBonus1();
			addLevelExplosionToPosition(0f, timerBar.transform.localPosition.y, 3, MySingletonCenter.instance.width, BAR_HEIGHT);
			timerBar.GetComponent<SpriteRenderer>().color = SPRITE_INVISIBLE;
			timerBarCachee = true;
			Vector3 _pos = timerBar.transform.localPosition;
			_pos.y += INCREMENT_DE_PALIER_DE_TEMPS;
			timerBar.transform.localPosition = _pos;
			addTimeAmoutOf(tempsParPalier);
			if (dropSpeed*1.15f <= dropSpeedMax) {
				dropSpeed *= 1.15f;
			}
			else {
				dropSpeed = dropSpeedMax;
			}
			
			addBonusOrMalusLabelOfAmout(tempsParPalier);
		}
		
		// Snapshots the settled blocs at the crossing and hardens them 0.2 s later, so blocs
		// landing afterwards stay dynamic.
		if (isOptionPaliersDurciceursEnabled) {
			if (currentHauteur >= durciceurBar.transform.localPosition.y) {
				ManagerAudio.instance.playBonus1();
				addLevelExplosionToPosition(0f, durciceurBar.transform.localPosition.y, 3, MySingletonCenter.instance.width, BAR_HEIGHT);
				Vector3 _posz = durciceurBar.transform.localPosition;
				_posz.y += INCREMENT_DE_PALIER_DURCICEMENT;
				durciceurBar.transform.localPosition = _posz;
				
				List<Bloc> _durcissementList = new List<Bloc>();
				foreach (Transform child in blocContainer.transform) {
					Bloc _childScript = child.GetComponent<Bloc>();
					if (!_childScript.isCurrent) {
						_durcissementList.Add(_childScript);
					}
				}
				
				DOTween.Sequence().AppendInterval(0.2f).OnComplete(() => {
					_durcissement(_durcissementList);
				});
			}
		}
		
		// Beating the record fires once; a rewarded video may follow, and it pauses the game first
		// so play does not continue behind it.
		if (hsDuMonde > 0 && score > hsDuMonde && !hsBarDepassee) {
			ManagerAudio.instance.playBonus1();
			addLevelExplosionToPosition(0f, hsBar.transform.localPosition.y, 10, MySingletonCenter.instance.width, BAR_HEIGHT);
			hsBar.GetComponent<SpriteRenderer>().color = SPRITE_INVISIBLE;
			if (!MySingletonCenter.instance.isFullVersion && MySingletonCenter.instance.nbParties > NB_PARTIES_AVANT_PUBS_IG) {
				if (hsDuMonde > HS_AVANT_VIDEOS) {
					if (!isPausedGame && !isCountDownRunning) { // to avoid unpause after done action
						if (Chartboost.hasRewardedVideo(CBLocation.HomeScreen)) {
							pauseGame(enum_pause.normal);
							Chartboost.showRewardedVideo(CBLocation.HomeScreen);
						}
						else {
							Chartboost.cacheRewardedVideo(CBLocation.HomeScreen);
						}
					}
				}
			}
			hsBarDepassee = true;
		}
		
		// heightLeft is the room between the top of the view, less the reserved band, and the
		// bar's top edge in camera space; negative hides the bar, positive shows it again.
		Camera mainCamera = GetComponent<Camera>();
		float heightLeft = mainCamera.transform.localPosition.y + MySingletonCenter.instance.height2 - TIMERBAR_LIMIT - (stackContainer.transform.localPosition.y + timerBar.transform.localPosition.y + BAR_HEIGHT);
		if (!timerBarCachee && heightLeft < 0) {
			timerBarCachee = true;
			timerBar.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
		} else if (timerBarCachee && heightLeft > 0) {
			timerBarCachee = false;
			timerBar.GetComponent<SpriteRenderer>().DOFade(0.801f, 0.2f);
		}
		
		if (!hsBarDepassee && hsDuMonde  > 0) {
			float hsHeightLeft = mainCamera.transform.localPosition.y + MySingletonCenter.instance.height2 - TIMERBAR_LIMIT - (stackContainer.transform.localPosition.y + hsBar.transform.localPosition.y + BAR_HEIGHT);
			if (!hsBarCachee && hsHeightLeft < 0) {
				hsBarCachee = true;
				hsBar.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
			} else if (hsBarCachee && hsHeightLeft > 0) {
				hsBarCachee = false;
				hsBar.GetComponent<SpriteRenderer>().DOFade(0.801f, 0.2f);
			}
		}
		
		if (isOptionPaliersDurciceursEnabled) {
			float durciceurHeightLeft = mainCamera.transform.localPosition.y + MySingletonCenter.instance.height2 - TIMERBAR_LIMIT - (stackContainer.transform.localPosition.y + durciceurBar.transform.localPosition.y + BAR_HEIGHT);
			if (!durciceurBarCachee &&  durciceurHeightLeft < 0) {
				durciceurBarCachee = true;
				durciceurBar.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
			} else if (durciceurBarCachee && durciceurHeightLeft > 0) {
				durciceurBarCachee = false;
				durciceurBar.GetComponent<SpriteRenderer>().DOFade(0.801f, 0.2f);
			}
		}
		
		return tmpBloc;
	}
	
	/// <summary>
	/// Hardened blocs become kinematic with zero gravity; resumePhysicsForAllBlocs skips bodies
	/// whose gravityScale is 0, so they stay frozen.
	/// </summary>
	private void _durcissement(List<Bloc> blocs) {
		for (int i = 0; i < blocs.Count;i++) {
			Bloc _bloc = blocs[i];
			
			Rigidbody2D _blocGravityRigidbody2D = _bloc.GetComponent<Rigidbody2D>();
			_blocGravityRigidbody2D.isKinematic = true;
			_blocGravityRigidbody2D.gravityScale = 0f;
			
			_bloc.GetComponent<SpriteRenderer>().color = DURCISSEMENT_COLOR;
		}
	}
	
	
	/// <summary>
	/// One label is created on first use, stretched over bonusMalusContainer, and reused; the
	/// running animation is killed before a new one starts.
	/// </summary>
	private void addBonusOrMalusLabelOfAmout(int bonusOrMalusAmount) {
		if (timeBonusMalus != null) { // already one
			
		} else {
			GameObject _labelObject = new GameObject();
			RectTransform _rt = _labelObject.AddComponent<RectTransform>();
			_rt.SetParent(bonusMalusContainer.transform, false);
			_rt.anchorMax = Vector2.one;
			_rt.anchorMin = Vector2.zero;
			_rt.offsetMax = Vector2.zero;
			_rt.offsetMin = Vector2.zero;
			
			timeBonusMalus = _labelObject.AddComponent<Text>();
			
			timeBonusMalus.font = font;
			timeBonusMalus.lineSpacing = 1f;
			timeBonusMalus.supportRichText = false;
			timeBonusMalus.fontSize = 200;
			timeBonusMalus.alignment = TextAnchor.MiddleCenter;
		}
		
		if (bonusOrMalusAmount >= 0) {
			timeBonusMalus.text = "+" + bonusOrMalusAmount + "s";
			timeBonusMalus.color = BONUS_COLOR;
		}
		else {
			timeBonusMalus.text = string.Empty + bonusOrMalusAmount + "s";
			if (MySingletonCenter.instance.worldSelected != 6) {
				timeBonusMalus.color = MALUS_COLOR;
			}
			else {
				timeBonusMalus.color = MALUS_COLOR6;
			}
		}
		
		DOTween.Kill("bonusmalus", false);
		
		Transform _transform = timeBonusMalus.GetComponent<Transform>();
		_transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		
		timeBonusMalus.gameObject.SetActive(true);
		
		// Grows from 0.5 to 1 in 0.25 s, then grows to 2 while fading out over the next 0.25 s,
		// then hides; the next call resets its colour and so its alpha.
		DOTween.Sequence().SetId("bonusmalus").Append(_transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f)).Insert(0.25f, _transform.DOScale(new Vector3(2f, 2f, 1f), 0.25f)).Insert(0.25f, timeBonusMalus.DOFade(0.0f, 0.25f)).OnComplete(
			() => {
				timeBonusMalus.gameObject.SetActive(false);
			}
		);
	}
	
	
	/// <summary>
	/// Zooms out to show the whole pile in 74% of the screen height, never below scale 1, e.g.
	/// height 10 and pile 14.8 gives scale 2, doubling the ortho size and camera y.
	/// </summary>
	private void fitPile() {
		
		float timerBarPourcentage = 0.74f;
		
		DOTween.Kill("camera", false);
		cameraScale = 1f;
		if (currentHauteur > 0) {
			cameraScale = currentHauteur/(MySingletonCenter.instance.height*timerBarPourcentage);
		}
		if (cameraScale < 1f) cameraScale = 1f;
		Camera mainCamera = GetComponent<Camera>();
		mainCamera.DOOrthoSize(MySingletonCenter.instance.height2*cameraScale, 0.2f).SetId("camera");
		mainCamera.transform.DOLocalMoveY(MySingletonCenter.instance.height2*cameraScale, 0.2f).SetId("camera");
	}
	
	/// <summary>
	/// Scrolls so the pile top sits a quarter of the screen up: height 10 and pile 6 give
	/// stackShift -3.5, camera y 8.5 and a view bottom of 3.5, which is 2.5 under the top.
	/// </summary>
	public void updateCameraAndUnfitPileWithActionSpeed(float actionSpeed, bool isAfterCountDown) {
		
		float timerBarPourcentage = 0.25f;
		
		stackShift = MySingletonCenter.instance.height * timerBarPourcentage - currentHauteur;
		if (stackShift > 0) {
			stackShift = 0f;
		}
		
		DOTween.Kill("camera", false);
		Camera mainCamera = GetComponent<Camera>();
		mainCamera.DOOrthoSize(MySingletonCenter.instance.height2, actionSpeed).SetId("camera");
		mainCamera.transform.DOLocalMoveY(-stackShift + MySingletonCenter.instance.height2, actionSpeed).SetId("camera");
		
		
		// Only after a countdown: spawns the next bloc and clears isCountDownRunning once the
		// camera move ends.
		if (isAfterCountDown) {
			DOTween.Sequence().AppendInterval(actionSpeed).OnComplete(
				() => {
					addNewBlocWithAdjustedPosition(true);
					isCountDownRunning = false;
				}
			);
		}
	}
	
	/// <summary>
	/// Freezes the falling bloc, every settled bloc with a body, and the obstacle swings.
	/// </summary>
	private void pausePhysicsForAllBlocs() {
		DOTween.Pause("suspendus");
		if (currentBloc != null) {
			currentBloc.GetComponent<Rigidbody2D>().isKinematic = true;
		}
		foreach (Transform child in blocContainer.transform) {
			Rigidbody2D _childRB2D = child.gameObject.GetComponent<Rigidbody2D>();
			if (_childRB2D != null) {
				_childRB2D.isKinematic = true;
			}
		}
	}
	
	/// <summary>
	/// Restores physics only for bodies with positive gravityScale, so hardened blocs stay frozen.
	/// </summary>
	private void resumePhysicsForAllBlocs() {
		DOTween.Play("suspendus");
		if (currentBloc != null) {
			currentBloc.GetComponent<Rigidbody2D>().isKinematic = false;
		}
		foreach (Transform child in blocContainer.transform) {
			Rigidbody2D _childRB2D = child.gameObject.GetComponent<Rigidbody2D>();
			if (_childRB2D != null && _childRB2D.gravityScale > 0) {
				_childRB2D.isKinematic = false;
			}
		}
	}
	
	/// <summary>
	/// Particle count scales with myCoef (3 for bars, 10 for a record, 1 for a bloc); the effect
	/// stretches to the given size and is destroyed after 2 s.
	/// </summary>
	public void addLevelExplosionToPosition(float posx, float posy, int myCoef, float myWidth, float myHeight) {
		GameObject obj = Instantiate(spr.explo);
		ParticleSystem ps = obj.GetComponent<ParticleSystem>();
		ps.maxParticles *= myCoef;
		obj.transform.SetParent(stackContainer.transform, false); //calque pour global game
		obj.transform.localPosition = new Vector3(posx, posy, 0f);
		obj.transform.localScale = new Vector3(myWidth, myHeight);
		
		
		StartCoroutine(DestroyGameObjectAfter(obj, 2f));
	}
	
	/// <summary>
	/// Code 99 skips the time penalty. Destroying the current bloc also removes its comet and
	/// clears currentBloc, so callers spawn a new one.
	/// </summary>
	public void explodeBloc(Bloc myBloc, int myCode) {
		if (myCode != 99) { //99 to avoid time transfer to countdown
			removeTimeAmoutOf(myBloc.timeValue);
		}
		if (myBloc.isCurrent) {
			myBloc.isCurrent = false;
			if (currentEmitter != null) {
				Destroy(currentEmitter);
				currentEmitter = null;
			}
			ManagerAudio.instance.playBlast2();
			Transform myBlocTransform = myBloc.GetComponent<Transform>();
			addLevelExplosionToPosition(myBlocTransform.localPosition.x, myBlocTransform.localPosition.y, 1, 2f*myBloc.width2, 2f*myBloc.height2);
			currentBloc = null;
		}
		Destroy(myBloc.gameObject);
	}
	
	/// <summary>
	/// Clamps at zero so testGameOver sees exactly 0 and the label never shows negative time.
	/// </summary>
	public void removeTimeAmoutOf(int timeToRemove) {
		
		timeRemaining -= timeToRemove;
		if( timeRemaining < 0 ) timeRemaining = 0;
		timerLabelNode.text = string.Empty + timeRemaining + "s";
		
		updateTimeColor();
	}
	
	public void addTimeAmoutOf(int timeToAdd) {
		timeRemaining += timeToAdd;
		timerLabelNode.text = timeRemaining + "s";
		
		updateTimeColor();
	}
	
	/// <summary>
	/// Blinks red at or below a quarter of the start time, 120 * 0.25 = 30 s, and stops once time
	/// rises above it again.
	/// </summary>
	private void updateTimeColor() {
		if (timeRemaining > startTime*0.25f) {
			if (isTimeBlinking) {
				timerLabelNode.color = DEFAULT_UI_COLOR;
				DOTween.Kill("time_blink", false);
				isTimeBlinking = false;
			}
		}
		else {
			if (!isTimeBlinking) {
				if (MySingletonCenter.instance.worldSelected != 6) {
					timerLabelNode.color = TIMER_COLOR;
				}
				else {
					timerLabelNode.color = TIMER_COLOR6;
				}
				DOTween.Sequence().SetId("time_blink").Append(timerLabelNode.DOFade(0f, 0.5f)).Append(timerLabelNode.DOFade(1f, 0.5f)).SetLoops(-1);
				isTimeBlinking = true;
			}
		}
	}
	
	private void updateValidationButtonColor() {
		// && binds tighter than ||: blink when the score beats an existing record by over 100, or
		// when there is no record and the score passes 300.
		if (score > hsDuMonde + 100 && hsDuMonde > 0 || (hsDuMonde == 0 && score > 300)) {
			if (!isValidationBlinking) {
				Image _validateButtonSprite = validateButton.GetComponent<Image>();
				_validateButtonSprite.color = fillBarColor;
				DOTween.Sequence().SetId("validate_blink").Append(_validateButtonSprite.DOFade(0f, 0.5f)).Append(_validateButtonSprite.DOFade(1f, 0.5f)).SetLoops(-1);
				isValidationBlinking = true;
			}
		}
		else {
			if (isValidationBlinking) {
				Image bttnValidate = validateButton.GetComponent<Image>();
				bttnValidate.color = DEFAULT_UI_COLOR;
				DOTween.Kill("validate_blink", false);
				isValidationBlinking = false;
			}
		}
	}
	
	private bool testGameOver() {
		if (timeRemaining <= 0) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Sums the negative timeValue of every bloc that left the area; explodeBloc with code 1
	/// removes their time, and the total is shown unless the countdown runs.
	/// </summary>
	private void deleteBlocsLost() {
		List<Bloc> blocsToDelete = new List<Bloc>();
		int removedTimeCount = 0;
		
		foreach (Transform child in blocContainer.transform) {
			Bloc _childScript = child.gameObject.GetComponent<Bloc>();
			if (_childScript.isOutside()) {
				blocsToDelete.Add(_childScript);
				removedTimeCount -= _childScript.timeValue;
			}
		}
		
		foreach (Bloc blocChild in blocsToDelete) {
			explodeBloc(blocChild, 1);
		}
		foreach (Bloc blocChild in blocsToDelete) {
			Destroy(blocChild.gameObject);
		}
		
		
		if (removedTimeCount < 0 && !isCountDownRunning) {
			addBonusOrMalusLabelOfAmout(removedTimeCount);
		}
	}
	
	public IEnumerator DestroyGameObjectAfter (GameObject a_go, float a_delay) {
		yield return new WaitForSeconds(a_delay);
		UnityEngine.Object.DestroyObject(a_go);
	}
	
	private void backToMenu() {
		ManagerAudio.instance.stopMusic();
		Loader.staticLoad("menu");
	}
	
	/// <summary>
	/// Samples one frame per second: a slow frame adds one, a normal frame removes one, so ten net
	/// slow samples pause the game with the overload message.
	/// </summary>
	private void checkDeviceOverload() {
		if (Time.deltaTime > MAX_DELTA_TIME) {
			compteurOverload += 1;
		}
		else {
			if (compteurOverload > 0) {
				compteurOverload -= 1;
			}
		}
		
		if (compteurOverload >= MAX_TIME_IN_OVERLOAD && !isPausedGame && !isHelpShown && !isCountDownRunning && !isGameOver) {
			pauseGame(enum_pause.overloadMessageRequested);
		}
	}
	
	/// <summary>
	/// Fades the comet's _Alpha over 0.2 s and then destroys it; the closure holds its own
	/// reference, so currentEmitter can be replaced at once.
	/// </summary>
	public void stopCurrentEmitter() {
		if (currentEmitter != null) {
			ParticleSystemRenderer _psr = currentEmitter.GetComponent<ParticleSystemRenderer>();
			DOTween.To(()=> _psr.material.GetFloat("_Alpha"), x => _psr.material.SetFloat("_Alpha", x), 0f, 0.2f).OnComplete(() => {
				Destroy(_psr.gameObject);
			});
		}
	}

	private void _addSuspendu(float posx, float posy, float mult = 1f) {
		GameObject _suspendu = Instantiate(res.suspendu, new Vector3(posx, posy, 0f), Quaternion.identity) as GameObject;
		_suspendu.transform.SetParent(blocSuspendusContainer.transform, false);
		
		// Swings right, then left, then back to the start: 0.4 + 0.8 + 0.4 s = 1.6 s per loop; a
		// negative mult mirrors the swing.
		DOTween.Sequence().SetId("suspendus").Append(_suspendu.transform.DOLocalMoveX(posx + mult * SUSPENDU_WIDTH2, 0.4f)).Append(_suspendu.transform.DOLocalMoveX(posx - mult*SUSPENDU_WIDTH2, 0.8f)).Append(_suspendu.transform.DOLocalMoveX(posx, 0.4f)).SetLoops(-1);
	}
}
