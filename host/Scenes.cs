// The game's two scenes, recreated in code with the objects the scripts reach and the values they need:
// "Splash" (index 0) and "MainScene" (index 1). Objects are created in the order their Awake needs.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static Host.Kit;
using BunnyId = BunniesManager.BunnyId;

namespace Host
{
    static class Scenes
    {
        public const int GroundLayer = 8;
        public const int WaterLayer = 4;
        public static readonly Vector3 PlayerStartPosition = new Vector3(-5f, 0.721f, 0f);

        // Platforms: 2 m long and 0.5 m thick before Mountain scales them. The bunny's box stands with its
        // centre 0.971 m above a platform's centre, as Mountain's jump solve assumes.
        const float PlatformLength = 2f, PlatformThickness = 0.5f;
        static readonly Vector2 BunnySize = new Vector2(1f, 2f * (0.971f - PlatformThickness / 2f));

        // The big carrot's burst: as many small carrots as it is worth.
        const int BigCarrotWorth = 5;

        public static void Register()
        {
            Headless.Player.SetLayerName(GroundLayer, "Ground");
            Headless.Player.AddSortingLayer("UIOverlay");
            Headless.Player.AddScene("Splash", BuildSplash);
            Headless.Player.AddScene("MainScene", () => new MainScene().Build());
        }

        static void BuildSplash()
        {
            GameObject splash = Obj("SplashManager", null, typeof(SplashManager));
            GameObject loading = Obj("Loading", splash.transform);
            Label("LoadingText", UI("LoadingCanvas", loading.transform).transform, "LOADING...");
            loading.SetActive(false);
            splash.GetComponent<SplashManager>().loadingGraphic = loading;
        }

        class MainScene
        {
            Transform canvas;
            GameManager game;
            PlayerController player;
            CameraController cameraController;
            readonly Dictionary<BunnyId, Bunny> bunnies = new Dictionary<BunnyId, Bunny>();
            Sprite hiddenSprite = Art("Hidden");

            public void Build()
            {
                Covers.Clear();
                BuildCamera();
                Obj("PlayerDataManager", null, typeof(PlayerDataManager));
                BuildDebugOptions();
                Obj("AnalyticsManager", null, typeof(AnalyticsManager));
                Obj("MonetizationManager", null, typeof(MonetizationManager));
                BuildPlayer();
                Obj("BunniesManager", null, typeof(BunniesManager)).GetComponent<BunniesManager>().bunnies = new List<Bunny>(bunnies.Values).ToArray();
                BackgroundMountainsManager background = BuildBackground();
                BuildTheme(background);
                BuildGameManager();
                BuildWorld();
                BuildPeakRewards();
                GameObject angels = Obj("RevivingAngels", null, typeof(RevivingAngels));
                Sprite(angels, Art("Angels", 2f, 2f));
                Animator(angels, Clip("Revive", (1.5f, "OnAnimationEnded")));
                BuildCanvas();
                Obj("ScreenshotTaker", null, typeof(ScreenshotTaker));
                Obj("ThemeChanger", null, typeof(ThemeChanger));
                Obj("BunnyChanger", null, typeof(BunnyChanger));
            }

            void BuildCamera()
            {
                GameObject camera = Obj("Main Camera", null, PlayerStartPosition + CameraController.DefaultDownhillOffsetFromBunny, typeof(Camera), typeof(CameraController));
                camera.tag = "MainCamera";
                camera.GetComponent<Camera>().orthographicSize = 16f;
                cameraController = camera.GetComponent<CameraController>();
            }

            void BuildDebugOptions()
            {
                // Ticked in the scene; they only hold in a development build.
                Obj("DebugOptions", null, typeof(DebugOptions)).GetComponent<DebugOptions>().ForceCarrotArcs = true;
            }

            void BuildPlayer()
            {
                GameObject go = Obj("Player", null, PlayerStartPosition, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(PlayerController));
                go.tag = "Player";
                go.GetComponent<Rigidbody2D>().gravityScale = 4f;
                go.GetComponent<BoxCollider2D>().size = BunnySize;
                player = go.GetComponent<PlayerController>();

                foreach (BunnyId id in Enum.GetValues(typeof(BunnyId)))
                {
                    string name = BunnyName(id);
                    GameObject root = Obj(name, go.transform, typeof(Bunny));
                    Bunny bunny = root.GetComponent<Bunny>();
                    bunny.bunnyId = id;
                    bunny.bunnyName = name;
                    bunny.sprite = Art(name.Replace(" ", ""), 1f, 1.4f);
                    GameObject body = Obj("Body", root.transform);
                    Sprite(body, bunny.sprite);
                    bunny.bunny = Animator(body);
                    GameObject outline = Obj("Outline", root.transform);
                    bunny.outline = Animator(outline);
                    Sprite(Obj("OutlineSprite", outline.transform), Art("Outline", 1.1f, 1.5f));
                    bunny.smack = Obj("Smack", root.transform);
                    Sprite(bunny.smack, Art("Smacked", 1.2f, 0.8f));
                    bunny.smack.SetActive(false);
                    GameObject voice = Obj("Voice", root.transform, typeof(BunnyAudio));
                    bunny.jumpAudio = voice.GetComponent<BunnyAudio>();
                    bunny.jumpAudio.audioSource = Audio(voice, name.Replace(" ", "") + "Voice", 0.6f);
                    bunny.jumpAudio.audioClips = new[] { bunny.jumpAudio.audioSource.clip };
                    root.SetActive(false);
                    bunnies[id] = bunny;
                }
            }

