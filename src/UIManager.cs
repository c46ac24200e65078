/*
 * Drives the game's screen layers and their buttons. It switches between the draw, gameplay, win,
 * game-over, settings and exit layers as OnStartFight, OnWin, OnLose and the other public methods
 * are called. Rewarded-video buttons appear only when MyAD reports a video ready, and rewards are
 * granted from the ad callbacks. Rank visuals are chosen from the games-won count in steps of ten,
 * capped at 310. The back key pauses time until the exit dialog is cancelled, and one instance is
 * kept in the static field.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Wb;
using Wb.Extend;

public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public GameObject btnRVCannon;
    public GameObject btnResetRV;
    public GameObject GameoverLayer;
    public GameObject GameplayLayer;
    public GameObject WelcomeLayer;
    public GameObject WinLayer;
    public GameObject DrawLayer;
    public GameObject SettingsLayer;
    public GameObject OfflineEarnLayer;
    public GameObject ExitLayer;
    public Text scoreText;
    public GameObject progressBar;

    [Space]
    [Header("Draw screen")]
    [SerializeField] private GameObject draw_fightBtn;
    [SerializeField] private GameObject draw_restartBtn;
    [SerializeField] private GameObject[] draw_RVButtons;
    [SerializeField] private TextMeshProUGUI draw_moneyCaption;
    public GameObject upgradePanel;
    [SerializeField] private GameObject draw_bossBanner;
    [SerializeField] private GameObject draw_cannonPromo;
    public bool needPlaqueLevelWin = true;

    [Space]
    [Header("Win screen")]
    [SerializeField] private GameObject win_tripleCoinParticles;
    [SerializeField] private GameObject win_NextButton;
    [SerializeField] private GameObject win_RvButtons;
    [SerializeField] private Slider win_progressBarSlider;
    [SerializeField] private Transform win_rankUp;
    [SerializeField] private TextMeshProUGUI win_rankText;
    [SerializeField] private TextMeshProUGUI win_moneyCaption;

    [Space]
    [Header("Settings screen")]
    [SerializeField] private GameObject settings_GDPRBtn;

    [Space]
    [Header("Gameplay screen")]
    [SerializeField] private GameObject play_restartBtn;
    [SerializeField] private TextMeshProUGUI play_rankText;
    [SerializeField] private Text play_enemyNick;
    [SerializeField] private GameObject[] play_enemyFlags;
    [SerializeField] private TextMeshProUGUI play_moneyCaption;
    [SerializeField] private GameObject play_bossBanner;

    [Space]
    [Header("Gameover screen")]
    [SerializeField] private GameObject over_rewardedRestartBtn;
    [SerializeField] private GameObject over_restartBtn;
    [SerializeField] private GameObject over_centeredRestartBtn;
    [SerializeField] private GameObject over_centeredRewardedRestartBtn;

    [Space]
    [Header("Setting screen")]
    [SerializeField] private SwitchBtn btnSwitchSound;

    private bool cannonPromoShown = false;
    private bool enterFlag = false;
    private float delayTimeForBackKey = 0;

    private float DELAY_FOR_BACK_KEY = 1f;

    /// <summary>
    /// Rechecks every 10 real seconds, so the button still updates while time is paused. The loop
    /// runs until the coroutine stops with its object.
    /// </summary>
    private System.Collections.IEnumerator refreshBtnResetRV()
    {
        while (true)
        {
            btnResetRV.SetActive(enterFlag && MyAD.IsVideoReady("home_mfzs"));
            yield return new WaitForSecondsRealtime(10f);

        }
    }

    private void Awake()
    {
        // A second UIManager destroys its own object, so the first one stays in instance.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    void Start()
    {
        GameController.inst.onDataLoaded += OnDataLoaded;
        // The flag is read before it is saved as true. On the first launch it is therefore false
        // and both rewarded buttons stay hidden. From later launches on, they depend on ad
        // readiness.
        enterFlag = GameData.GetBool("enterFlag", false);
        btnResetRV.SetActive(enterFlag && MyAD.IsVideoReady("home_mfzs"));
        btnRVCannon.SetActive(enterFlag && MyAD.IsVideoReady("gift_mfzs"));
        GameData.SetBool("enterFlag", true);
        StartCoroutine(refreshBtnResetRV());

        // Every layer is set here so the game starts on the draw layer with the offline-earnings
        // layer over it, whatever the scene had enabled.
        OfflineEarnLayer.SetActive(true);
        ExitLayer.SetActive(false);
        GameoverLayer.SetActive(false);
        GameplayLayer.SetActive(false);
        WelcomeLayer.SetActive(false);
        WinLayer.SetActive(false);
        DrawLayer.SetActive(true);
        SettingsLayer.SetActive(false);
        draw_fightBtn.SetActive(false);
        draw_restartBtn.SetActive(false);

        // Show Banner Ad
        MyAD.OpenBanner();

        // Key input is turned on through ToolManager only after 3 seconds.
        DOVirtual.DelayedCall(3f, () =>
        {
            ToolManager.Instance.SetKeyEnable();
        });

        string cohort = VoodooSauce.GetPlayerCohort();
        // Players in the "rewardedVideos" cohort get the draw-screen rewarded buttons shown.
        if (cohort == "rewardedVideos")
        {
            foreach (GameObject button in draw_RVButtons) { button.SetActive(true); }
        }
    }

    public void UpdateScoreVisual(int amount)
    {
        scoreText.text = amount.ToString();
    }

    public void UpdateCoinsVisual(int amount)
    {
        // These checks test that the layer objects exist, not that they are active, so captions
        // also update on hidden layers.
        if (DrawLayer) draw_moneyCaption.text = $"{amount}";
        if (GameplayLayer) play_moneyCaption.text = $"{amount}";
        // Only a gain of more than 10 over the current Coins is animated, with the win caption
        // counting up to amount over 4 seconds. For example, 100 to 150 tweens, while 100 to 105
        // leaves the caption as it is.
        if (WinLayer && amount > GameController.inst.Coins + 10)
        {
            int coinBuffer = GameController.inst.Coins;
            DOTween.To(() => coinBuffer, x => coinBuffer = x, amount, 4f)
                .OnUpdate(() => win_moneyCaption.text = coinBuffer.ToString());
        }
    }

    public void UpdatePlayerNickWidget(int gamesWin)
    {
        // Picks the rank child by wins rounded down to a multiple of ten and capped at 310. For
        // example, 47 wins selects "40" and 500 selects "310". Rank children shown earlier are not
        // turned off here.
        GameplayLayer.transform.Find($"PlayerNickWidget/Rank/{(gamesWin < 310 ? gamesWin : 310) / 10 * 10}").gameObject.SetActive(true);
        play_rankText.text = gamesWin.ToString();
        play_rankText.color = RankColor(gamesWin);
    }

    /// <summary>
    /// The colour index is the capped wins divided by 40. For example, 95 gives 2, and anything
    /// from 280 up gives 7, so rankColors needs at least eight entries.
    /// </summary>
    private Color RankColor(int wins) => GameController.inst.rankColors[(wins < 310 ? wins : 310) / 40];

    public void OnLose()
    {
        StartCoroutine(WaitAndShowLose());
    }

    System.Collections.IEnumerator WaitAndShowLose()
    {
        yield return new WaitForSeconds(2f);
        GameoverLayer.SetActive(true);
        // Both centered variants stay hidden, and only the other two buttons are used.
        over_centeredRestartBtn.SetActive(false);
        over_centeredRewardedRestartBtn.SetActive(false);

        // With a video ready, only the rewarded retry shows at first and the plain restart follows
        // 3 seconds later; with none, the plain restart shows at once.
        var rvReady = MyAD.IsVideoReady("level_fail_mfzs");
        over_rewardedRestartBtn.SetActive(rvReady);
        over_restartBtn.SetActive(!rvReady);
        if (rvReady)
        {
            DOVirtual.DelayedCall(3f, () => { over_restartBtn.SetActive(true); });
        }
    }

    public void OnWin()
    {
        needPlaqueLevelWin = true;
        StartCoroutine(WaitAndShowWin());
    }

    System.Collections.IEnumerator WaitAndShowWin()
    {
        // The count is read before the 1 second wait, so the screen shows the value from the
        // moment of the win.
        int gamesWin = GameController.inst.loadedData.gamesWin;
        yield return new WaitForSeconds(1f);
        WinLayer.SetActive(true);
        GameplayLayer.SetActive(false);

        // Shows progress within the current ten, so 23 wins gives 2. At an exact multiple of ten
        // the value is -1, and the rank-up branch runs instead.
        win_progressBarSlider.value = gamesWin % 10 - 1;
        win_rankUp.gameObject.SetActive(false);
        if (gamesWin % 10 == 0)
        {
            progressBar.GetComponent<Animator>().SetTrigger("Popup");
            // The rank-up panel appears 0.9 s after the progress bar's Popup trigger.
            DOVirtual.DelayedCall(0.9f, () => { win_rankUp.gameObject.SetActive(true); });
            win_rankUp.Find($"Icon/{(gamesWin < 310 ? gamesWin : 310) / 10 * 10}").gameObject.SetActive(true);
            win_rankText.text = $"{gamesWin / 10 * 10}";
            win_rankText.color = RankColor(gamesWin);
        }

        // Calls SetExtraCoins with 1 at every win, and TripleCoinCallback calls it again with 2.
        GameController.inst.SetExtraCoins(1);
        DisplayWinRVButtons();

        var firstLevelText = progressBar.transform.Find($"FirstLevel").GetComponent<TextMeshProUGUI>();
        firstLevelText.text = $"{gamesWin / 10 * 10}";
        firstLevelText.color = RankColor(gamesWin);
        var lastLevelText = progressBar.transform.Find($"LastLevel").GetComponent<TextMeshProUGUI>();
        // The bar's ends are the current ten and the next one, so 57 wins gives 50 and 60.
        lastLevelText.text = $"{gamesWin / 10 * 10 + 10}";
        lastLevelText.color = RankColor(gamesWin + 10);
        progressBar.transform.Find($"Ranks/Left/{((gamesWin < 310 ? gamesWin : 310) / 10 * 10)}").gameObject.SetActive(true);
        // The right rank is the next ten, capped at 310, so 57 gives 60 and 305 gives 310. The
        // Find is checked first because that child may not exist.
        if (progressBar.transform.Find($"Ranks/Right/{((gamesWin + 10 < 310 ? gamesWin : 300) / 10 * 10 + 10)}"))
            progressBar.transform.Find($"Ranks/Right/{((gamesWin + 10 < 310 ? gamesWin : 300) / 10 * 10 + 10)}").gameObject.SetActive(true);
    }

    public void AllowFight()
    {
        draw_fightBtn.SetActive(true);
        draw_restartBtn.SetActive(true);
        upgradePanel.SetActive(false);
    }

    public void DisallowFight()
    {
        draw_fightBtn.SetActive(false);
        draw_restartBtn.SetActive(false);
        upgradePanel.SetActive(true);
    }

    public void SetEnemyWidget(string name, int flag)
    {
        play_enemyNick.text = name;
        // Only the given flag shows; flag is clamped to 4.
        if (flag > 4) flag = 4;
        for (int i = 0; i < play_enemyFlags.Length; i++) play_enemyFlags[i].SetActive(false);
        play_enemyFlags[flag].SetActive(true);
    }

    public void OnStartFight()
    {
        DrawLayer.SetActive(false);
        WelcomeLayer.SetActive(true);
        GameplayLayer.SetActive(true);
        play_restartBtn.SetActive(false);
        // After 15 seconds the restart button appears, but only if the gameplay layer still exists
        // and is active.
        DOVirtual.DelayedCall(15f, () => { if (GameplayLayer && GameplayLayer.activeSelf && play_restartBtn) play_restartBtn.SetActive(true); });
    }

    public void OnStartGame()
    {
        WelcomeLayer.SetActive(false);
        GameplayLayer.SetActive(true);
    }

    public void ShowSettings()
    {
        SettingsLayer.SetActive(true);
        // The switch is set from AudioManager.soundEnable each time the panel opens.
        btnSwitchSound.isOn = AudioManager.soundEnable;
    }

    public void HideSettings()
    {
        SettingsLayer.SetActive(false);
    }

    public void SetSoundSwitch()
    {
        // Flips the switch first and then copies its state to AudioManager, so both agree after
        // each tap.
        btnSwitchSound.isOn = !btnSwitchSound.isOn;
        AudioManager.soundEnable = btnSwitchSound.isOn;
    }

    public void OpenPrivacy()
    {
        CoreManager.Instance.OpenPrivacyPolicy();
    }

    public void ResetRV()
    {
        MyAD.OpenVideo("home_mfzs", (complete) =>
        {
            // The game restarts and the reroll is tracked only when the video completed. Otherwise
            // nothing happens.
            if (complete)
            {
                GameController.inst.Restart();
                VoodooSauce.TrackCustomEvent("rvWatched", new System.Collections.Generic.Dictionary<string, object>()
                {
                    { "type", "reroll" }
                });
            }
        });
    }

    public void TripleCoinRV()
    {
        MyAD.OpenVideo("level_win_mfzs", TripleCoinCallback);
    }

    private void TripleCoinCallback(bool rvWatched)
    {
        // Nothing is granted unless the video was watched.
        if (!rvWatched) { return; }

        // This clears needPlaqueLevelWin, and OnWin sets it back to true at each win.
        needPlaqueLevelWin = false;
        GameController.inst.SetExtraCoins(2);
        win_tripleCoinParticles.SetActive(true);
        win_RvButtons.SetActive(false);
        VoodooSauce.TrackCustomEvent("rvWatched", new System.Collections.Generic.Dictionary<string, object>()
        {
            { "type", "tripleCoinWin" }
        });
        // The next button appears only after 1.5 s.
        StartCoroutine(WaitAndShowNext());
    }

    System.Collections.IEnumerator WaitAndShowNext()
    {
        yield return new WaitForSeconds(1.5f);
        win_NextButton.SetActive(true);
    }

    public void DisplayWinRVButtons()
    {
        // With a video ready, only the RV buttons show. Otherwise the next button shows so play
        // can continue.
        var rvReady = MyAD.IsVideoReady("level_win_mfzs");
        win_RvButtons.SetActive(rvReady);
        win_NextButton.SetActive(!rvReady);
    }

    public void HideCannonPromo()
    {
        draw_cannonPromo.SetActive(false);
    }

    private void OnDataLoaded()
    {
        Debug.Log(GameController.inst.loadedData.gamesWin);
        // The boss banners show only when ABTestManager has bosses on and one more win would make
        // the count a multiple of ten, such as with 9 or 19 wins.
        if (ABTestManager.instance.bosses && (GameController.inst.loadedData.gamesWin + 1) % 10 == 0)
        {
            draw_bossBanner.SetActive(true);
            play_bossBanner.SetActive(true);
        }
        // The cannon promo shows when wins are above 5 and divisible by 3, such as 6, 9 or 12.
        // Otherwise it is hidden.
        if (GameController.inst.loadedData.gamesWin > 5 && GameController.inst.loadedData.gamesWin % 3 == 0)
        {
            draw_cannonPromo.SetActive(true);
            draw_cannonPromo.GetComponent<Animator>().SetTrigger("Show");
        }
        else HideCannonPromo();
    }

    private void Update()
    {
        // Deal with Android return key
        delayTimeForBackKey += Time.deltaTime;
        // The key acts only when at least a second has passed since the last accepted press.
        // Time.timeScale is set to 0 below, which makes Time.deltaTime 0, so this timer stays at 0
        // until onCancelExitGameBtn restores the time scale.
        if (Input.GetKeyDown(KeyCode.Escape) && delayTimeForBackKey >= DELAY_FOR_BACK_KEY)
        {
            delayTimeForBackKey = 0;
            // PayManager's own exit dialog is used when it is supported. Otherwise the in-game
            // exit layer opens and MyAD.OpenPlaque is called with "exit_game".
            if (PayManager.Instance.IsSupportExit())
            {
                PayManager.Instance.OpenExitGame();
            }
            else
            {
                ExitLayer.SetActive(true);
                MyAD.OpenPlaque("exit_game");
            }
            // Time stops in both cases, and only onCancelExitGameBtn here sets it back to 1.
            Time.timeScale = 0;
        }
    }

    public void onClickExitGameBtn()
    {
        ToolManager.Instance.ApplicationExit();
    }

    public void onCancelExitGameBtn()
    {
        // Restores the time that the back-key handler stopped, then hides the layer.
        Time.timeScale = 1;
        ExitLayer.SetActive(false);
    }
}
