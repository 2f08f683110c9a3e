/*
 * Holds game-wide state: persisted settings, per-world high scores, play count, language choice,
 * camera geometry, and start-up of the other managers. Static init creates the one instance on its
 * first call. The constructor loads saved values through UserData, picks the language, sets up
 * DOTween and creates the four managers, which register themselves as their static instances. init
 * runs _init on every call to recompute camera sizes. initDeferredOnce spreads ad caching, billing
 * setup, Play Games sign-in and notification scheduling over later frames. Property setters write
 * through to PlayerPrefs.
 */
using System.Collections;
using ChartboostSDK;
using DG.Tweening;
using SmartLocalization;
using UnityEngine;

public class MySingletonCenter
{
    public static MySingletonCenter instance;
    public static float BLOC_SIZE_METER = 1.0f;

    /// <summary>
    /// Screen height divided by width, filled in by _init; fields ending in 2 hold half of the
    /// matching full size.
    /// </summary>
    public float camratiohw = 1.0f;
    public float camwidth;
    public float camheight;
    public float camwidth2;
    public float camheight2;
    public float width;
    public float height;
    public float width2;
    public float height2;
    /// <summary>
    /// These defaults are overwritten by _init.
    /// </summary>
    public float buttonx = 0.8f;
    public float buttony = 0.8f;
    public float deletex;

    public bool isHelpRequested;
    public bool isPubMenuEnabled;
    /// <summary>
    /// 1-based world number, matching getHsWorld and the ManagerCenter tables.
    /// </summary>
    public int worldSelected = 1;

    public Camera camera;
    /// <summary>
    /// Guards initDeferredOnce so the deferred set-up runs only once.
    /// </summary>
    private bool m_first = true;
    private bool m_isAudioOff;
    private bool m_isTutoValidationDone;
    private bool m_isTutoRetryDone;
    private bool m_isFullVersion;
    /// <summary>
    /// High scores for worlds 1 to 8 at index world - 1, saved under "hsMonde1" to "hsMonde8".
    /// </summary>
    private int[] m_hsworld = new int[8];
    private int m_nbParties;

    public MySingletonCenter()
    {
        m_isAudioOff = UserData.getBool("isAudioOff", false);
        m_isTutoValidationDone = UserData.getBool("isTutoValidationDone", false);
        m_isTutoRetryDone = UserData.getBool("isTutoRetryDone", false);
        m_isFullVersion = UserData.getBool("isFullVersion", false);
        for (int i = 0; i < 8; i++) {
            m_hsworld[i] = UserData.getInt("hsMonde" + (i + 1), 0);
        }
        // This goes through the property setter, so the value just read is also written back.
        nbParties = UserData.getInt("nbParties", 0);

        // mange systemLanguage et loading language
        string lang = "en";
        LanguageManager.SetDontDestroyOnLoad();
        // Unlisted languages keep "en", and every Chinese variant maps to "zh-CHT".
        switch (Application.systemLanguage) {
            case SystemLanguage.Arabic: lang = "ar"; break;
            case SystemLanguage.French: lang = "fr"; break;
            case SystemLanguage.German: lang = "de"; break;
            case SystemLanguage.Italian: lang = "it"; break;
            case SystemLanguage.Spanish: lang = "es"; break;
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseTraditional: lang = "zh-CHT"; break;
            case SystemLanguage.Japanese: lang = "ja"; break;
            case SystemLanguage.Korean: lang = "ko"; break;
            case SystemLanguage.Portuguese: lang = "pt"; break;
            case SystemLanguage.Russian: lang = "ru"; break;
        }
        LanguageManager.Instance.VerboseLogging = true;
        // If the chosen code has no language file, the library's default language is used.
        if (LanguageManager.Instance.IsLanguageSupported(lang)) {
            LanguageManager.Instance.ChangeLanguage(lang);
        } else {
            LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.defaultLanguage);
        }

