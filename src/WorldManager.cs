/*
 * Builds and tracks a chain of mountains, works out which one the player is on, and turns landings
 * into scores and saved checkpoints. Reset (reached through InitializeWorld) clears the list and
 * rebuilds the terrain container; after that, SetupTutorialSection or GenerateMountain appends
 * mountains, each placed from the previous one's right anchor. A single waterfall object is moved
 * into the gap before each new mountain. Landing, revive and credit callbacks move
 * ArrayIndexOfCurrentMountainInPlay along the list. FixedUpdate adds a new mountain once the
 * player passes the last peak.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorldManager : MonoBehaviour
{
    // Fields
    public const float FIRST_PEAK_ZOOM_PERCENTAGE = -0.05f;
    public const float SECOND_PEAK_ZOOM_PERCENTAGE = -0.175f;
    public const float THIRD_PEAK_ZOOM_PERCENTAGE = -0.3f;
    private const float MIN_OFFSET_BETWEEN_MOUNTAINS = 3;
    private const float FIRST_MOUNTAIN_ELEVATION = 7.5f;
    private const float MOUNTAIN_ELEVATION_INCREMENT = 15f;
    /// <summary>
    /// Guards ActivateHeadStart so it runs only once between Reset calls.
    /// </summary>
    bool IsHeadStartActivated;
    public GameObject platformPrefab, terrainContainer,
        terrainContainerPrefab;
    public Camera camera;
    public GameObject smallCarrotPrefab, bigCarrotPrefab, bigCarrotBase, waterfallPrefab, bushPrefab, grass1Prefab, grass2Prefab,
        springPrefab, bigDirtPatchPrefab, smallDirtPatchPrefab, propPrefab;

    /// <summary>
    /// Set by a head start to the starting mountain minus one and added into
    /// IndexOfCurrentMountainInPlay; Reset sets it back to 0.
    /// </summary>
    private int multiplierOffset;
    private List<Mountain> mountains = new List<Mountain>();
    /// <summary>
    /// Position in the mountains list, not the mountain's own MountainIndex; tutorial mountains
    /// make the two differ.
    /// </summary>
    private int _arrayIndexOfCurrentMountainInPlay;
    private Vector3 positionOfCurrentPeak;
    /// <summary>
    /// One shared waterfall instance, repositioned for each new gap rather than created per gap.
    /// </summary>
    private GameObject waterfall;

    [SerializeField]
    private GameObject mountainSign;
    [SerializeField]
    private GameObject flagPole;

	private PoolManager poolManager;

    // Properties
    public static WorldManager Instance { get; private set; }

    public int ArrayIndexOfCurrentMountainInPlay
    {
        get { return _arrayIndexOfCurrentMountainInPlay; }
        // Assigning also rewrites the multiplier label, so the new value must already be a valid
        // list index when the list is non-empty; with an empty list it shows "x 1".
        set
        {
            _arrayIndexOfCurrentMountainInPlay = value;
            UIManager.Instance.inGameUI.multiplierText.text = "x " + (CurrentMountainInPlay != null ? CurrentMountainInPlay.MountainIndex + 1: 1).ToString();
        }
    }

    public int IndexOfCurrentMountainInPlay
    {
        // With multiplierOffset 2 and array index 1 this yields 1 + 2 + 1 = 4.
        get { return ArrayIndexOfCurrentMountainInPlay + multiplierOffset + 1; }
    }

    public Mountain CurrentMountainInPlay
    {
        // Null only while the list is empty; otherwise it indexes the list directly.
        get { return mountains.Count == 0 ? null : mountains[ArrayIndexOfCurrentMountainInPlay]; }
    }

    public Vector3 PositionOfCurrentPeak
    {
        get { return positionOfCurrentPeak; }
    }

    public List<Mountain> Mountains
    {
        get { return mountains; }
    }

    public GameObject Waterfall
    {
        get
        {
            // Created lazily under the terrain container, with its foam emission rate taken from
            // UnityAutoTuneManager.
            if (waterfall == null)
            {
                waterfall = GameObject.Instantiate(waterfallPrefab, terrainContainer.transform);
                var emission = waterfall.GetComponentInChildren<ParticleSystem>().emission;
                emission.rateOverTime = UnityAutoTuneManager.Instance.WaterfallFoamParticleSystemRate;
            }

            return waterfall;
        }
    }

    public GameObject MountainSign
    {
        get { return mountainSign; }
    }

    public GameObject FlagPole
    {
        get { return flagPole; }
    }

    // Methods
    private void Awake()
    {
        // Other scripts reach this object through Instance, so they depend on Awake having run
        // first.
        Instance = this;
        poolManager = new PoolManager();
    }

    public void Reset()
    {
        // Stops any running coroutines and resets the pool before the terrain they could touch is
        // destroyed.
        StopAllCoroutines();

        poolManager.Reset();

        // DestroyImmediate removes the old container and its children at once, before the
        // replacement is created and handed to TerrainIllustrator.
        DestroyImmediate(terrainContainer.gameObject);
        terrainContainer = GameObject.Instantiate(terrainContainerPrefab);
        terrainContainer.name = "TerrainContainer";
        TerrainIllustrator.Instance.terrainContainer = terrainContainer;
        TerrainIllustrator.Instance.InitializeIllustration();

        //Configure colors
        ConfigureColors();

        //Reset mountain and platform containers
        mountains.Clear();
        // Goes through the property, so the multiplier label is reset to "x 1" while the list is
        // empty.
        ArrayIndexOfCurrentMountainInPlay = 0;
        multiplierOffset = 0;
        IsHeadStartActivated = false;
    }

    public void InitializeWorld()
    {
        Reset();
    }

    public void SetupTutorialSection()
    {
        // Order matters: each CalculateNextMountainAnchor call reads the last mountain in the
        // list, so every mountain must be added before the next anchor is computed. The two
        // tutorial mountains use index -1 and the first normal one uses 0.
        Mountain tutorialMountain = new Mountain(Mountain.MountainType.Nub, -1, Vector3.zero);
        tutorialMountain.Generate(false);
        mountains.Add(tutorialMountain);

        Mountain secondMountain = new Mountain(Mountain.MountainType.Hill, -1, CalculateNextMountainAnchor());
        secondMountain.Generate(false);
        mountains.Add(secondMountain);

        Mountain thirdMountain = new Mountain(Mountain.MountainType.Normal, 0, CalculateNextMountainAnchor());
        thirdMountain.Generate(false);
        mountains.Add(thirdMountain);

        // Passing true instantiates a waterfall each time. The second call replaces the field's
        // reference, so later repositioning moves only the waterfall between the second and third
        // mountains.
        InsertWaterfall(tutorialMountain, secondMountain, true);
        InsertWaterfall(secondMountain, thirdMountain, true);
    }

    public void ConfigureColors()
    {
        // Tints the prefabs themselves, so only objects instantiated afterwards pick up the new
        // colours.
        ColorScheme colorScheme = ThemeManager.Instance.ColorScheme;

        bushPrefab.GetComponent<SpriteRenderer>().color = colorScheme.TerrainSecondColor;
        grass1Prefab.GetComponent<SpriteRenderer>().color = colorScheme.TerrainSecondColor;
        grass2Prefab.GetComponent<SpriteRenderer>().color = colorScheme.TerrainSecondColor;
        bigCarrotBase.GetComponent<SpriteRenderer>().color = colorScheme.TerrainSecondColor;

        bigDirtPatchPrefab.GetComponent<SpriteRenderer>().color = colorScheme.TerrainFourthColor;
        smallDirtPatchPrefab.GetComponent<SpriteRenderer>().color = colorScheme.TerrainFourthColor;
    }

    private void InsertWaterfall(Mountain leftMountain, Mountain rightMountain, bool instantiateNewWaterfall)
    {
        // Centres the waterfall in the gap. With a left right anchor x of 10 and a right left
        // anchor x of 16, it sits at x 13, 4.2 below the left mountain's right anchor, and its
        // collider is (16 − 10) × 0.8 = 4.8 wide.
        float desiredX = (leftMountain.RightAnchor.x + rightMountain.LeftAnchor.x) / 2f;
        Vector3 desiredWaterfallPosition = new Vector3(desiredX, leftMountain.RightAnchor.y - 4.2f,
            waterfallPrefab.transform.position.z);

        // With false, the Waterfall property is used, which reuses the existing instance or
        // creates one lazily.
        if (instantiateNewWaterfall)
        {
            this.waterfall = GameObject.Instantiate(waterfallPrefab, terrainContainer.transform);
            var emission = this.waterfall.GetComponentInChildren<ParticleSystem>().emission;
            emission.rateOverTime = UnityAutoTuneManager.Instance.WaterfallFoamParticleSystemRate;
        }

        Waterfall.transform.position = desiredWaterfallPosition;
        Waterfall.GetComponent<BoxCollider2D>().size = new Vector2((rightMountain.LeftAnchor.x - leftMountain.RightAnchor.x) * 0.8f, 10.7f);
        WaterfallSFXController.instance.OnWaterfallRepositioned(desiredWaterfallPosition);
    }

    public void GenerateMountain(bool generateImmediately = false, int index = -1)
    {
        bool generateFirstMountain = mountains.Count == 0;

        // The new mountain continues numbering from the last one in the list; a non-default index
        // overrides this, as the head start does.
        int indexOfMountainToCreate = generateFirstMountain ? 0 : mountains[mountains.Count - 1].MountainIndex + 1;

        if (index != -1)
        {
            indexOfMountainToCreate = index;
        }

        // Only the very first mountain of a world is a Hill, except in the carrot hoarder challenge.
        Mountain mountain = new Mountain(generateFirstMountain && !UnitySocialManager.IsCarrotHoarderChallengeActive ? Mountain.MountainType.Hill : Mountain.MountainType.Normal, indexOfMountainToCreate, CalculateNextMountainAnchor());

        //Instantiate every new platform at a position over the current mountain in play
        mountain.Generate(generateImmediately);

        //Add mountain to list
        mountains.Add(mountain);

        // Only later mountains have a gap to fill. The first mountain becomes the one in play
        // here, so the peak position and camera are set directly.
        if (!generateFirstMountain)
        {
            InsertWaterfall(mountains[mountains.Count - 2], mountains[mountains.Count - 1], false);
        }
        else
        {
            //Update peak anchor
            this.positionOfCurrentPeak = mountain.PeakPlatform.transform.position;

            //Update camera
            CameraController.Instance.OnNewMountainInPlay(CurrentMountainInPlay);
        }

        // In the carrot hoarder challenge, the waterfall is placed 7.15 beyond the new mountain's
        // right edge with a fixed collider size. This overrides the gap placement made just above.
        if (UnitySocialManager.IsCarrotHoarderChallengeActive == true)
        {
            var desiredWaterfallPosition = new Vector3(mountain.RightAnchor.x + 7.15f, mountain.RightAnchor.y - 4.2f, waterfallPrefab.transform.position.z);

            Waterfall.transform.position = desiredWaterfallPosition;
            Waterfall.GetComponent<BoxCollider2D>().size = new Vector2(11.440001f, 10.7f);
        }
    }

    /// <summary>
    /// The first anchor is (-2, 0, 0). Each later anchor keeps the previous mountain's right anchor
    /// y and adds a horizontal gap that grows with that mountain's MountainIndex.
    /// </summary>
    private Vector3 CalculateNextMountainAnchor()
    {
        if (mountains.Count == 0)
        {
            return new Vector3(-2, 0, 0);
        }

        Mountain lastGeneratedMountain = mountains[mountains.Count - 1];

        // The X and Y coordinates of our starting anchor
        Vector3 startingAnchor = lastGeneratedMountain.RightAnchor;

        // Generate the apex of the next mountain to be in a defined distance away from the mountain before it, and a modest height above that mountain too
        float minWidthRequiredForCarrots = CameraController.Instance.MinimumWidth -
            (Mountain.GetLengthOfPlatform(lastGeneratedMountain.EndingPlatform) + 2.5f + CameraController.DefaultDownhillOffsetFromBunny.x)
            * 0.67f;

        // After a tutorial mountain (index -1), only the minimum gap of 3 is used. Later tiers
        // take 20%, 33%, 67% or 80% of the room above that minimum; for index 2 with the width
        // above, that is 3 + 10.635 × 0.33 ≈ 6.51.
        if (lastGeneratedMountain.MountainIndex == -1)
        {
            startingAnchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS;
        }
        else if (lastGeneratedMountain.MountainIndex <= 0)
        {
            startingAnchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS + (minWidthRequiredForCarrots - MIN_OFFSET_BETWEEN_MOUNTAINS) * 0.2f;
        }
        else if (lastGeneratedMountain.MountainIndex <= 4)
        {
            startingAnchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS + (minWidthRequiredForCarrots - MIN_OFFSET_BETWEEN_MOUNTAINS) * 0.33f;
        }
        else if (lastGeneratedMountain.MountainIndex <= 7)
        {
            startingAnchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS + (minWidthRequiredForCarrots - MIN_OFFSET_BETWEEN_MOUNTAINS) * 0.67f;
        }
        else
        {
            startingAnchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS + (minWidthRequiredForCarrots - MIN_OFFSET_BETWEEN_MOUNTAINS) * 0.8f;
        }

        return startingAnchor;
    }

    public GameObject GetPlatformRelativeToThisPlatform(GameObject basePlatform, int offset)
    {
        // Looks in the current mountain first, then the next one. If basePlatform is in neither,
        // FindIndex returns -1, so the result is the next mountain's platform at offset − 1.
        var platforms = CurrentMountainInPlay.Platforms;

        // if the platform we're checking isn't in the current mountain, we search the next mountain for it
        if (!platforms.Contains(basePlatform))
        {
            // Requires a next mountain in the list whenever basePlatform is not on the current
            // one.
            platforms = mountains[ArrayIndexOfCurrentMountainInPlay + 1].Platforms;
        }

        int indexOfPlatform = platforms.FindIndex(platformToFind => platformToFind == basePlatform);

        int index = indexOfPlatform + offset;
        return index >= 0 && index < platforms.Count ? platforms[index] : null;
    }

    public GameObject GetStartingPlatformOfMountain(int mountainIndex)
    {
        return mountains[mountainIndex].StartingPlatform;
    }

    public GameObject GetPeakPlatformOfMountain(int mountainIndex)
    {
        return mountains[mountainIndex].PeakPlatform;
    }

    public void ActivateHeadStart()
    {
        // Checkpoints count two per mountain (start, then peak), so halving gives the mountain to
        // start on. For example, checkpoint 5 gives mountain 2 and offset 1.
        int startingMountain = Mathf.FloorToInt(PlayerDataManager.Instance.Checkpoint / 2f);

        if (!IsHeadStartActivated)
        {
            multiplierOffset = startingMountain - 1;
            GenerateMountain(true, multiplierOffset + 1);
            // mountains[1] is expected to be the mountain just generated, which holds when one
            // mountain already precedes it. An odd checkpoint means that mountain's peak was
            // reached before, so its big carrot is uprooted.
            mountains[0].PlantSpring();

            if (PlayerDataManager.Instance.Checkpoint % 2 == 1)
            {
                mountains[1].UprootBigCarrot();
            }

            IsHeadStartActivated = true;
            // Moves play onto the generated mountain and updates the peak position and camera to
            // match.
            ArrayIndexOfCurrentMountainInPlay++;
            OnNewMountainInPlay();
        }
    }

    public void LowerSpring()
    {
        mountains[0].LowerSpring();
    }

    public int CalculateScore(GameObject lastCreditedPlatform, GameObject lastPlatformLandedOn, out bool isSuperHop)
    {
        // Nub and Hill mountains never score.
        if (CurrentMountainInPlay.Type == Mountain.MountainType.Nub || CurrentMountainInPlay.Type == Mountain.MountainType.Hill)
        {
            isSuperHop = false;
            return 0;
        }

        // The first normal mountain right after a hill scores a flat 1, whatever the hop length.
        if (ArrayIndexOfCurrentMountainInPlay >= 1 && mountains[ArrayIndexOfCurrentMountainInPlay - 1].Type == Mountain.MountainType.Hill && CurrentMountainInPlay.Type == Mountain.MountainType.Normal)
        {
            isSuperHop = false;
            return 1;
        }

        int platformDifference = -1;
        if (CurrentMountainInPlay.Platforms.Contains(lastCreditedPlatform))
        {
            // Index differences are halved because landing spots sit every second entry in a
            // platform list, as GetNextFlatPlatform also assumes. Credited index 4 and landed
            // index 8 give 2; on mountain index 3 that scores 2 × 4 = 8.
            platformDifference = (CurrentMountainInPlay.Platforms.IndexOf(lastPlatformLandedOn) - CurrentMountainInPlay.Platforms.IndexOf(lastCreditedPlatform)) / 2;
        }
        else
        {
            var previousMountain = mountains[ArrayIndexOfCurrentMountainInPlay - 1];
            // For a hop across the gap, the credited index is made negative relative to the end of
            // the previous list. With 20 platforms, credited index 18 becomes −2, and landing at
            // index 2 gives (2 + 2) / 2 = 2.
            platformDifference = CurrentMountainInPlay.Platforms.IndexOf(lastPlatformLandedOn) - (previousMountain.Platforms.IndexOf(lastCreditedPlatform) - previousMountain.Platforms.Count);
            platformDifference /= 2;
        }

        // Any difference other than exactly 1 counts as a super hop.
        isSuperHop = platformDifference == 1 ? false : true;
        return platformDifference * (CurrentMountainInPlay.MountainIndex + 1);
    }

    public bool IsPlatformPeakOfCurrentMountain(GameObject platform)
    {
        return CurrentMountainInPlay.PeakPlatform == platform;
    }

    public void OnBunnyRevived(GameObject platformRevivedOn)
    {
        if (!CurrentMountainInPlay.Platforms.Contains(platformRevivedOn))
        {
            // Reviving on a platform outside the current mountain steps play back one mountain.
            ArrayIndexOfCurrentMountainInPlay--;
        }
    }

    public void OnBunnyLandedOnPlatform(GameObject platform)
    {
        // The check below means the bunny landed on the next mountain. This is because if the bunny landed on the current mountain, platform would be part of its list of platforms
        if (!CurrentMountainInPlay.Platforms.Contains(platform))
        {
            // Clamped so that landing beyond the last generated mountain cannot push the index
            // past the list.
            ArrayIndexOfCurrentMountainInPlay = Mathf.Clamp(ArrayIndexOfCurrentMountainInPlay + 1, 0, mountains.Count - 1);
            OnNewMountainInPlay();
        }

        // A start landing is worth checkpoint 2 × MountainIndex and a peak landing 2 ×
        // MountainIndex + 1, so mountain 3 gives 6 and 7. The saved checkpoint only rises, and
        // multiplayer never changes it.
        if (platform == CurrentMountainInPlay.StartingPlatform && !GameManager.Instance.IsMultiplayerActive)
        {
            int checkpoint = PlayerDataManager.Instance.Checkpoint;
            int potentialCheckpointForThisMountain = CurrentMountainInPlay.MountainIndex * 2;

            if (potentialCheckpointForThisMountain > checkpoint)
            {
                PlayerDataManager.Instance.Checkpoint = potentialCheckpointForThisMountain;
                CurrentMountainInPlay.MountainSign.RaiseFlag(true);
            }
        }

        if (platform == CurrentMountainInPlay.PeakPlatform && !GameManager.Instance.IsMultiplayerActive)
        {
            int checkpoint = PlayerDataManager.Instance.Checkpoint;
            int potentialCheckpointForThisMountain = CurrentMountainInPlay.MountainIndex * 2 + 1;

            if (potentialCheckpointForThisMountain > checkpoint)
            {
                PlayerDataManager.Instance.Checkpoint = potentialCheckpointForThisMountain;
                // Only normal mountains plant a flag pole; a hill has none.
                if (CurrentMountainInPlay.FlagPole != null)
                {
                    CurrentMountainInPlay.FlagPole.gameObject.SetActive(true);
                    CurrentMountainInPlay.FlagPole.Unfurl(true);
                }
            }

        }

        // In the carrot hoarder challenge, reaching the second-to-last platform of the current
        // mountain ends the round through OnDeath.
        if (UnitySocialManager.IsCarrotHoarderChallengeActive && platform == CurrentMountainInPlay.Platforms[CurrentMountainInPlay.Platforms.Count - 2])
        {
            GameManager.Instance.OnDeath();
        }
    }

    public void OnNewPlatformCredited(GameObject platform)
    {
        bool isOnNextMountain;
        // Targets the landing spot three hops ahead; carrots go to whichever mountain holds it.
        var nextPlatform = GetNextFlatPlatform(platform, out isOnNextMountain, 3);
        if (nextPlatform == null) return;

        if (isOnNextMountain == false)
        {
            this.CurrentMountainInPlay.AttemptToPlantCarrots(nextPlatform);
        }
        else if (mountains.Count > ArrayIndexOfCurrentMountainInPlay + 1)
        {
            mountains[ArrayIndexOfCurrentMountainInPlay + 1].AttemptToPlantCarrots(nextPlatform);
        }
    }

    private GameObject GetNextFlatPlatform(GameObject baseFlatPlatform, out bool isOnNextMountain, int offset = 1)
    {
        var platforms = CurrentMountainInPlay.Platforms;

        int indexOfPlatform = platforms.FindIndex(platformToFind => platformToFind == baseFlatPlatform);

        // offset counts landing spots, hence the doubling into list positions.
        int index = indexOfPlatform + offset * 2;

        isOnNextMountain = false;

        if (index >= 0 && index < platforms.Count)
        {
            var platform = platforms[index];
            isOnNextMountain = false;
            return platform;
        }

        int indexOfNextMountain = ArrayIndexOfCurrentMountainInPlay + 1;

        // if the mountain is the final mountain return null.
        if (indexOfNextMountain >= mountains.Count)
        {
            return null;
        }

        Mountain nextMountain = mountains[indexOfNextMountain];
        var nextMountainPlatforms = nextMountain.Platforms;

        // Overflow carries into the next mountain's list plus one. With 10 platforms, base index 8
        // and offset 3, position 14 misses and the next mountain's index 6 + 8 − 10 + 1 = 5 is
        // used.
        index = (offset * 2) + indexOfPlatform - platforms.Count + 1;
        if (index >= 0 && index < nextMountainPlatforms.Count)
        {
            var platform = nextMountainPlatforms[index];
            isOnNextMountain = true;
            return platform;
        }

        return null;
    }

    private void OnNewMountainInPlay()
    {
        //Update peak anchor
        this.positionOfCurrentPeak = CurrentMountainInPlay.PeakPlatform.transform.position;

        //Update camera
        CameraController.Instance.OnNewMountainInPlay(CurrentMountainInPlay);
    }

    private void FixedUpdate()
    {
        // Runs only while a mountain is in play, the player hasn't lost, the carrot hoarder round
        // is inactive and the last mountain still has a peak platform.
        if (CurrentMountainInPlay != null && !PlayerController.instance.Lost && GameManager.Instance.wasCarrotHoarderActiveForRound == false && mountains[mountains.Count - 1].PeakPlatform != null)
        {
            // Once the player passes the upper-right corner of the last mountain's peak, the next
            // mountain is generated ahead of them.
            if (PlayerController.instance.transform.position.x > Mountain.GetCornerOfPlatform(mountains[mountains.Count - 1].PeakPlatform, PlatformCorner.UpperRight).x)
            {
                //Remove the mountain before current mountain in play
                if (mountains.Count > 1)
                {
                    // Recycles the mountain before the last one but leaves its entry in the list,
                    // so existing array indices are unchanged.
                    mountains[mountains.Count - 2].Recycle();
                }

                GenerateMountain();
            }
        }
    }
}