            BackgroundMountainsManager BuildBackground()
            {
                GameObject manager = Obj("BackgroundMountainsManager", null, typeof(BackgroundMountainsManager));
                var background = manager.GetComponent<BackgroundMountainsManager>();
                var mountains = new GameObject[4];
                for (int i = 0; i < mountains.Length; i++)
                {
                    mountains[i] = Obj("FarMountain" + i, manager.transform, new Vector3(-30f + 25f * i, 4f, 20f));
                    Sprite(mountains[i], Art("FarMountain", 24f, 10f));
                }
                background.backgroundMountains = mountains;
                GameObject targets = Obj("JumpTargets", manager.transform);
                var points = new[] { new Vector3(-2f, 0.5f), new Vector3(0f, 1.2f), new Vector3(2f, 0.5f) };
                background.jumpTargetTransforms = Array.ConvertAll(points, p => Obj("Target", targets.transform, p).transform);
                GameObject bunnyPrefab = Prefab("BackgroundBunny", typeof(SpriteRenderer), typeof(BackgroundBunny));
                bunnyPrefab.GetComponent<SpriteRenderer>().sprite = Art("BackgroundBunny", 0.4f, 0.5f);
                background.backgroundBunnyPrefab = bunnyPrefab;
                return background;
            }

            void BuildTheme(BackgroundMountainsManager background)
            {
                GameObject go = Obj("ThemeManager", null, typeof(ThemeManager));
                ThemeManager theme = go.GetComponent<ThemeManager>();
                theme.themeToLoad = ThemeManager.ThemeKey.DEFAULT;
                GameObject sky = Obj("Sky", null, new Vector3(0f, 0f, 50f), typeof(MeshRenderer));
                theme.skyMeshRenderers = new[] { sky.GetComponent<MeshRenderer>() };
                theme.farMountainSpriteRenderers = Array.ConvertAll(background.backgroundMountains, m => m.GetComponent<SpriteRenderer>());
                theme.nearMountainASpriteRenderers = NearMountain("NearMountainA", -20f);
                theme.nearMountainAFillSpriteRenderers = NearMountain("NearMountainAFill", -20f);
                theme.nearMountainBSpriteRenderers = NearMountain("NearMountainB", 0f);
                theme.nearMountainBFillSpriteRenderers = NearMountain("NearMountainBFill", 0f);
                theme.nearMountainCSpriteRenderers = NearMountain("NearMountainC", 20f);
                theme.nearMountainCFillSpriteRenderers = NearMountain("NearMountainCFill", 20f);
                theme.farMountainPropSpriteRenderers = NearMountain("FarMountainProp", 10f);
                theme.nearMountainPropSpriteRenderers = NearMountain("NearMountainProp", -10f);
                theme.skyMaterial = new Material(Shader.Find("Unlit/SkyGradient"));
                theme.farMountainMaterial = new Material(Shader.Find("Unlit/MountainGradient"));
                theme.nearMountainMaterial = new Material(Shader.Find("Unlit/MountainGradient"));
                theme.nearMountainFillMaterial = new Material(Shader.Find("Unlit/MountainGradient"));
                theme.WashingMachineSprite = Art("WashingMachine", 1.2f, 1.2f);
                theme.FightingDummySprite = Art("FightingDummy", 1f, 1.6f);
                theme.StoneBunnySprite = Art("StoneBunny", 1f, 1.4f);
                theme.SnowManSprite = Art("SnowMan", 1.2f, 1.8f);

                // The scene's own starting platform, under the bunny's start, left of the first mountain.
                GameObject start = Obj("StartingPlatform", null, new Vector3(-17f, -PlatformThickness / 2f, 0f), typeof(BoxCollider2D));
                start.layer = GroundLayer;
                start.GetComponent<BoxCollider2D>().size = new Vector2(30f, PlatformThickness);
                theme.startingPlatformBaseRenderer = Sprite(Obj("Base", start.transform), Art("StartingPlatformBase", 30f, 1f));
                theme.startingPlatformFillRenderer = Sprite(Obj("Fill", start.transform, new Vector3(0f, -10f, 0f)), Art("StartingPlatformFill", 30f, 20f));
                theme.startingPropSpriteRenderer = Sprite(Obj("StartingProp", null, new Vector3(-9f, 0.8f, 0f)), null);
            }

            SpriteRenderer[] NearMountain(string name, float x)
            {
                return new[] { Sprite(Obj(name, null, new Vector3(x, 0f, 10f)), Art(name, 30f, 12f)) };
            }

            void BuildGameManager()
            {
                GameObject go = Obj("GameManager", null, typeof(GameManager), typeof(TestingParameters));
                game = go.GetComponent<GameManager>();
                game.camera = cameraController;
                game.player = player;
                game.playerStartPosition = PlayerStartPosition;
                game.testingParameters = go.GetComponent<TestingParameters>();
                game.slopeMaterial = new PhysicsMaterial2D("Slope") { friction = 0.2f, bounciness = 0.6f };
                game.platformMaterial = new PhysicsMaterial2D("Platform") { friction = 0.4f, bounciness = 0f };

                GameObject music = Prefab("MusicManager", typeof(MusicManager));
                MusicManager musicManager = music.GetComponent<MusicManager>();
                musicManager.menuMusic = Track(music, "MenuMusic", 60f);
                musicManager.gameMusic = Track(music, "GameMusic", 90f);
                musicManager.ambience = Track(music, "Ambience", 30f);
                game.musicManagerPrefab = music;

                GameObject sfx = Prefab("SfxManager", typeof(SfxManager));
                var effects = new List<SfxAudio>();
                foreach (SfxManager.SfxAudioId id in Enum.GetValues(typeof(SfxManager.SfxAudioId)))
                {
                    if (id == SfxManager.SfxAudioId.NONE) continue;
                    bool waterfall = id == SfxManager.SfxAudioId.WATERFALL;
                    GameObject effect = Obj(id.ToString(), sfx.transform, typeof(SfxAudio));
                    SfxAudio audio = effect.GetComponent<SfxAudio>();
                    audio.id = id;
                    audio.audioSource = Audio(effect, id.ToString().Substring(0, 1) + id.ToString().Substring(1).ToLowerInvariant(), waterfall ? 3f : 0.5f, waterfall);
                    audio.audioClips = new[] { audio.audioSource.clip };
                    // The waterfall's loop is moved to each new waterfall by its controller.
                    if (waterfall) effect.AddComponent<WaterfallSFXController>();
                    effects.Add(audio);
                }
                sfx.GetComponent<SfxManager>().sfxList = effects.ToArray();
                game.sfxManagerPrefab = sfx;

                game.unitySocialManagerPrefab = Prefab("UnitySocialManager", typeof(UnitySocialManager));
                game.unityAutoTuneManagerPrefab = Prefab("UnityAutoTuneManager", typeof(UnityAutoTuneManager));
            }