        // Each constructor stores itself in its class's static instance; the deferred init later
        // calls ManagerPurchase.instance and ManagerCenter.instance.
        new ManagerAudio();
        new ManagerSocial();
        new ManagerCenter();
        new ManagerPurchase();

        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        DOTween.defaultEaseType = Ease.Linear;
    }

    public bool isAudioOff {
        get { return m_isAudioOff; }
        set { m_isAudioOff = value; UserData.setBool("isAudioOff", value); } 
    }

    public bool isTutoValidationDone {
        get { return m_isTutoValidationDone; }
        set { m_isTutoValidationDone = value; UserData.setBool("isTutoValidationDone", value); }
    }

    public bool isTutoRetryDone {
        get { return m_isTutoRetryDone; }
        set { m_isTutoRetryDone = value; UserData.setBool("isTutoRetryDone", value); }
    }

    public bool isFullVersion {
        get { return m_isFullVersion; }
        set { m_isFullVersion = value; UserData.setBool("isFullVersion", value); }
    }

    /// <summary>
    /// a_world runs from 1 to 8; any other value throws IndexOutOfRangeException.
    /// </summary>
    public int getHsWorld(int a_world)
    {
        return m_hsworld[a_world - 1];
    }

    public void setHsWorld(int a_world, int a_value)
    {
        m_hsworld[a_world - 1] = a_value;
        UserData.setInt("hsMonde" + a_world, a_value);
    }

    public int nbParties {
        get { return m_nbParties; }
        set { m_nbParties = value; UserData.setInt("nbParties", value); }
    }

    /// <summary>
    /// The constructor runs once, but _init runs on every call, so camera values follow the current
    /// screen and cameras.
    /// </summary>
    public static void init()
    {
        if (instance == null) {
            instance = new MySingletonCenter();
        }
        instance._init();
    }

    public void initDeferredOnce()
    {
        if (m_first) {
            m_first = false;
            Loader.instance.StartCoroutine(_initDeferredOnce());
        }
    }

    private IEnumerator _initDeferredOnce()
    {
        // Each yield null pushes the next step to a later frame, keeping any single frame's
        // start-up work small.
        yield return null;
        Chartboost.cacheRewardedVideo(CBLocation.HomeScreen);
        Chartboost.cacheInterstitial(CBLocation.HomeScreen);

        yield return null;
        ManagerPurchase.instance.init();

        yield return null;
        ManagerCenter.instance.init();

        yield return null;

        // Update Notifications
        AndroidNotificationManager _androidNotifier = AndroidNotificationManager.instance;

        // Cancelling first means each launch replaces the three reminders rather than adding more,
        // and restarts their delays from now.
        _androidNotifier.CancelAllLocalNotifications();
        _androidNotifier.ScheduleLocalNotification("Stack Heroes", LanguageManager.Instance.GetTextValue("NOTIF_1"), 3600 * 24  );          // 1 jour
        _androidNotifier.ScheduleLocalNotification("Stack Heroes", LanguageManager.Instance.GetTextValue("NOTIF_2"), 3600 * 24 * 4);        // 4 jours
        _androidNotifier.ScheduleLocalNotification("Stack Heroes", LanguageManager.Instance.GetTextValue("NOTIF_3"), 3600 * 24 * 15);       // 15 jours

        yield return null;
    }

    public void initDeferredAlways()
    {
    }

    public void popAlertMessageWithText(string a_msg)
    {
        Debug.Log(a_msg);
    }

    private void _init()
    {
        foreach (var cam in Camera.allCameras) {
            if (cam.depth > 0) {
                camera = cam;
            }
        }

        // Example: a 1080x1920 portrait screen gives 1920 / 1080 = 1.778, so camwidth2 = 6.5,
        // camwidth = 13, camheight2 ≈ 11.56 and camheight ≈ 23.11.
        camratiohw = (float)Screen.height / (float)Screen.width;

        camwidth2 = 6.5f * BLOC_SIZE_METER;
        camwidth = camwidth2 * 2;
        camheight2 = camwidth2 * camratiohw;
        camheight = 2 * camheight2;

        width2 = camwidth2 / BLOC_SIZE_METER;
        width = camwidth / BLOC_SIZE_METER;
        height2 = camheight2 / BLOC_SIZE_METER;
        height = camheight / BLOC_SIZE_METER;

        // Orthographic size is half the visible height, so the view is always 13 units wide and
        // its height follows the aspect ratio.
        camera.orthographicSize = camheight2;

        buttonx = 0.52f;
        // With ratio 1.778, buttony = 1 - 0.2 / 1.778 ≈ 0.8875; deletex works out to width /
        // height, 0.5625 here.
        buttony = 1f - 0.2f / camratiohw;
        deletex = width2 / height2;
    }

}
