/*
 * Keeps one persistent instance that picks full-screen and windowed resolutions and switches
 * between them. Start loads the warning prefab, reads the saved mode and runs CheckWindowHeght,
 * which measures the screen, clamps its aspect ratio and computes a 16:9 window size. After that
 * coroutine sets isInitialized, LateUpdate watches Screen.fullScreen and saves and reapplies the
 * mode whenever it changes. Windowed mode falls back to full screen with a warning when the window
 * would be too small.
 */
using UnityEngine;
using System.Collections;

namespace game {
public class CScreenResolutionController : MonoBehaviour
{
    public static CScreenResolutionController Instance;
    [SerializeField]
    private GameObject WarningPanelPrefab;

    private GameObject WarningPanel;
    private bool IsCurentFullScreen;
    private readonly string fullScreenKey = "FullScreen";
    private Resolution fullScreenResolution;
    private Resolution lowResolution;
    private bool isFailWindowed;
    private bool isInitialized = false;

    private void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
    public bool IsFailWindowed
    {
        get { return isFailWindowed; }
    }
    void Start()
    {
        WarningPanelPrefab = Resources.Load<GameObject>("ErrorScreenSizeMessagePanel");
        bool isFullScreen = ProfileManager.GetString(fullScreenKey, "1") == "1";
        StartCoroutine(CheckWindowHeght(isFullScreen));
    }


    void SetFullScreen() {
        PlayerPrefs.SetInt("UnitySelectMonitor", 0);
        Screen.SetResolution(fullScreenResolution.width, fullScreenResolution.height, true);
        StartCoroutine(PlayerPrefsSetFullscreenToFalse());
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    /// <summary>
    /// When the computed window is too short, a windowed request shows the warning and switches to
    /// full screen instead.
    /// </summary>
    void SetWindowMode()
    {
        if (isFailWindowed)
        {
            ShowWarningPanel();
            SetFullScreen();
        }
        else
        {
            PlayerPrefs.SetInt("UnitySelectMonitor", 0);
            Screen.SetResolution(lowResolution.width, lowResolution.height, false);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    private void ShowWarningPanel()
    {
        if (WarningPanel == null)
        {
            WarningPanel = Instantiate(WarningPanelPrefab);
            WarningPanel.GetComponent<Canvas>().worldCamera = Camera.main;
            TextReplaceController.SetPanelParametr(WarningPanel);
        }
        else
        {
            WarningPanel.SetActive(true);
        }

    }

    IEnumerator CheckWindowHeght(bool isFullScreen)
    {
        PlayerPrefs.SetInt("UnitySelectMonitor", 0);
        // Starts from a 320x240 window. The loop samples Screen.currentResolution at end of frame
        // and again on the next frame, keeps any wider value, and stops after 128 rounds or once
        // the width passes 320.
        fullScreenResolution = new Resolution { width = 320, height = 240 };
        Screen.SetResolution(320, 240, false);
        Debug.Log("SetResolution 320X240 windowed");
        for (int i = 0; i < 128 && fullScreenResolution.width <= 320; i++)
        {
            yield return new WaitForEndOfFrame();
            if (fullScreenResolution.width < Screen.currentResolution.width)
                fullScreenResolution = Screen.currentResolution;
            yield return null;
            if (fullScreenResolution.width < Screen.currentResolution.width)
                fullScreenResolution = Screen.currentResolution;
        }
        if (fullScreenResolution.width < 100 || fullScreenResolution.height < 100)
        {
            Debug.Log("Lowest resolution:" + fullScreenResolution.width + "X" + fullScreenResolution.height);
            Application.Quit();
        }
        // Anything narrower than 4:3 is cut in height; for example, 1280x1024 becomes 1280x960.
        if (fullScreenResolution.width * 3 < fullScreenResolution.height * 4)
        {
            Debug.Log("Bad monitor (< 4/3):" + fullScreenResolution.width + "X" + fullScreenResolution.height);
            fullScreenResolution.height = fullScreenResolution.width * 3 / 4;
        }
        // Anything wider than 16:9 is cut in width; for example, 2560x1080 becomes 1920x1080.
        if (fullScreenResolution.width * 9 > fullScreenResolution.height * 16)
            fullScreenResolution.width = fullScreenResolution.height * 16 / 9;

        // Takes the largest 16:9 size whose zoom fits both height/12 and width/18 of the current
        // resolution. For example, 1920x1080 gives 90 and 106, so zoom 90 and a 1440x810 window.
        int heightZoom = Screen.currentResolution.height / 12;
        int widthZoom = Screen.currentResolution.width / 18;
        int zoom = Mathf.Min(heightZoom, widthZoom);
        lowResolution = new Resolution { height = zoom * 9, width = zoom * 16 };

        // A 1366x768 screen gives zoom 64 and a 1024x576 window, which passes this check.
        if (lowResolution.height < 500)
        {
            Debug.Log("Small monitor for windowed:" + lowResolution.width + "X" + lowResolution.height);
            isFailWindowed = true;
        }
        if (isFullScreen)
            SetFullScreen();
        else
            SetWindowMode();
        isInitialized = true;
    }

    /// <summary>
    /// Writes the PlayerPrefs value one frame after the resolution change.
    /// </summary>
    IEnumerator PlayerPrefsSetFullscreenToFalse()
    {
        yield return null;
        PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 0);
    }

    void LateUpdate()
    {
        if (!isInitialized)
            return;

        // IsCurentFullScreen starts false, so a full-screen game flips it on the first frame
        // checked, saves "1" and reapplies full screen.
        if (Screen.fullScreen != IsCurentFullScreen)
        {
            IsCurentFullScreen = !IsCurentFullScreen;
            ProfileManager.SetString(fullScreenKey, IsCurentFullScreen ? "1" : "0");
            if (IsCurentFullScreen)
                SetFullScreen();
            else
                SetWindowMode();
        }
    }
}

}