            static GameAudio Track(GameObject manager, string name, float length)
            {
                GameObject track = Obj(name, manager.transform, typeof(GameAudio));
                GameAudio audio = track.GetComponent<GameAudio>();
                audio.audioSource = Audio(track, name, length, true);
                audio.audioClips = new[] { audio.audioSource.clip };
                return audio;
            }

            void BuildWorld()
            {
                GameObject container = Obj("TerrainContainer", null);
                GameObject illustratorObject = Obj("TerrainIllustrator", null, typeof(TerrainIllustrator));
                TerrainIllustrator illustrator = illustratorObject.GetComponent<TerrainIllustrator>();
                illustrator.material = new Material(Shader.Find("Unlit/TerrainIllustratorShader"));
                illustrator.terrainContainer = container;
                illustrator.illustrationLayerPrefab = Prefab("IllustrationLayer");

                WorldManager world = Obj("WorldManager", null, typeof(WorldManager)).GetComponent<WorldManager>();
                world.terrainContainer = container;
                world.terrainContainerPrefab = Prefab("TerrainContainer");
                world.camera = cameraController.GetComponent<Camera>();

                GameObject platform = Prefab("Platform", typeof(BoxCollider2D));
                platform.layer = GroundLayer;
                platform.GetComponent<BoxCollider2D>().size = new Vector2(PlatformLength, PlatformThickness);
                platform.GetComponent<BoxCollider2D>().sharedMaterial = game.platformMaterial;
                world.platformPrefab = platform;

                GameObject smallCarrot = Prefab("SmallCarrot");
                GameObject pivot = Obj("Pivot", smallCarrot.transform);
                GameObject carrot = Obj("Carrot", pivot.transform, typeof(BoxCollider2D), typeof(SmallCarrotController));
                carrot.GetComponent<BoxCollider2D>().isTrigger = true;
                carrot.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 1f);
                Sprite(carrot, Art("Carrot", 0.6f, 1f));
                Set(carrot.GetComponent<SmallCarrotController>(), "sparklyParticleSystem", Obj("Sparkles", carrot.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
                world.smallCarrotPrefab = smallCarrot;

                GameObject bigCarrot = Prefab("BigCarrot");
                world.bigCarrotBase = Obj("Base", bigCarrot.transform, new Vector3(0f, -0.5f, 0f));
                Sprite(world.bigCarrotBase, Art("CarrotBase", 1.6f, 0.4f));
                GameObject big = Obj("Carrot", bigCarrot.transform, typeof(BoxCollider2D), typeof(BigCarrotController));
                big.GetComponent<BoxCollider2D>().isTrigger = true;
                big.GetComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.6f);
                BigCarrotController bigController = big.GetComponent<BigCarrotController>();
                Set(bigController, "value", BigCarrotWorth);
                Set(bigController, "bigCarrotSprites", new[] { Sprite(big, Art("BigCarrot", 1.2f, 1.6f)) });
                ParticleSystem burst = Obj("SmallCarrots", big.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
                burst.burstCount = BigCarrotWorth;
                Set(bigController, "smallCarrotParticleSystem", burst);
                Set(bigController, "confettiParticleSystem", Obj("Confetti", big.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
                world.bigCarrotPrefab = bigCarrot;

                GameObject waterfall = Prefab("Waterfall", typeof(BoxCollider2D));
                waterfall.layer = WaterLayer;
                waterfall.transform.position = new Vector3(0f, 0f, 1f);
                waterfall.GetComponent<BoxCollider2D>().isTrigger = true;
                Obj("Foam", waterfall.transform, typeof(ParticleSystem));
                world.waterfallPrefab = waterfall;

                world.bushPrefab = DecorationPrefab("Bush", DecorationType.Bush, 1.6f, 1f);
                world.grass1Prefab = DecorationPrefab("Grass1", DecorationType.Grass1, 0.8f, 0.5f);
                world.grass2Prefab = DecorationPrefab("Grass2", DecorationType.Grass2, 0.9f, 0.55f);
                world.springPrefab = Prefab("Spring");
                Sprite(world.springPrefab, Art("Spring", 1.2f, 1f));
                world.bigDirtPatchPrefab = Prefab("BigDirtPatch");
                world.bigDirtPatchPrefab.transform.position = new Vector3(0f, 0f, -6f);
                Sprite(world.bigDirtPatchPrefab, Art("BigDirtPatch", 0.6f, 0.6f));
                world.smallDirtPatchPrefab = Prefab("SmallDirtPatch");
                world.smallDirtPatchPrefab.transform.position = new Vector3(0f, 0f, -6f);
                Sprite(world.smallDirtPatchPrefab, Art("SmallDirtPatch", 0.35f, 0.35f));
                world.propPrefab = Prefab("Prop");
                Sprite(world.propPrefab, null);

                GameObject sign = Prefab("MountainSign", typeof(MountainSign));
                Sprite(sign, Art("MountainSign", 1.4f, 1.6f));
                MountainSign mountainSign = sign.GetComponent<MountainSign>();
                mountainSign.numberText = Label("Number", sign.transform);
                mountainSign.raisedFlag = Obj("Flag", sign.transform);
                Animator(mountainSign.raisedFlag);
                mountainSign.raisedFlag.SetActive(false);
                Set(world, "mountainSign", sign);

                GameObject flag = Prefab("FlagPole", typeof(FlagPole));
                Sprite(flag, Art("FlagPole", 0.4f, 3f));
                Animator(flag).enabled = false;
                Set(world, "flagPole", flag);
            }

            static GameObject DecorationPrefab(string name, DecorationType type, float width, float height)
            {
                GameObject prefab = Prefab(name, typeof(Decoration));
                Sprite(prefab, Art(name, width, height));
                Decoration decoration = prefab.GetComponent<Decoration>();
                decoration.decorationType = type;
                decoration.decorationOutline = Obj("Outline", prefab.transform, new Vector3(0f, 0f, 0.1f));
                Sprite(decoration.decorationOutline, Art(name + "Outline", width, height));
                return prefab;
            }

            void BuildPeakRewards()
            {
                PeakRewardsManager rewards = Obj("PeakRewardsManager", null, typeof(PeakRewardsManager)).GetComponent<PeakRewardsManager>();
                rewards.mountainIndices = new[] { 3, 5, 8 };
                rewards.rewardBunnies = new[] { bunnies[BunnyId.GHOSTBUNNY], bunnies[BunnyId.ASTROBUNNY], bunnies[BunnyId.CAVEBUNNY] };
            }

            // ---- the canvas and its screens ----

            void BuildCanvas()
            {
                canvas = UI("Canvas", null).transform;
                UI("JumpButton", canvas, typeof(JumpButtonController));
                UIManager manager = UI("UIManager", canvas).AddComponent<UIManager>();
                manager.mainMenuUI = BuildMainMenu();
                manager.inGameUI = BuildInGame();
                manager.gameOverUI = BuildGameOver();
                manager.settingsUI = BuildSettings();
                manager.creditsUI = BuildCredits();
                manager.bingoUI = BuildBingo();
                manager.peakRewardUI = BuildPeakReward();
                manager.tutorialUI = BuildTutorial();
                manager.shopUI = BuildShop();

                BingoSystemController bingo = Obj("BingoSystemController", null, typeof(BingoSystemController)).GetComponent<BingoSystemController>();
                Set(bingo, "bingoBunnies", new[] { bunnies[BunnyId.BOSSBUNNY], bunnies[BunnyId.GLADIATORBUNNY] });
                BuildGift(manager.mainMenuUI);
                BuildTools();
            }

            MainMenuUIController BuildMainMenu()
            {
                GameObject screen = UI("MainMenu", canvas, typeof(MainMenuUIController));
                MainMenuUIController menu = screen.GetComponent<MainMenuUIController>();
                menu.animator = ScreenAnimator(screen,
                    Clip("ShowSlide", (0.25f, "EnableInput")),
                    Clip("HideSlide", (0f, "DisableInput"), (0.25f, "Disable")),
                    Clip("ShowPopup"),
                    Clip("HidePopup", (0.25f, "DisablePopups")));
                menu.inputBlocker = Rect("InputBlocker", screen.transform, false);
                menu.carrotsText = Label("CarrotsText", screen.transform, "0");
                menu.carrotIcon = Animator(UI("CarrotIcon", screen.transform));

                Button("PlayButton", screen.transform, () => GameManager.Instance.Play(false));
                Button("ShopButton", screen.transform, () => UIManager.Instance.ShowShopUI());
                Button("SettingsButton", screen.transform, () => UIManager.Instance.ShowSettingsUI(true));
                menu.rewardsButton = Button("BingoButton", screen.transform, () => UIManager.Instance.ShowBingoUI(true, false)).gameObject;
                menu.feedbackButton = Button("FeedbackRewardButton", screen.transform, menu.OnFeedbackButtonClicked).gameObject;
                // The social service's own overlay is played by the host's commands.
                menu.multiplayerButton = Button("MultiplayerButton", screen.transform).gameObject;

                menu.mainMenuPopups = Rect("MainMenuPopups", screen.transform);
                menu.trajectoryPopup = Popup(menu.mainMenuPopups, "TrajectoryPopup", "TRAJECTORY: SEE WHERE YOUR JUMP LANDS. 50 CARROTS");
                Button("BuyTrajectoryButton", menu.trajectoryPopup, () => menu.OnBuyBoostClick(menu.trajectoryPopup.gameObject));
                Button("CloseTrajectoryPopupButton", menu.trajectoryPopup, menu.HidePopup);
                menu.headstartPopup = Popup(menu.mainMenuPopups, "HeadstartPopup", "HEAD START: SPRING TO YOUR CHECKPOINT. 50 CARROTS");
                Button("BuyHeadstartButton", menu.headstartPopup, () => menu.OnBuyBoostClick(menu.headstartPopup.gameObject));
                Button("CloseHeadstartPopupButton", menu.headstartPopup, menu.HidePopup);
                menu.getCarrotsPopup = Popup(menu.mainMenuPopups, "GetCarrotsPopup", "NOT ENOUGH CARROTS");
                Button("CloseGetCarrotsPopupButton", menu.getCarrotsPopup, menu.HidePopup);
                menu.powerupAlreadyActivatedPopup = Popup(menu.mainMenuPopups, "PowerupAlreadyActivatedPopup", "ALREADY ACTIVE FOR THE NEXT ROUND");
                Button("ClosePowerupPopupButton", menu.powerupAlreadyActivatedPopup, menu.HidePopup);
                menu.popups = new[] { menu.trajectoryPopup, menu.headstartPopup, menu.getCarrotsPopup, menu.powerupAlreadyActivatedPopup };

                menu.trajectoryBoost = Boost(screen.transform, "TrajectoryBoostButton", () => menu.ShowPopup(menu.trajectoryPopup.gameObject));
                menu.trajectoryDisabledButton = Rect("TrajectoryDisabledButton", screen.transform, false).gameObject;
                menu.headstartBoost = Boost(screen.transform, "HeadstartBoostButton", () => menu.ShowPopup(menu.headstartPopup.gameObject));
                menu.headstartDisabledButton = Rect("HeadstartDisabledButton", screen.transform, false).gameObject;
                return menu;
            }

            static GameObject Boost(Transform parent, string name, UnityAction onClick)
            {
                GameObject boost = Button(name, parent, onClick).gameObject;
                Animator(boost);
                return boost;
            }

            static RectTransform Popup(Transform parent, string name, string text)
            {
                RectTransform popup = Rect(name, parent);
                Label("Text", popup, text);
                return popup;
            }

            void BuildGift(MainMenuUIController menu)
            {
                GiftManager gift = Obj("GiftManager", null, typeof(GiftManager)).GetComponent<GiftManager>();
                gift.giftButton = Button("GiftButton", menu.transform, gift.OpenGift, menu.OnGiftCollect);
                gift.readyIcon = Animator(UI("GiftReady", gift.giftButton.transform));
                Label("ReadyText", gift.readyIcon.transform, "GIFT READY!");
                gift.disabledIcon = UI("GiftWaiting", gift.giftButton.transform);
                gift.timer = UI("GiftTimer", gift.giftButton.transform);
                gift.timerText = Label("GiftTimerText", gift.timer.transform);
            }

            InGameUIController BuildInGame()
            {
                GameObject screen = UI("InGame", canvas, typeof(InGameUIController));
                InGameUIController inGame = screen.GetComponent<InGameUIController>();
                inGame.animator = ScreenAnimator(screen, Clip("ShowPopup"), Clip("HidePopup", (0.25f, "DisablePopups")));
                inGame.inputBlocker = Rect("InputBlocker", screen.transform, false);
                inGame.scoreContainer = UI("ScoreContainer", screen.transform);
                inGame.scoreText = Label("ScoreText", inGame.scoreContainer.transform, "0");
                inGame.multiplierText = Label("MultiplierText", inGame.scoreContainer.transform, "x 1");
                inGame.carrotsRectTransform = Rect("Carrots", screen.transform);
                inGame.carrotsRectTransform.position = new Vector3(1000f, 1850f, 0f);
                inGame.carrotsText = Label("CarrotsText", inGame.carrotsRectTransform, "0");
                inGame.carrotIcon = Animator(UI("CarrotIcon", inGame.carrotsRectTransform));

                inGame.inGamePopups = Rect("InGamePopups", screen.transform);
                inGame.continuePopup = Popup(inGame.inGamePopups, "ContinuePopup", "CONTINUE?");
                inGame.continueTimer = Label("ContinueTimer", inGame.continuePopup);
                inGame.continuePriceText = Label("ContinuePriceText", inGame.continuePopup);
                Button("BuyContinueButton", inGame.continuePopup, inGame.OnBuyContinueClick);
                inGame.videoAdButton = Button("WatchVideoButton", inGame.continuePopup, inGame.OnWatchVideoClick).GetComponent<Image>();
                inGame.videoAdDisabledButton = Rect("VideoAdDisabledButton", inGame.continuePopup, false).gameObject;
                Covers[inGame.videoAdButton.gameObject] = new[] { inGame.videoAdDisabledButton };
                Button("CancelContinueButton", inGame.continuePopup, inGame.OnCancelContinue);
                inGame.popups = new[] { inGame.continuePopup };
                return inGame;
            }

            GameOverUIController BuildGameOver()
            {
                GameObject screen = UI("GameOver", canvas, typeof(GameOverUIController));
                GameOverUIController gameOver = screen.GetComponent<GameOverUIController>();
                gameOver.animator = ScreenAnimator(screen);
                gameOver.inputBlocker = Rect("InputBlocker", screen.transform, false);
                gameOver.scoreText = Label("ScoreText", screen.transform);
                gameOver.carrotsText = Label("CarrotsEarnedText", screen.transform);
                gameOver.highscoreText = Label("HighscoreText", screen.transform);
                gameOver.newHighscoreImage = Picture("NewHighscoreImage", screen.transform);
                Label("Text", gameOver.newHighscoreImage.transform, "NEW HIGHSCORE!");
                Button("RetryButton", screen.transform, () => GameManager.Instance.Play(true));
                Button("HomeButton", screen.transform, () => GameManager.Instance.LoadScene("MainScene"));
                Button("GameOverBingoButton", screen.transform, gameOver.OnBingoButtonClicked);

                GameObject profile = UI("Profile", screen.transform, typeof(ProfileManager));
                ProfileManager profileManager = profile.GetComponent<ProfileManager>();
                profileManager.profileNameField = UI("ProfileNameField", profile.transform, typeof(InputField)).GetComponent<InputField>();
                profileManager.submitButton = Button("SubmitButton", profile.transform, gameOver.OnProfileSubmitted);
                profileManager.profileInstancePrefab = Prefab("ProfileInstance", typeof(ProfileInstance));
                profileManager.gameOverText = Label("PlayerBestText", profile.transform);
                profileManager.leaderboardText = Label("LeaderboardText", profile.transform);
                UI("Leaderboard", profile.transform, typeof(LeaderboardManager)).GetComponent<LeaderboardManager>().profileManager = profileManager;
                gameOver.profileManager = profileManager;
                return gameOver;
            }

            SettingsUIController BuildSettings()
            {
                GameObject screen = UI("Settings", canvas, typeof(SettingsUIController));
                SettingsUIController settings = screen.GetComponent<SettingsUIController>();
                settings.animator = ScreenAnimator(screen);
                settings.inputBlocker = Rect("InputBlocker", screen.transform, false);
                Button("MusicButton", screen.transform, settings.ToggleMusicMute);
                settings.musicMuteIndicator = Picture("MusicMuteIndicator", screen.transform);
                Label("Text", settings.musicMuteIndicator.transform, "MUSIC OFF");
                Button("SoundButton", screen.transform, settings.ToggleSfxMute);
                settings.sfxMuteIndicator = Picture("SoundMuteIndicator", screen.transform);
                Label("Text", settings.sfxMuteIndicator.transform, "SOUND OFF");
                Button("SettingsFeedbackButton", screen.transform, settings.OnFeedbackButtonClicked);
                Button("CreditsButton", screen.transform, () => UIManager.Instance.ShowCreditsUI(false));
                GameObject resetConfirmed = Button("ResetConfirmedButton", screen.transform, settings.OnResetProgressClick).gameObject;
                // Two covers over the reset button, each taken away by a click on it.
                GameObject areYouSure = Button("AreYouSureButton", screen.transform).gameObject;
                areYouSure.GetComponent<Button>().onClick.AddListener(() => areYouSure.SetActive(false));
                GameObject resetProgress = Button("ResetProgressButton", screen.transform).gameObject;
                resetProgress.GetComponent<Button>().onClick.AddListener(() => resetProgress.SetActive(false));
                Covers[resetConfirmed] = new[] { areYouSure, resetProgress };
                settings.resetConfirmation1 = resetProgress;
                settings.resetConfirmation2 = areYouSure;
                Button("SettingsBackButton", screen.transform, () => UIManager.Instance.ShowMainMenuUI(true));
                return settings;
            }

            CreditsUIController BuildCredits()
            {
                GameObject screen = UI("Credits", canvas, typeof(CreditsUIController));
                CreditsUIController credits = screen.GetComponent<CreditsUIController>();
                credits.animator = ScreenAnimator(screen);
                credits.inputBlocker = Rect("InputBlocker", screen.transform, false);
                Label("CreditsText", screen.transform, "MADE BY THE STUDIO TEAM. THANK YOU FOR PLAYING!");
                Button("CreditsBackButton", screen.transform, () => UIManager.Instance.ShowSettingsUI(false));
                return credits;
            }

            BingoUIController BuildBingo()
            {
                GameObject screen = UI("Bingo", canvas, typeof(BingoUIController));
                BingoUIController bingo = screen.GetComponent<BingoUIController>();
                ScreenAnimator(screen,
                    Clip("Stamp", (0.3f, "OnStampCameIntoContactWithTile")),
                    Clip("PlayRewardAnimation", (1f, "OnOldBingoCardHidden"), (2f, "OnOldRewardHidden"), (3f, "OnNewBingoCardShown")));
                var tiles = new GameObject[9];
                for (int i = 0; i < 9; i++)
                {
                    tiles[i] = UI("Tile" + i, screen.transform);
                    tiles[i].transform.position = new Vector3(300f + 240f * (i % 3), 1400f - 240f * (i / 3), 0f);
                    UI("Content", tiles[i].transform);
                    Picture("StampRing", tiles[i].transform, Art("Stamp")).gameObject.SetActive(false);
                }
                bingo.tiles = tiles;
                bingo.anyLowerTile = (RectTransform)tiles[7].transform;
                bingo.stampParent = UI("Stamp", screen.transform);
                bingo.stampParent.transform.position = new Vector3(540f, 1000f, 0f);
                bingo.BingoBuySkinTile = TilePrefab("BingoBuySkinTile", false);
                bingo.BingoCarrotsTile = TilePrefab("BingoCarrotsTile", true, false);
                bingo.BingoHopsAndSkinTile = TilePrefab("BingoHopsAndSkinTile", true);
                bingo.BingoMountainTile = TilePrefab("BingoMountainTile", true, false);
                bingo.BingoSkinAndCarrotsTile = TilePrefab("BingoSkinAndCarrotsTile", true);
                bingo.BingoSkinAndPointsTile = TilePrefab("BingoSkinAndPointsTile", true);
                bingo.BingoSuperHopsAndSkinTile = TilePrefab("BingoSuperHopsAndSkinTile", true);
                bingo.upperRewardBanner = Label("UpperRewardBanner", screen.transform);
                bingo.rewardImage = Picture("RewardImage", screen.transform);
                bingo.lowerRewardBanner = Label("LowerRewardBanner", screen.transform);
                bingo.carrotGroupSprite = Art("CarrotGroup");
                Set(bingo, "puffParticleSystem", Obj("Puff", screen.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
                bingo.inputBlocker = Rect("InputBlocker", screen.transform, false).gameObject;
                bingo.backButton = Button("BingoBackButton", screen.transform, bingo.OnExited).gameObject;
                return bingo;
            }

            // A tile's face: the condition's number, and the bunny it asks for where it has one.
            static GameObject TilePrefab(string name, bool hasText, bool hasImage = true)
            {
                GameObject prefab = Prefab(name, typeof(RectTransform), typeof(BingoUITileSetter));
                BingoUITileSetter setter = prefab.GetComponent<BingoUITileSetter>();
                if (hasText) Set(setter, "text", Label("Value", prefab.transform));
                if (hasImage) Set(setter, "image", Picture("Bunny", prefab.transform));
                return prefab;
            }

            PeakRewardUIController BuildPeakReward()
            {
                GameObject screen = UI("PeakReward", canvas, typeof(PeakRewardUIController));
                PeakRewardUIController peakReward = screen.GetComponent<PeakRewardUIController>();
                peakReward.animator = ScreenAnimator(screen);
                peakReward.inputBlocker = Rect("InputBlocker", screen.transform, false);
                Label("UnlockedText", screen.transform, "NEW BUNNY UNLOCKED!");
                peakReward.bunnyNameText = Label("BunnyNameText", screen.transform);
                Button("PeakRewardContinueButton", screen.transform, () => UIManager.Instance.ShowInGameUI(false));
                return peakReward;
            }

            TutorialUIController BuildTutorial()
            {
                GameObject screen = UI("Tutorial", canvas, typeof(TutorialUIController));
                TutorialUIController tutorial = screen.GetComponent<TutorialUIController>();
                tutorial.animator = Animator(screen, Clip("Show", (0.25f, "PlayTutorial")), Clip("Hide", (0.25f, "Disable")));
                Label("HoldText", screen.transform, "HOLD TO CHARGE YOUR JUMP ACROSS THE WATERFALL");
                tutorial.releaseIndicator = Rect("ReleaseIndicator", screen.transform, false);
                Label("ReleaseText", tutorial.releaseIndicator, "RELEASE!");
                return tutorial;
            }

            ShopUIController BuildShop()
            {
                GameObject screen = UI("Shop", canvas, typeof(ShopUIController));
                ShopUIController shop = screen.GetComponent<ShopUIController>();
                shop.animator = ScreenAnimator(screen, Clip("ShowPopup"), Clip("HidePopup", (0.25f, "DisablePopups")));
                shop.inputBlocker = Rect("InputBlocker", screen.transform, false);
                shop.carrotsText = Label("CarrotsText", screen.transform);
                shop.carrotIcon = Animator(UI("CarrotIcon", screen.transform));
                shop.hiddenSprite = hiddenSprite;
                shop.disabledTabTint = new Color32(160, 160, 160, 255);
                Button("ShopBackButton", screen.transform, () => UIManager.Instance.ShowMainMenuUI(true));

                RectTransform bunniesPanel = Rect("BunniesPanel", screen.transform);
                RectTransform carrotsPanel = Rect("CarrotsPanel", screen.transform);
                shop.shopPanels = new[] { bunniesPanel, carrotsPanel };
                shop.shopTabs_Enabled = new[] { Rect("BunniesTab", screen.transform), Rect("CarrotsTab", screen.transform) };
                shop.shopTabs_Disabled = new[]
                {
                    (RectTransform)Button("BunniesTabButton", screen.transform, () => shop.ShowPanel(0)).transform,
                    (RectTransform)Button("CarrotsTabButton", screen.transform, () => shop.ShowPanel(1)).transform,
                };

                var cards = new List<ShopBunnyController>();
                foreach (var offer in ShopOffers)
                    cards.Add(ShopBunny(bunniesPanel, offer.id, offer.category, offer.price, offer.mountain, offer.secret));
                shop.shopBunnies = cards.ToArray();

                GameObject watchAd = Button("WatchAdButton", carrotsPanel, shop.OnWatchVideoAdClick).gameObject;
                shop.videoAdDisabledButton = Rect("VideoAdDisabledButton", carrotsPanel, false).gameObject;
                Covers[watchAd] = new[] { shop.videoAdDisabledButton };
                StoreButton("CarrotPack1Button", carrotsPanel, "carrotpack1");
                StoreButton("CarrotPack2Button", carrotsPanel, "carrotpack2");
                StoreButton("CarrotPack3Button", carrotsPanel, "carrotpack3");

                shop.shopPopupsContainer = Rect("ShopPopups", screen.transform);
                shop.shopBunnyPopup = Rect("ShopBunnyPopup", shop.shopPopupsContainer);
                shop.shopBunnyPopupText = Label("ShopBunnyPopupText", shop.shopBunnyPopup);
                shop.shopBunnyPopupPrice = Label("ShopBunnyPopupPrice", shop.shopBunnyPopup);
                Button("BuyBunnyButton", shop.shopBunnyPopup, shop.OnBuyBunnyClick);
                Button("CancelBuyBunnyButton", shop.shopBunnyPopup, shop.HidePopup);
                shop.getCarrotsPopup = Popup(shop.shopPopupsContainer, "ShopGetCarrotsPopup", "NOT ENOUGH CARROTS");
                Button("GetCarrotsButton", shop.getCarrotsPopup, shop.OnGetCarrotsClick);
                Button("CloseShopGetCarrotsButton", shop.getCarrotsPopup, shop.HidePopup);
                shop.mountainBunnyPopup = Popup(shop.shopPopupsContainer, "MountainBunnyPopup", "REACH THE PEAK OF MOUNTAIN");
                shop.mountainBunnyPopupNumber = Label("MountainBunnyPopupNumber", shop.mountainBunnyPopup);
                Button("CloseMountainBunnyPopupButton", shop.mountainBunnyPopup, shop.HidePopup);
                shop.bingoBunnyPopup = Popup(shop.shopPopupsContainer, "BingoBunnyPopup", "WIN IT AT BINGO");
                Button("CloseBingoBunnyPopupButton", shop.bingoBunnyPopup, shop.HidePopup);
                shop.premiumBunny1Popup = Popup(shop.shopPopupsContainer, "PremiumBunny1Popup", "A PREMIUM BUNNY");
                StoreButton("BuyPremiumBunnyButton", shop.premiumBunny1Popup, "premiumbunny1");
                Button("ClosePremiumBunny1PopupButton", shop.premiumBunny1Popup, shop.HidePopup);
                shop.premiumBunny2Popup = Popup(shop.shopPopupsContainer, "PremiumBunny2Popup", "VISIT OUR CHANNEL TO UNLOCK THIS BUNNY");
                Button("VisitChannelButton", shop.premiumBunny2Popup, shop.OnVisitElraTixClick);
                Button("ClosePremiumBunny2PopupButton", shop.premiumBunny2Popup, shop.HidePopup);
                shop.IAPWarningPopup = Popup(shop.shopPopupsContainer, "IAPWarningPopup", "THE STORE WILL ASK YOU TO CONFIRM");
                shop.IAPWarningContinueButton = (RectTransform)Button("IAPWarningContinueButton", shop.IAPWarningPopup, shop.HidePopup).transform;
                shop.popups = new[] { shop.shopBunnyPopup, shop.getCarrotsPopup, shop.mountainBunnyPopup, shop.bingoBunnyPopup, shop.premiumBunny1Popup, shop.premiumBunny2Popup, shop.IAPWarningPopup };
                return shop;
            }

            // What the shop offers: category, carrot price or mountain number, and whether it is secret.
            static readonly (BunnyId id, ShopBunnyController.Category category, int price, int mountain, bool secret)[] ShopOffers =
            {
                (BunnyId.FATBUNNY, ShopBunnyController.Category.FREE, 0, 0, false),
                (BunnyId.SPOOKYBUNNY, ShopBunnyController.Category.SHOP, 250, 0, false),
                (BunnyId.FROSTYBUNNY, ShopBunnyController.Category.SHOP, 300, 0, false),
                (BunnyId.PRINCESSBUNNY, ShopBunnyController.Category.SHOP, 400, 0, false),
                (BunnyId.POOBUNNY, ShopBunnyController.Category.SHOP, 500, 0, false),
                (BunnyId.SIRBUNNY, ShopBunnyController.Category.SHOP, 600, 0, false),
                (BunnyId.RETROBUNNY, ShopBunnyController.Category.SHOP, 750, 0, false),
                (BunnyId.SHINYBUNNY, ShopBunnyController.Category.SHOP, 1000, 0, false),
                (BunnyId.GHOSTBUNNY, ShopBunnyController.Category.MOUNTAIN, 0, 3, false),
                (BunnyId.ASTROBUNNY, ShopBunnyController.Category.MOUNTAIN, 0, 5, false),
                (BunnyId.CAVEBUNNY, ShopBunnyController.Category.MOUNTAIN, 0, 8, true),
                (BunnyId.BOSSBUNNY, ShopBunnyController.Category.BINGO, 0, 0, false),
                (BunnyId.GLADIATORBUNNY, ShopBunnyController.Category.BINGO, 0, 0, false),
                (BunnyId.GROOVYBUNNY, ShopBunnyController.Category.PREMIUM1, 0, 0, false),
                (BunnyId.ELRATIXBUNNY, ShopBunnyController.Category.PREMIUM2, 0, 0, false),
            };

            ShopBunnyController ShopBunny(Transform panel, BunnyId id, ShopBunnyController.Category category, int price, int mountain, bool secret)
            {
                Button button = Button(id.ToString(), panel);
                ShopBunnyController card = button.gameObject.AddComponent<ShopBunnyController>();
                button.onClick.AddListener(card.OnClick);
                card.bunnyId = id;
                card.category = category;
                card.carrotPrice = price;
                card.mountainUnlockedAt = mountain;
                card.secret = secret;
                card.selectionTint = new Color(1f, 0.85f, 0.3f);
                card.background = button.GetComponent<Image>();
                card.bunnySprite = Picture("Sprite", button.transform, bunnies[id].sprite);
                card.nameText = Label("Name", button.transform);
                card.priceBox = Rect("PriceBox", button.transform);
                card.priceText = Label("Price", card.priceBox);
                card.carrotIcon = Picture("CarrotIcon", card.priceBox);
                card.platformBox = Rect("Owned", button.transform);
                Label("OwnedText", card.platformBox, "OWNED");
                return card;
            }

            // A purchase button: the store is asked for the product and answers through its events.
            static void StoreButton(string name, Transform parent, string product)
            {
                Button button = Button(name, parent);
                IAPButton store = button.gameObject.AddComponent<IAPButton>();
                store.productId = product;
                store.onPurchaseFailed.AddListener(p => MonetizationManager.Instance.OnPurchaseFailed(p));
                button.onClick.AddListener(store.Purchase);
            }

            // The developers' tools: the testing panel and what it holds, and the trailer toggles.
            void BuildTools()
            {
                TestingParameters testing = game.testingParameters;
                Button("TestingUIToggleButton", canvas, testing.ToggleTestingUI);
                testing.TestingUIPanel = UI("TestingUIPanel", canvas);
                Transform panel = testing.TestingUIPanel.transform;
                testing.SlopeFrictionField = Field("SlopeFrictionField", panel);
                testing.SlopeBounceField = Field("SlopeBounceField", panel);
                testing.PlatformFrictionField = Field("PlatformFrictionField", panel);
                testing.PlatformBounceField = Field("PlatformBounceField", panel);
                testing.MinAngleField = Field("MinAngleField", panel);
                testing.MaxAngleField = Field("MaxAngleField", panel);
                testing.GravityField = Field("GravityField", panel);
                Button("PauseButton", panel, game.TogglePause);
                Button("ResetHighscoreButton", panel, game.ResetHighscore);
                Button("ReloadLevelButton", panel, game.ReloadLevel);
                DebugUIManager debug = UI("DebugUIManager", panel, typeof(DebugUIManager)).GetComponent<DebugUIManager>();
                debug.debugText = Label("DebugText", debug.transform);
                Button("ClearDebugTextButton", panel, debug.Clear);
                TrailerSceneManager trailer = Obj("TrailerSceneManager", null, typeof(TrailerSceneManager)).GetComponent<TrailerSceneManager>();
                Button("TrailerBunnyButton", panel, trailer.ToggleBunny);
                Button("TrailerThemeButton", panel, trailer.ToggleTheme);
                Button("TrailerInGameButton", panel, trailer.ToggleInGameUI);
                Button("TrailerMenuButton", panel, trailer.ToggleMainMenuUI);
            }

            static InputField Field(string name, Transform parent)
            {
                return UI(name, parent, typeof(InputField)).GetComponent<InputField>();
            }
        }
    }
}
