/*
 * Central switchboard for the game's nine UI panels, each handled through IUIController. Each Show
 * method prepares its panel's data where needed, passes the panel to ShowUI, which can hide every
 * panel first, and records it as lastShownUI. ShowBingoUI reads that record to tell the bingo
 * panel whether it was opened from the main menu. The shop and settings panels slide the main menu
 * away instead of hiding everything. Awake must run before any caller uses Instance or the bingo
 * static instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;
    public IUIController CurrentUI { get; private set; }

    [Header("Game UI")]
    public MainMenuUIController mainMenuUI;
    public InGameUIController inGameUI;
    public GameOverUIController gameOverUI;
    public SettingsUIController settingsUI;
    public CreditsUIController creditsUI;
    public BingoUIController bingoUI;
    public PeakRewardUIController peakRewardUI;
    public TutorialUIController tutorialUI;
    public ShopUIController shopUI;

    // Keeps track of what UI was last shown
    private IUIController lastShownUI;

    /// <summary>
    /// The ID is looked up lazily and cached; a value of zero or below counts as not yet cached, so
    /// such an ID would be looked up again on every read.
    /// </summary>
    private int _uiOverlaySortingLayer = 0;
    public int UIOverlaySortingLayer
    {
        get
        {
            if (_uiOverlaySortingLayer <= 0)
                _uiOverlaySortingLayer = SortingLayer.NameToID("UIOverlay");

            return _uiOverlaySortingLayer;
        }
    }

    void Awake()
    {
        // Also publishes bingoUI as BingoUIController.instance and initializes it, so ShowBingoUI
        // can reach the panel through that static field.
        Instance = this;
        BingoUIController.instance = bingoUI;
        bingoUI.Initialize();
    }

    // Show/Hide in-game UI components.
    public void ShowMainMenuUI(bool slide = false)
    {
        if (slide)
        {
            // On the sliding path every panel is hidden first, always with its animation.
            HideAllUI();
            mainMenuUI.ShowSlide();
        } else
            ShowUI(mainMenuUI, true, false);

        lastShownUI = mainMenuUI;
    }

    public void ShowInGameUI(bool hideOtherImmediately = false)
    {
        ShowUI(inGameUI, true, hideOtherImmediately);

        lastShownUI = inGameUI;
    }

    public void ShowGameOverUI(bool isNewHighscore = false, bool hideOtherImmediately = false)
    {
        // Set before ShowUI so the new-highscore badge is already correct when the panel appears.
        gameOverUI.newHighscoreImage.gameObject.SetActive(isNewHighscore);
        ShowUI(gameOverUI, true, hideOtherImmediately);

        lastShownUI = gameOverUI;
    }

    public void ShowPeakRewardUI(string bunnyName, bool hideOtherImmediately = false)
    {
        peakRewardUI.SetBunnyName(bunnyName);
        ShowUI(peakRewardUI, true, hideOtherImmediately);

        lastShownUI = peakRewardUI;
    }

    public void ShowShopUI()
    {
        // The main menu slides away and no other panel is hidden, so the shop opens over whatever
        // remains.
        mainMenuUI.HideSlide();
        ShowUI(shopUI, false, false);

        lastShownUI = shopUI;
    }

    public void ShowSettingsUI(bool fromMainMenu = false)
    {
        // From the main menu only the menu slides away; from anywhere else, every panel is hidden
        // first.
        if (fromMainMenu)
            mainMenuUI.HideSlide();
        else
            HideAllUI();
        ShowUI(settingsUI, false, false);

        lastShownUI = settingsUI;
    }

    public void ShowCreditsUI(bool hideOtherImmediately = false)
    {
        ShowUI(creditsUI, true, hideOtherImmediately);

        lastShownUI = creditsUI;
    }

    public void ShowTutorialUI()
    {
        // Shown without hiding others, so the tutorial overlays the current panel.
        ShowUI(tutorialUI, false, false);

        lastShownUI = tutorialUI;
    }

    public void ShowBingoUI(bool showBackButton, bool hideOtherImmediately = false)
    {
        // Read before lastShownUI is overwritten below: opening bingo from the main menu sets the
        // flag to true, and opening it from game over sets it to false.
        bool showMainMenuWithSlide = lastShownUI == mainMenuUI;
        BingoUIController.instance.WasShownFromMainMenu = showMainMenuWithSlide;

        ShowUI(bingoUI, true, hideOtherImmediately);

        if (showBackButton)
            bingoUI.ShowBackButton();
        else
            bingoUI.HideBackButton(true);

        lastShownUI = bingoUI;
    }

    /// <summary>
    /// Under C# overload rules a call with a single bool picks this overload, so that bool means
    /// hideOtherImmediately and the back button is shown.
    /// </summary>
    public void ShowBingoUI(bool hideOtherImmediately = false)
    {
        ShowBingoUI(true, hideOtherImmediately);
    }

    public void ShowUI(IUIController ui, bool hideOtherUI, bool hideImmediately)
    {
        // Hiding comes first because HideAllUI covers ui too; in the reverse order the new panel
        // would be hidden again.
        if (hideOtherUI)
            HideAllUI(hideImmediately);
        ui.Show();
    }

    public void HideAllUI(bool hideImmediately = false)
    {
        // Every panel gets Hide, including ones already hidden; the tutorial panel returns early
        // when it is inactive.
        mainMenuUI.Hide(hideImmediately);
        inGameUI.Hide(hideImmediately);
        gameOverUI.Hide(hideImmediately);
        settingsUI.Hide(hideImmediately);
        creditsUI.Hide(hideImmediately);
        peakRewardUI.Hide(hideImmediately);
        bingoUI.Hide(hideImmediately);
        tutorialUI.Hide(hideImmediately);
        shopUI.Hide(hideImmediately);
    }
}
