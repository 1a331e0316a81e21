/*
 * Runs the game session. Awake sets the static Instance, fixes the frame rate, seeds Random and
 * instantiates each manager prefab whose Instance is missing; the forwarding properties below
 * reach those managers. Start migrates or resets saved data, builds the world and shows the menu,
 * starting a round at once while the tutorial is unfinished. Play resets camera, player, per-round
 * counters and music. OnDeath then offers a continue or calls OnGameOver, which reports analytics,
 * records the highscore and bingo, shows results, saves and clears the boost flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

    public static GameManager Instance;

    /// <summary>
    /// Carrot cost of each menu boost; a purchase is refused while the balance is below it.
    /// </summary>
    public const int HEADSTART_PRICE = 50;
    public const int TRAJECTORY_PRICE = 50;

    [Header("References")]
    public CameraController camera;
    public TestingParameters testingParameters;
    public PhysicsMaterial2D slopeMaterial;
    public PhysicsMaterial2D platformMaterial;
    public PlayerController player;
    public Vector3 playerStartPosition;

    [Header("Managers")]
	public GameObject musicManagerPrefab;
    public GameObject sfxManagerPrefab;
	public GameObject unitySocialManagerPrefab;
    public GameObject unityAutoTuneManagerPrefab;

    /// <summary>
    /// Each manager property reads that class's static Instance, so it is null until the manager
    /// exists; Awake relies on this to choose which prefabs to create.
    /// </summary>
    public UIManager UIManager
    {
        get
        {
            return global::UIManager.Instance;
        }
    }

	public MusicManager MusicManager
	{
		get
		{
			return global::MusicManager.Instance;
		}
	}

    public SfxManager SfxManager
    {
        get
        {
            return global::SfxManager.Instance;
        }
    }

	public UnitySocialManager UnitySocialManager
	{
		get
		{
			return global::UnitySocialManager.Instance;
		}
	}

    public UnityAutoTuneManager UnityAutoTuneManager
    {
        get
        {
            return global::UnityAutoTuneManager.Instance;
        }
    }

    /// <summary>
    /// Per-round bookkeeping, reset in Play_Coroutine and read by OnGameOver and the UI.
    /// carrotsAtRoundStart lets OnGameOver derive the carrots earned from the current balance.
    /// </summary>
    [HideInInspector] public int carrotsAtRoundStart;
    [HideInInspector] public int carrotsCollected;
    int continuePopupsShowed;
	[HideInInspector] public int lastContinuedAtScore;
	[HideInInspector] public int continuePrice;
    [HideInInspector] public bool usedContinue;
    [HideInInspector] public bool watchedAdToContinue;
    [HideInInspector] public bool isNewHighscore;
    [HideInInspector] public bool wasCarrotHoarderActiveForRound;

    /// <summary>
    /// Overwritten at every round start; the initial value only matters if OnGameOver runs before
    /// any Play.
    /// </summary>
    System.DateTime roundStartTime = System.DateTime.Now;

	public int Highscore
	{
		get
		{
			return PlayerDataManager.Instance.Highscore;
		}
	}

	/// <summary>
	/// The private flags below are written only by InitializeWorld, the purchase methods,
	/// Play_Coroutine, OnTutorialEnded and ResetGameParameters; the properties expose them
	/// read-only.
	/// </summary>
	bool isHeadStartActivated;
	public bool IsHeadStartActivated
	{
		get
		{
			return isHeadStartActivated;
		}
	}

	bool isTrajectoryActivated;
	public bool IsTrajectoryActivated
	{
		get
		{
			return isTrajectoryActivated;
		}
	}

	bool isMultiplayerActive;
	public bool IsMultiplayerActive
	{
		get
		{
			return isMultiplayerActive;
		}
	}

	bool isTutorialActive;
	public bool IsTutorialActive
	{
		get
		{
			return isTutorialActive;
		}
	}

    void Awake()
    {
        Instance = this;

        // Caps rendering at 60 frames per second and seeds Unity's Random from the current time,
        // so the sequence varies between launches.
        Application.targetFrameRate = 60;
        Random.InitState(System.DateTime.Now.GetHashCode());

		// Each manager prefab is instantiated only when no instance is found, so a manager already
		// present is not duplicated.
		if (MusicManager == null)
		{
			Instantiate(musicManagerPrefab);
		}

        if (SfxManager == null)
        {
            Instantiate(sfxManagerPrefab);
        }

		if (UnitySocialManager == null)
		{
			Instantiate(unitySocialManagerPrefab);
		}

        if (UnityAutoTuneManager == null)
        {
            Instantiate(unityAutoTuneManagerPrefab);
        }
    }

	void Start ()
	{
		// A first run resets saved data and reports to analytics; otherwise, data with a build
		// number below 11 goes through the migration below.
		if (PlayerDataManager.Instance.IsFirstRun)
		{
			PlayerDataManager.Instance.ResetData();
			AnalyticsManager.Instance.FirstRun();
		}
        // some transitional code to help demote unobtainable bunnies
		else if (PlayerDataManager.Instance.BuildNumber < 11)
		{
            List<BunniesManager.BunnyId> unobtainableIds = new List<BunniesManager.BunnyId>
            {
                BunniesManager.BunnyId.KUNGFUBUNNY,
                BunniesManager.BunnyId.DUMMYBUNNY,
                BunniesManager.BunnyId.BONEBUNNY,
                BunniesManager.BunnyId.MANIACBUNNY,
                BunniesManager.BunnyId.CLOWNBUNNY,
                BunniesManager.BunnyId.BADBUNNY,
                BunniesManager.BunnyId.ZOMBIEBUNNY,
                BunniesManager.BunnyId.ALIENBUNNY,
                BunniesManager.BunnyId.MIMEBUNNY,
                BunniesManager.BunnyId.SAMURAIBUNNY,
                BunniesManager.BunnyId.ROBOBUNNY,
                BunniesManager.BunnyId.GOTHBUNNY,
                BunniesManager.BunnyId.GROOVYBUNNY,
                BunniesManager.BunnyId.SAUDIGAMERBUNNY
            };

            // Revokes ownership of each listed bunny and falls back to FATBUNNY if the selected
            // bunny was one of them; setting BuildNumber to 12 takes the data out of the check for
            // a build below 11.
            foreach (BunniesManager.BunnyId unobtainableId in unobtainableIds)
            {
                PlayerDataManager.Instance.SetBunnyOwnership(unobtainableId, false);
            }

            if (unobtainableIds.Contains(BunniesManager.Instance.SelectedBunnyId))
            {
                BunniesManager.Instance.SelectBunny(BunniesManager.BunnyId.FATBUNNY);
            }

            PlayerDataManager.Instance.BuildNumber = 12;
		}

		// Social features are initialised only after the tutorial is done and only when the social
		// manager exists.
		if (UnitySocialManager.Instance != null && PlayerDataManager.Instance.TutorialCompleted)
		{
			UnitySocialManager.Instance.InitializeUnitySocial();
		}

		UIManager.HideAllUI(true);
		UIManager.ShowMainMenuUI(false);

		// The world is built here, so the tutorial round starts with Play(false) to avoid building
		// it a second time.
		InitializeWorld();
		if (!PlayerDataManager.Instance.TutorialCompleted)
		{
			Play(false);
		}

		MusicManager.StopMusic(MusicManager.MusicAudioId.AMBIENCE);
		MusicManager.StopMusic(MusicManager.MusicAudioId.GAMEMUSIC);
		MusicManager.PlayMusic(MusicManager.MusicAudioId.MENUMUSIC, 0f, false);

        // Debug overrides run after setup; infinite carrots sets the balance to 1000000 on every
        // start.
        if (DebugOptions.Instance.InfiniteCarrots)
        {
            PlayerDataManager.Instance.Carrots = 1000000;
        }

        if (DebugOptions.Instance.UnlockAllBunnies)
        {
            foreach (Bunny bunny in BunniesManager.Instance.bunnies)
            {
                PlayerDataManager.Instance.SetBunnyOwnership(bunny.bunnyId, true);
            }
        }
	}

    /// <summary>
    /// Any nonzero time scale, 0.5 for instance, becomes 0; only a scale of about 0 becomes 1.
    /// </summary>
    public void TogglePause()
    {
        if (Mathf.Approximately(Time.timeScale, 0))
        {
            Time.timeScale = 1;
        }
        else
        {
            Time.timeScale = 0;
        }
    }

	/// <summary>
	/// Picks a colour scheme and resets the world. The tutorial builds its own section and forces
	/// the trajectory aid on. A normal game generates a mountain and clears both boost flags, which
	/// also drops any boost bought before this call.
	/// </summary>
	public void InitializeWorld()
	{
		ThemeManager.Instance.ChooseNewColorScheme(true, false);
        WorldManager.Instance.Reset();
		if (!PlayerDataManager.Instance.TutorialCompleted)
		{
			WorldManager.Instance.SetupTutorialSection();

			isTutorialActive = true;
			isTrajectoryActivated = true;
			isHeadStartActivated = false;

			PlayerController.instance.SetTrajectoryLineOfSight(true);
		}
		else
		{
			WorldManager.Instance.GenerateMountain(true, -1);

			isTutorialActive = false;
			isHeadStartActivated = false;
			isTrajectoryActivated = false;

			PlayerController.instance.SetTrajectoryLineOfSight(false);
		}
	}

	public void Play (bool initializeWorld)
	{
        StartCoroutine(Play_Coroutine(initializeWorld));
    }

    /// <summary>
    /// Waits one frame before reading the multiplayer flag, so values set during the calling frame
    /// are seen.
    /// </summary>
    IEnumerator Play_Coroutine(bool initializeWorld)
    {
        // check if multiplayer is active
        yield return null;
        isMultiplayerActive = UnitySocialManager.IsMultiplayerChallengeActive;
        if (initializeWorld)
        {
            InitializeWorld();
        }

        // Camera and player are reset before the initial jump; control follows after 0.75 s in the
        // tutorial or 0.3 s otherwise.
        camera.ResetCamera();
		player.ResetPlayer();

		UIManager.ShowInGameUI(false);

        if (!PlayerDataManager.Instance.TutorialCompleted)
        {
            player.DoInitialJump();
            UIManager.ShowTutorialUI();
            EnablePlayerControl(0.75f);
        }
        else
        {
            player.DoInitialJump();
            EnablePlayerControl(0.3f);
        }

		// Snapshot of the round start for the duration and carrot counts in OnGameOver; continue
		// tracking restarts at zero.
		roundStartTime = System.DateTime.Now;
		carrotsAtRoundStart = PlayerDataManager.Instance.Carrots;
		continuePopupsShowed = 0;
		lastContinuedAtScore = 0;
		usedContinue = false;
		watchedAdToContinue = false;
        carrotsCollected = 0;

        // Read once per round; a later change to the challenge does not affect this value until
        // the next Play.
        wasCarrotHoarderActiveForRound = UnitySocialManager.IsCarrotHoarderChallengeActive;

        PlayerDataManager.Instance.RoundsPlayed++;

		MusicManager.StopMusic(MusicManager.MusicAudioId.MENUMUSIC);
		MusicManager.PlayMusic(MusicManager.MusicAudioId.GAMEMUSIC, 0f, false);
		MusicManager.PlayMusic(MusicManager.MusicAudioId.AMBIENCE, 0f, false);
	}

	/// <summary>
	/// A delay of zero, near zero or negative grants control at once; otherwise a coroutine sets it
	/// after that many scaled seconds.
	/// </summary>
	public void EnablePlayerControl(float delay = 0f)
	{
		if (Mathf.Approximately(delay, 0f) || delay < 0f)
		{
			player.isControllable = true;
		}
		else
		{
			StartCoroutine(EnablePlayerControl_Coroutine(delay));
		}
	}

	IEnumerator EnablePlayerControl_Coroutine(float delay)
	{
		yield return new WaitForSeconds(delay);

		player.isControllable = true;
	}

	/// <summary>
	/// Doubles with each revive: 0 revives cost 100, 1 costs 200 and 3 cost 800.
	/// </summary>
	public void SetContinuePrice()
	{
		continuePrice = 100 * (int)Mathf.Pow(2, player.timesRevived);
	}

	public void OnTutorialEnded()
	{
		isTutorialActive = false;
		isTrajectoryActivated = false;

		PlayerDataManager.Instance.TutorialCompleted = true;

		UIManager.HideAllUI(false);
		UIManager.ShowInGameUI(false);
	}

	/// <summary>
	/// Records the score at the time of the continue and whether an ad paid for it, for OnDeath and
	/// the UI to read.
	/// </summary>
	public void Continue(bool watchedAd = false)
	{
		player.Revive();

		usedContinue = true;
		watchedAdToContinue = watchedAd;
		lastContinuedAtScore = player.Score;
	}

    /// <summary>
    /// Input is cut first. In multiplayer, the result is reported and the round ends. A continue is
    /// offered only when the current mountain index exceeds 1; at index 1 or below, the round ends
    /// at once.
    /// </summary>
    public void OnDeath()
    {
		player.isControllable = false;

		if (isMultiplayerActive)
		{
			UnitySocialManager.Instance.OnMultiplayerChallengeEnded(player.Score, carrotsCollected);
			OnGameOver();
		}
		else if (WorldManager.Instance.IndexOfCurrentMountainInPlay > 1)
		{
            continuePopupsShowed++;
			UIManager.inGameUI.ShowContinuePopup(watchedAdToContinue);
		}
		else
		{
			OnGameOver();
		}
    }

    public void OnGameOver()
    {
        isNewHighscore = false;
        // Duration is measured from the last Play. Carrots earned is the balance now minus the
        // balance at round start, so carrots spent on a continue reduce it.
        float roundDurationInMinutes = (float)(System.DateTime.Now - roundStartTime).TotalMinutes;
        int carrotsEarned = PlayerDataManager.Instance.Carrots - carrotsAtRoundStart;

		AnalyticsManager.Instance.RoundPlayed(player.Score, carrotsCollected, carrotsEarned, roundDurationInMinutes, usedContinue, isHeadStartActivated, isTrajectoryActivated, player.SelectedBunny.bunnyName, player.NumHops, player.NumSuperHops);
		// Multiplayer rounds never set a highscore; isNewHighscore was cleared above, so it
		// reflects only this round.
		if (player.Score > PlayerDataManager.Instance.Highscore && !isMultiplayerActive)
		{
			AnalyticsManager.Instance.NewHighscore(player.Score, roundDurationInMinutes, usedContinue, player.timesRevived, isHeadStartActivated, isTrajectoryActivated);
			PlayerDataManager.Instance.Highscore = player.Score;

            isNewHighscore = true;
		}

        // Bingo is skipped in multiplayer or when disabled; the game over UI is shown only if no
        // bingo reward was shown instead.
        bool showedBingoReward = false;
        if (!DebugOptions.Instance.DisableBingo && !IsMultiplayerActive)
        {
            showedBingoReward = BingoSystemController.instance.CheckForNewMatches(player.SelectedBunny.bunnyId, player.Score, WorldManager.Instance.IndexOfCurrentMountainInPlay, carrotsCollected, player.NumHops, player.NumSuperHops);
        }

		if (!showedBingoReward)
		{
            UIManager.ShowGameOverUI(isNewHighscore, false);
		}

		// Saves after the highscore and bingo updates, then clears the boost flags so the next
		// round starts without boosts.
		PlayerDataManager.Instance.SaveData();

        ResetGameParameters();
    }

    private void ResetGameParameters()
    {
		isTrajectoryActivated = false;
		isHeadStartActivated = false;
    }

    public void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public void ResetHighscore()
    {
        PlayerPrefs.SetInt("Highscore", 0);
    }

    public void ReloadLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

	/// <summary>
	/// Refused when carrots are short or the boost is already active, so it is charged at most once
	/// per round; the head start is applied to the world immediately.
	/// </summary>
	public void OnHeadStartBoostPurchased()
	{
		if (PlayerDataManager.Instance.Carrots < HEADSTART_PRICE)
		{
			return;
		}

		if (isHeadStartActivated)
		{
			return;
		}

		isHeadStartActivated = true;

		WorldManager.Instance.ActivateHeadStart();

		// disable the animation
		UIManager.mainMenuUI.headstartBoost.GetComponent<Animator>().enabled = false;
		// Resetting the rotation leaves the boost icon upright wherever the stopped animation left
		// it.
		UIManager.mainMenuUI.headstartBoost.transform.localRotation = Quaternion.identity;

		// subtract the price
		PlayerDataManager.Instance.Carrots -= HEADSTART_PRICE;
		AnalyticsManager.Instance.CarrotsSpent(HEADSTART_PRICE, "headstart");
		UIManager.mainMenuUI.UpdateCarrotsText(true);
	}

	/// <summary>
	/// Same guards and price handling as the head start; this boost only sets the flag, and nothing
	/// in the world changes here.
	/// </summary>
	public void OnTrajectoryBoostPurchased()
	{
		if (PlayerDataManager.Instance.Carrots < TRAJECTORY_PRICE)
		{
			return;
		}

		if (isTrajectoryActivated)
		{
			return;
		}

		isTrajectoryActivated = true;

		// disable the animation
		UIManager.mainMenuUI.trajectoryBoost.GetComponent<Animator>().enabled = false;
		UIManager.mainMenuUI.trajectoryBoost.transform.localRotation = Quaternion.identity;

		// subtract the price
		PlayerDataManager.Instance.Carrots -= TRAJECTORY_PRICE;
		AnalyticsManager.Instance.CarrotsSpent(TRAJECTORY_PRICE, "trajectory");
		UIManager.mainMenuUI.UpdateCarrotsText(true);
	}

    /// <summary>
    /// Reselects FATBUNNY and refreshes the shop and bingo state before reloading the active scene.
    /// </summary>
    public void OnResetPlayerData()
    {
        BunniesManager.Instance.SelectBunny(BunniesManager.BunnyId.FATBUNNY);
        UIManager.Instance.shopUI.RefreshBunnyStates();

        BingoSystemController.instance.OnResetPlayerData();

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
