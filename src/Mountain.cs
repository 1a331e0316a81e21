using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages an actual mountain in the game environment. This mountain is used to support 
/// traversal until the bunny makes it to the next mountain in the levels.
/// </summary>
public class Mountain {

	/// <summary>
	/// Possible difficulties that the mountains can be. Mainly used to configure
	/// how various random numbers are distributed.
	/// </summary>
	private enum Difficulty {

		VeryEasy,
		Easy,
		Medium,
		Hard,
		VeryHard,
		Impossible

	}

	/// <summary>
	/// Possible types of mountains that are in the game.
	/// </summary>
	public enum MountainType {

		Normal,
		Initial,
		Nub,
		Hill
		
	}
	
	// Reusable constants
	public static readonly float DEFAULT_PLATFORM_LENGTH;
	public static readonly float DEFAULT_PLATFORM_WIDTH;
	public static readonly float INVERSE_DEFAULT_PLATFORM_LENGTH;
	public static readonly float INVERSE_DEFAULT_PLATFORM_WIDTH;
	public const float MIN_FLAT_PLATFORM_LENGTH = 2.5f; // Meters.
	public const float MAX_FLAT_PLATFORM_LENGTH = 6f; // Meters.
	public const float MIN_SLOPED_PLATFORM_ANGLE = 40f;
	public const float MAX_SLOPED_PLATFORM_ANGLE = 62.5f;
	
	public const float PEAK_SLOPE_LENGTH = 2.75f;
	public const float PEAK_SLOPE_ANGLE = 42f;
	public const float PEAK_PLATFORM_LENGTH = 6f;
	
	private const float WATERFALL_PIT_SIDE_PLATFORM_LENGTH = 20f;
	private const float INSTRUCTIONS_SIGN_PLATFORM_LENGTH = 6f;
	private const int FIRST_MOUNTAIN_ELEVATION = 4;
	private const float PEAK_SLOPE_PLATFORM_MIN_OFFSET_FROM_BOTTOM = 2f;

	private static readonly float BUSH_WIDTH;
	private static readonly float BUSH_HEIGHT;
	private static readonly float GRASS1_WIDTH;
	private static readonly float GRASS1_HEIGHT;
	private static readonly float GRASS2_WIDTH;
	private static readonly float GRASS2_HEIGHT;
	private const float BUSH_Y_OFFSET = -0.271795f;
	private const float GRASS1_Y_OFFSET = -0.143246f;
	private const float GRASS2_Y_OFFSET = -0.153998f;
	private const float CARROT_ARC_INFLATION = 0.54f;
	private const float BUSH_SQUASHED_Y_OFFSET = -0.596711f;
	private const float GRASS1_SQUASHED_Y_OFFSET = -0.310711f;
	private const float GRASS2_SQUASHED_Y_OFFSET = -0.384711f;
	
	private const float DECORATION_OFFSET_FROM_EDGES = 0.2f;
	private const float MIN_DECORATION_PADDING = 0.01f;
	private const float MAX_DECORATION_PADDING = 0.01f;

	private const float MIN_DIRT_PATCH_PAIR_ANGLE = 0f;
	private const float MAX_DIRT_PATCH_PAIR_ANGLE = 360f;
	private const float MIN_DIRT_PATCH_PAIR_DISTANCE = 0.5f;
	private const float MAX_DIRT_PATCH_PAIR_DISTANCE = 1f;
	private const float MIN_DIRT_PATCH_OFFSET = 2f;
	private const float MAX_DIRT_PATCH_OFFSET = 6f;
	private const float PEAK_DIRT_PATCH_MARGIN = 2.5f;
	private const float PEAK_DIRT_PATCH_PADDING = 1.5f;
	private const float MIN_WATERFALL_SIDE_DIRT_PATCH_ANGLE = 70f;
	private const float MAX_WATERFALL_SIDE_DIRT_PATCH_ANGLE = 90f;

	private const float CHANCE_OF_DIRT_PATCH_PAIR = 0.5f;
	private const float CHANCE_OF_CARROT = 0.67f;
	private const float CHANCE_OF_CARROT_ARC = 1f;

	private const float SMALL_CARROT_OFFSET = 0.6745f;
	private const float BIG_CARROT_OFFSET = 0.806137f;

	private const float DISTANCE_BETWEEN_CARROTS_IN_ARC = 2f;
	private const float CARROT_ARC_MARGIN_OF_ERROR = 0.01f;
	private const float CARROT_ARC_MAX_TIME_STEP = 0.01f;
	private const float CARROT_ARC_MIN_TIMESTEP = 0.001f;
	private const float CARROT_ARC_MAX_FLIP_FLOP_TIMES = 10f;
		
	private const int PLATFORM_OPTIMIZATION_YIELD = 10;
	private const float DIRT_PATCH_OPTIMIZATION_YIELD = 40f;
	private const float CHANCE_OF_PROP = 0.1f;

	// Mountain properties
	private List<GameObject> platforms = new List<GameObject>();
	private List<GameObject> bushes = new List<GameObject>();
	private List<GameObject> grass1s = new List<GameObject>();
	private List<GameObject> grass2s = new List<GameObject>();
	private List<GameObject> smallDirtPatches = new List<GameObject>();
	private List<GameObject> bigDirtPatches = new List<GameObject>();
	private List<GameObject> smallCarrots = new List<GameObject>();
	private GameObject bigCarrot;
	private List<Mesh> meshes = new List<Mesh>();

	// Various assets.
	private readonly Vector3 MOUNTAIN_SIGN_OFFSET = new Vector3(0f, 0.16f, 0f); // Offset from the center of the starting platform.
	private readonly Vector3 MOUNTAIN_SIGN_GRASS_OFFSET_1 = new Vector3(-0.75959f, -1.74791f);
	private readonly Vector3 MOUNTAIN_SIGN_GRASS_OFFSET_2 = new Vector3(-0.29559f, -1.693998f);
	private readonly Vector3 MOUNTAIN_SIGN_GRASS_OFFSET_3 = new Vector3(0f, -1.80291f);
	private readonly Vector3 MOUNTAIN_SIGN_GRASS_OFFSET_4 = new Vector3(0.33941f, -1.693998f);
	private readonly Vector3 MOUNTAIN_SIGN_GRASS_OFFSET_5 = new Vector3(0.81741f, -1.743246f);
	private List<GameObject> signGrassDecorations = new List<GameObject>(); // So we keep track of which grasses belong to the sign and move them along with it.
	private readonly Vector3 PROP_OFFSET = new Vector3(0f, 0.05f, 0f);
	private List<GameObject> props = new List<GameObject>();

	// Carrot arc required data structures
	private const int CARROT_ARC_BUFFER_SIZE = 20;
	private GameObject[] carrotArcGameObjectBuffer = new GameObject[CARROT_ARC_BUFFER_SIZE];
	private float[] carrotArcTimeBuffer = new float[CARROT_ARC_BUFFER_SIZE];

	// Various Bookkeeping members
	private MountainType type;
	private int mountainIndex; // First mountain is 0.
	private GameObject spring; // Null if not instantiated.
	private MountainSign mountainSign;
	private FlagPole flagPole;
	private int elevation;
	private Vector3 leftAnchor;
	private GameObject peakPlatform;
	private GameObject lastPlantedPlatform;
 	private PeakSkin skinReward; // Not null if the mountain is bestowing a reward on the player.
	private Difficulty difficulty;

	/// <summary>
	/// Static constructor used here only to grab all the references to the various constants used in this class.
	/// </summary>
	/// <exception cref="System.Exception">Thrown when the prefab doesn't contain the necessary components 
	/// anymore or it contains too many.</exception>
	static Mountain() {

		// Get references to the biggest constants.
		GameObject bushPrefab = WorldManager.Instance.bushPrefab;
		GameObject grass1Prefab = WorldManager.Instance.grass1Prefab;
		GameObject grass2Prefab = WorldManager.Instance.grass2Prefab;

		// Get references to the sprites as well, I need them for their bounding box.
		Sprite bushSprite = bushPrefab.GetComponent<SpriteRenderer>().sprite;
		Sprite grass1Sprite = grass1Prefab.GetComponent<SpriteRenderer>().sprite;
		Sprite grass2Sprite = grass2Prefab.GetComponent<SpriteRenderer>().sprite;

		BUSH_WIDTH = bushSprite.bounds.size.x;
		BUSH_HEIGHT = bushSprite.bounds.size.y;
		GRASS1_WIDTH = grass1Sprite.bounds.size.x;
		GRASS1_HEIGHT = grass1Sprite.bounds.size.y;
		GRASS2_WIDTH = grass2Sprite.bounds.size.x;
		GRASS2_HEIGHT = grass2Sprite.bounds.size.y;

		GameObject platformPrefab = WorldManager.Instance.platformPrefab;
		BoxCollider2D platformBoxCollider = platformPrefab.GetComponent<BoxCollider2D>();
		DEFAULT_PLATFORM_LENGTH = platformBoxCollider.size.x;
		DEFAULT_PLATFORM_WIDTH = platformBoxCollider.size.y;
		INVERSE_DEFAULT_PLATFORM_LENGTH = 1f / DEFAULT_PLATFORM_LENGTH;
		INVERSE_DEFAULT_PLATFORM_WIDTH = 1f / DEFAULT_PLATFORM_WIDTH;

	}
	
	/// <summary>
	/// Instantiates and prepares a mountain for generation, given its type and elevation.
	/// </summary>
	/// <param name="mountainType">Type of mountain (see <see cref="MountainType"/>.</param>
	/// <param name="mountainIndex">Index of the mountain's elevation.</param>
	/// <param name="leftAnchor">The anchor platform that this mountain generates itself to its right of.</param>
	public Mountain(MountainType mountainType, int mountainIndex, Vector3 leftAnchor) {

		this.type = mountainType;
		this.leftAnchor = leftAnchor;
		this.mountainIndex = mountainIndex;
		ConfigureDifficulty();
		ConfigureElevation();

	}
	
	/// <summary>
	/// Gets this mountain's remembered type.
	/// </summary>
	public MountainType Type {
		get {
			return type;
		}
	}

	/// <summary>
	/// Gets this mountain's index.
	/// </summary>
	public int MountainIndex {
		get {
			return mountainIndex;
		}
	}

	/// <summary>
	/// Gets this mountain's sign. This property is NOT guaranteed to be null. Check before using it.
	/// </summary>
	public MountainSign MountainSign {
		get {
			return mountainSign;
		}
	}

	/// <summary>
	/// Gets this mountain's flag. This property is NOT guaranteed to be null. Check before using it.
	/// </summary>
	public FlagPole FlagPole {
		get {
			return flagPole;
		}
	}

	/// <summary>
	/// The mountain will generate itself to the right of this left anchor. This is usually called the left anchor,
	/// and it refers to the upper left corner of the mountain's first platform.
	/// </summary>
	/// <value>The left anchor.</value>
	public Vector3 LeftAnchor {
		get {
			return leftAnchor;
		}
	}

	/// <summary>
	/// Gets the right anchor of the mountain. It's just the upper left corner of the mountain's rightmost platform.
	/// </summary>
	public Vector3 RightAnchor {
		get {
			// RightAnchor reads the second-to-last platform, the one before the trailing vertical
			// waterfall-side platform, and returns Vector3.zero until the platform list is filled.
			return IsGenerated ? GetCornerOfPlatform(platforms[platforms.Count - 2], PlatformCorner.UpperRight) : Vector3.zero;
		}
	}

	/// <summary>
	/// Gets this mountain's remembered starting platform.
	/// </summary>
	public GameObject StartingPlatform {
		get {
			if (!IsGenerated) {
				throw new System.Exception("Generate the mountain first ya stoop.");
			}
			// Index 1 is the starting platform; index 0 is the waterfall-pit side platform on
			// normal mountains or the long bunny start platform on initial and nub mountains.
			return platforms[1];
		}
	}
		
	/// <summary>
	/// Gets this mountain's remembered peak platform.
	/// </summary>
	public GameObject PeakPlatform {
		get {
			if (!IsGenerated) {
				throw new System.Exception("Generate the mountain first ya stoop.");
			}
			return peakPlatform;
		}
	}
	
	/// <summary>
	/// Gets the the peak platform's index.
	/// </summary>
	public int IndexOfPeakPlatform {
		get {
			if (!IsGenerated) {
				throw new System.Exception("Generate the mountain first ya stoop.");
			}
			return platforms.IndexOf(peakPlatform);
		}
	}

	/// <summary>
	/// Gets this mountain's remembered ending platform.
	/// </summary>
	public GameObject EndingPlatform {
		get {
			if (!IsGenerated) {
				throw new System.Exception("Generate the mountain first ya stoop.");
			}
			// On a nub the peak is the flat head platform, because a nub has no uphill, peak or
			// downhill run.
			return type == MountainType.Nub ? peakPlatform : platforms[platforms.Count - 2];
		}
	}
	
	/// <summary>
	/// Gets the platforms of the mountain.
	/// </summary>
	public List<GameObject> Platforms {
		get {
			return platforms;
		}
	}

	/// <summary>
	/// Gets the bushes of the mountain.
	/// </summary>
	public List<GameObject> Bushes {
		get {
			return bushes;
		}
	}
	
	/// <summary>
	/// Gets the grass1's of the mountain.
	/// </summary>
	public List<GameObject> Grass1s {
		get {
			return grass1s;
		}
	}
	
	/// <summary>
	/// Gets the grass2's of the mountain.
	/// </summary>
	public List<GameObject> Grass2s {
		get {
			return grass2s;
		}
	}
	
	/// <summary>
	/// Gets the small dirt patches of the mountain.
	/// </summary>
	public List<GameObject> SmallDirtPatches {
		get {
			return smallDirtPatches;
		}
	}
	
	/// <summary>
	/// Gets the big dirt patches of the mountain.
	/// </summary>
	public List<GameObject> BigDirtPatches {
		get {
			return bigDirtPatches;
		}
	}

	/// <summary>
	/// Gets the small carrots of the mountain.
	/// </summary>
	public List<GameObject> SmallCarrots {
		get {
			return smallCarrots;
		}
	}
	
	/// <summary>
	/// Get the props of the mountain.
	/// </summary>
	public List<GameObject> Props {
		get {
			return props;
		}
	}

	/// <summary>
	/// Gets the big carrot of the mountain.
	/// </summary>
	public GameObject BigCarrot {
		get {
			return bigCarrot;
		}
	}

	/// <summary>
	/// Gets the array of meshes that's used for lerping the mountain's hue.
	/// </summary>
	public List<Mesh> Meshes {
		get {
			return meshes;
		}
		set {
			meshes = value;
		}
	}

	/// <summary>
	/// Returns true if this mountain is going to be the first mountain that the player will be traversing.
	/// </summary>
	private bool IsFirstMountain {
		get {
			return mountainIndex == 0;
		}
	}
	
	/// <summary>
	/// Gets a boolean indicating if the mountain was generated yet.
	/// </summary>
	private bool IsGenerated {
		get {
			// Generation is judged only by a non-empty platform list, so a mountain counts as
			// generated as soon as its first platform is added, before decoration or dirt have
			// finished.
			return platforms.Count != 0 ? true : false;
		}
	}
	
	/// <summary>
	/// Gets the last generated platform.
	/// </summary>
	private GameObject LastGeneratedPlatform {
		get {
			return IsGenerated ? platforms[platforms.Count - 1] : null;
		}
	}

	/// <summary>
	/// Gets the skin reward that's being bestowed on the player.
	/// </summary>
	public PeakSkin SkinReward {
		get {
			return skinReward;
		}
	}

	/// <summary>
	/// Gets the factor that determines how heavily biased the slopes are towards the max angle.
	/// </summary>
	private float SlopeAngleBiasFactor {
		get {
			switch (difficulty) {
			
			case Difficulty.VeryEasy:
				return 2.5f;

			case Difficulty.Easy:
				return 1.5f;

			case Difficulty.Medium:
				return 1f;
			
			case Difficulty.Hard:
				return 0.75f;
			
			case Difficulty.VeryHard:
				return 0.5f;
				
			case Difficulty.Impossible:
				// Exponents below 1 push Random.value toward 1, so harder mountains get slope
				// angles closer to the maximum; 2.5 keeps them near the minimum.
				return 0.01f; 
			
			default:
				return 1f;
			
			}	
		}
	}

	/// <summary>
	/// This function determines what the difficulty of the mountain should be
	/// based off of its elevation.
	/// </summary>
	private void ConfigureDifficulty() {

		// Index 0 is VeryEasy, 1 to 2 Easy, 3 to 4 Medium, 5 to 7 Hard and everything beyond
		// VeryHard; Impossible is never chosen here.
		if (mountainIndex == 0) {
			
			difficulty = Difficulty.VeryEasy;
		
		} else if (mountainIndex <= 2) {
		
			difficulty = Difficulty.Easy;
	
		} else if (mountainIndex <= 4) {
			
			difficulty = Difficulty.Medium;
	
		} else if (mountainIndex <= 7) {
	
			difficulty = Difficulty.Hard;
	
		} else {
	
			difficulty = Difficulty.VeryHard;
		
		}

	}

	/// <summary>
	/// Use this to configure the elevation of the mountain depending on the level you're trying to create.
	/// </summary>
	private void ConfigureElevation() {

		// Configure the elevations depending on the current challenge.
		if (UnitySocialManager.IsCarrotHoarderChallengeActive) {
		
			elevation = 15;
		
		} else if (UnitySocialManager.IsRottenCarrotsChallengeActive) {
		
			elevation = 5;
		
		} else {

			// Indices 0 to 8 use a hand-tuned table; the table is not monotonic, for example index
			// 3 drops back to 7.
			if (mountainIndex < 9) {
			
				switch (mountainIndex) {
				
				case 0:
					elevation = FIRST_MOUNTAIN_ELEVATION;
					break;
				
				case 1:
					elevation = 7;
					break;
				
				case 2:
					elevation = 10;
					break;
				
				case 3:
					elevation = 7;
					break;
				
				case 4:
					elevation = 14;
					break;
					
				case 5:
					elevation = 16;
					break;
				
				case 6:
					elevation = 14;
					break;
				
				case 7:
					elevation = 18;
					break;
				
				case 8:
					elevation = 20;
					break;
				
				}

			} else {
			
				// This generates leftover mountains and it's important that it be consistency.
				elevation = (mountainIndex + 1) * 5;

			}

		}

	}
	
	/// <summary>
	/// Creates all the required terrain platforms, buffers, and populates them with unique carrots and geometry based
	/// on what the mountain type is.
	/// </summary>
	/// <param name="immediately">If set to <c>true</c> the mtn will generate instantly. Very bad for framerate.</param>
	/// <exception cref="System.Exception">Thrown when the mountain type isn't set properly before generation is called.</exception>
	public void Generate(bool immediately = false) {

		WorldManager.Instance.StartCoroutine(GenerateCoroutine(immediately));

	}
	
	private IEnumerator GenerateCoroutine(bool immediately) {
	
		// Clearing first keeps the generated check false while the platform list is refilled.
		platforms.Clear();

		switch (type) {
		
		case MountainType.Normal:			

			// The first mountain is always built in one pass, so the player has terrain under them
			// on the first frame.
			bool generateImmediately = mountainIndex == 0 || immediately;
			if (generateImmediately) {
			
				// This means it's the first mountain generation that we give to the player.
				yield return GenerateNormalMountain_Coroutine(true);

			} else {

				// Generate the mountain in the background.
				WorldManager.Instance.StartCoroutine(GenerateNormalMountain_Coroutine(false));

			}

			break;
		
		case MountainType.Initial:

			// Generate the mountain immediately.
			yield return GenerateNormalMountain_Coroutine(true);
			
			break;
		
		case MountainType.Nub:
			
			GenerateNub();
			
			break;
		
		case MountainType.Hill:

			GenerateHill();

			break;
		
		}

	}

	/// <summary>
	/// Generates a normal mountain.
	/// </summary>
	/// <param name="immediately">If set to <c>true</c> the mountain is immediately generated.
	/// Note that setting this to <c>false</c> won't actually trigger a coroutine().</param>
	/// <exception cref="System.Exception">Thrown when the mountain type isn't configured properly.</exception>
	private IEnumerator GenerateNormalMountain_Coroutine(bool immediately) {

		// Preliminary checks
		if (type != MountainType.Normal && type != MountainType.Initial) {

			// Nub and hill layouts use their own builders and have no peak run, so this builder
			// refuses them.
			throw new System.Exception("Mountain generation is not compatible with its type.");

		}
		
		// The 'toasty auto-tuner'.
		if (!GameManager.Instance.IsMultiplayerActive) {
			UnityAutoTuneManager.Instance.BeginExperiment("MountainGenFPS");
		}
		
		// This function generates a curvature of regular platforms on which the player can jump.
		// We ignore back steps on walking terrain as its generation is pretty loose.
		if (immediately) {	// ZOOM!
			// The order matters: each step anchors on LastGeneratedPlatform, and decoration and
			// dirt read StartingPlatform, PeakPlatform and EndingPlatform, which only exist after
			// the tail is built.
			GenerateHead();
			// With false the uphill coroutine runs to completion inside StartCoroutine without
			// yielding, so the peak is placed after the full uphill.
			WorldManager.Instance.StartCoroutine(GenerateUphillPartCoroutine(false));
			GeneratePeak();
			WorldManager.Instance.StartCoroutine(GenerateDownhillPartCoroutine(false));
			GenerateTail();
			Illustrate();
			WorldManager.Instance.StartCoroutine(DecoratePlatform_Coroutine(false));
			WorldManager.Instance.StartCoroutine(InsertDirtPatchesCoroutine(false));
		} else {	// TUT TUT!
			// Here each part is awaited, so the frame yields inside the uphill and downhill still
			// finish before the next part anchors on the last platform.
			GenerateHead();
			yield return GenerateUphillPartCoroutine(true);
			GeneratePeak();
			yield return GenerateDownhillPartCoroutine(true);
			GenerateTail();
			Illustrate();
			yield return DecoratePlatform_Coroutine(true);
			yield return InsertDirtPatchesCoroutine(true);
		}

	}

	/// <summary>
	/// Generates a nub.
	/// </summary>
	private void GenerateNub() {

		GenerateHead();
		// The second head platform is recorded as the peak, so peak-based checks and dirt
		// placement still work on a nub.
		peakPlatform = LastGeneratedPlatform;
		// A -90 degree platform drops straight down from the right edge to form the waterfall pit
		// wall.
		GeneratePlatform(WATERFALL_PIT_SIDE_PLATFORM_LENGTH, -90f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
		Illustrate();
		WorldManager.Instance.StartCoroutine(InsertDirtPatchesCoroutine(false));

	}

	/// <summary>
	/// Generates a hill.
	/// </summary>
	private void GenerateHill() {

		// Anchoring the upper-right corner at leftAnchor with a 90 degree angle hangs the wall
		// below and to the left of the anchor.
		GeneratePlatform(WATERFALL_PIT_SIDE_PLATFORM_LENGTH, 90f, leftAnchor, PlatformCorner.UpperRight);
		GeneratePlatform(4.2f, 50f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
		peakPlatform = GeneratePlatform(6f, 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
		PlantCarrot(peakPlatform, false);
		GeneratePlatform(4.2f, -50f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
		GeneratePlatform(WATERFALL_PIT_SIDE_PLATFORM_LENGTH, -90f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
		Illustrate();
		// The outer walls are untagged so they count neither as flat nor as sloped terrain.
		platforms[0].tag = "Untagged";
		platforms[platforms.Count - 1].tag = "Untagged";

	}

	/// <summary>
	/// Attempts to plant a carrot or carrot arc on the specified platform. The function first checks to see
	/// if the specified platform is even allowed to be planted in before attempting.
	/// </summary>
	/// <param name="platform">Platform.</param>
	public void AttemptToPlantCarrots(GameObject platform) {

		if (DebugOptions.Instance.ForceCarrotArcs) {

			if (IsCarrotArcPlantableOn(platform)) {

				// The arc runs from the platform two steps back, the previous flat platform, to
				// this one, because flat and sloped platforms alternate.
				WorldManager.Instance.StartCoroutine(PlantCarrotArc(GetPlatformRelativeToThisPlatform(platform, -2), platform));
				// This is remembered so the next arc cannot start on a platform that already ends
				// an arc.
				lastPlantedPlatform = platform;

			}

		} else if (UnitySocialManager.IsCarrotHoarderChallengeActive) {

			if (IsCarrotArcPlantableOn(platform)) {
			
				WorldManager.Instance.StartCoroutine(PlantCarrotArc(GetPlatformRelativeToThisPlatform(platform, -2), platform));
				lastPlantedPlatform = platform;

			}

		} else if (UnitySocialManager.IsRottenCarrotsChallengeActive) {
		
			if (IsSingleCarrotPlantableOn(platform)) {
			
				PlantCarrot(platform, true);
				lastPlantedPlatform = platform;

			}
		
		} else {

			// Carrots are offered at a 0.67 chance; with CHANCE_OF_CARROT_ARC at 1, an arc is
			// tried first and a single carrot is placed only when an arc is not allowed.
			if (Random.value < CHANCE_OF_CARROT) {
			
				// Note that there is no condition to see if (Difficulty == VeryEasy) before attempting to plant a carrot
				// on the very first platform; the bunny always lands on an even-indexed platform.
		
				if (Random.value < CHANCE_OF_CARROT_ARC && IsCarrotArcPlantableOn(platform)) {
			
					WorldManager.Instance.StartCoroutine(PlantCarrotArc(GetPlatformRelativeToThisPlatform(platform, -2), platform));
					lastPlantedPlatform = platform;
			
				} else if (IsSingleCarrotPlantableOn(platform)) {
			
					PlantCarrot(platform, true);
					lastPlantedPlatform = platform;
			
				}

			}

		}


	}

	/// <summary>
	/// Returns true if a single carrot can be planted on the specified platform.
	/// </summary>
	private bool IsSingleCarrotPlantableOn(GameObject flatPlatform) {
	
		// No tricks on hill or nub mtns.
		if (type == MountainType.Hill || type == MountainType.Nub) {
	
			return false;
	
		}

		// The StartingPlatform and PeakPlatform getters throw if nothing is generated, so this
		// must run after generation.
		return flatPlatform != StartingPlatform && 
				flatPlatform != PeakPlatform;

	}
	
	/// <summary>
	/// Returns true if a carrot arc can be planted on the specified platform.
	/// </summary>
	private bool IsCarrotArcPlantableOn(GameObject flatPlatform) {
	
		// Arcs are off on the first mountain except in the hoarder challenge.
		if (mountainIndex <= 0 && !UnitySocialManager.IsCarrotHoarderChallengeActive) {

			return false;

		}

		// This is null when the platform has fewer than two predecessors or is not in the list;
		// null never equals the start or peak platform.
		GameObject platformBeingCheckedOn = GetPlatformRelativeToThisPlatform(flatPlatform, -2);

		return flatPlatform != StartingPlatform && 
				flatPlatform != PeakPlatform &&
				platformBeingCheckedOn != StartingPlatform && 
				platformBeingCheckedOn != PeakPlatform &&
				lastPlantedPlatform != platformBeingCheckedOn;

	}

	/// <summary>
	/// Generates the staring platforms of the mountain.
	/// </summary>
	private void GenerateHead() {

		if (type == MountainType.Initial || type == MountainType.Nub) {

			// Starting platform.
			GameObject startingPlatform = GeneratePlatform(30f, 0f, leftAnchor, PlatformCorner.UpperRight);
			DecorateBunnyStartingPlatform(startingPlatform);

			// Second platforms (usually generates it a little bit shorter than the starting platform).
			GeneratePlatform(4.25f, 0f, leftAnchor, PlatformCorner.UpperLeft);	

		} else {

			// Platform that is on the side of the waterfall pit.
			GeneratePlatform(WATERFALL_PIT_SIDE_PLATFORM_LENGTH, 90f, leftAnchor, PlatformCorner.UpperRight);

			// Starting platform.
			GeneratePlatform(GetRandomWaterfallPlatformLength(), 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);	

		}
			 	
		// The sign is skipped on initial mountains and during the hoarder challenge.
		if (type == MountainType.Normal && !UnitySocialManager.IsCarrotHoarderChallengeActive) {		

			InsertMountainSign();

		}
		// The first platform is the pit wall or the long start platform; it is untagged so it
		// counts neither as flat nor as sloped terrain.
		platforms[0].tag = "Untagged";

	}

	/// <summary>
	/// Inserts the mountain sign and its corresponding grass.
	/// </summary>
	private void InsertMountainSign() {

		// Move the mountain sign onto it as well.
		GameObject mountainSignGo = (GameObject)Object.Instantiate(WorldManager.Instance.MountainSign, 
			WorldManager.Instance.terrainContainer.transform);
		// platforms[1] must already exist, so the sign has to be inserted after both head
		// platforms.
		Vector3 newPosition = platforms[1].transform.position + MOUNTAIN_SIGN_OFFSET;
		mountainSignGo.transform.position = newPosition;
		mountainSign = mountainSignGo.GetComponent<MountainSign>();
		mountainSign.SetNumber(MountainIndex);
		// Each mountain takes two checkpoint steps: 2×index for the sign and 2×index+1 for the
		// flag, as in PlantFlag.
		if (PlayerDataManager.Instance.Checkpoint >= MountainIndex * 2 && 
				!GameManager.Instance.IsMultiplayerActive) {

			mountainSign.RaiseFlag(false);

		}

		// Insert the grass around the sign as well.
		Vector3 grassPosition = new Vector3();
		GameObject grass;

		// Grass 2
		grass = PoolManager.instance.GetPoolableObject(PoolableObjectId.Grass2);
		grass2s.Add(grass);
		grassPosition = newPosition + MOUNTAIN_SIGN_GRASS_OFFSET_2;
		grassPosition.z = WorldManager.Instance.terrainContainer.transform.position.z;
		grass.transform.position = grassPosition;
		// These grasses are tracked separately so PlantSpring can hide them when the spring takes
		// their place.
		signGrassDecorations.Add(grass);
		
		// Grass 1
		grass = PoolManager.instance.GetPoolableObject(PoolableObjectId.Grass1);
		grass1s.Add(grass);
		grassPosition = newPosition + MOUNTAIN_SIGN_GRASS_OFFSET_3;
		grassPosition.z = WorldManager.Instance.terrainContainer.transform.position.z;
		grass.transform.position = grassPosition;
		signGrassDecorations.Add(grass);
		
		// Grass 2
		grass = PoolManager.instance.GetPoolableObject(PoolableObjectId.Grass2);
		grass2s.Add(grass);
		grassPosition = newPosition + MOUNTAIN_SIGN_GRASS_OFFSET_4;
		grassPosition.z = WorldManager.Instance.terrainContainer.transform.position.z;
		grass.transform.position = grassPosition;
		signGrassDecorations.Add(grass);

	}

	/// <summary>
	/// Generates the first uphill part of the mountain.
	/// </summary>
	private IEnumerator GenerateUphillPartCoroutine(bool executeAcrossMultipleFrames = true) {
		
		int numPlatformsGeneratedSinceYielded = 0; 
		float groundHeight = GetCornerOfPlatform(StartingPlatform, PlatformCorner.UpperRight).y;
		int currentElevation = 1; // This is complete bullshit but we always assume that the uphill part can have an elevation of 1.
		
		// Each pass adds one slope and one flat platform; starting at 1 and stopping below
		// elevation−1 gives elevation−2 steps, for example elevation 7 gives 5 steps or 10
		// platforms.
		while (currentElevation < elevation - 1) {
		
			// Platforms must have a certain slope angle. This methodology produces curvatures that are harsher
			// than they would be with a vanilla random angle generation strategy. The higher the elevation is,
			// the more exponentially dense this distribution is near the upper limit.
			float angle = GetRandomSlopeAngle();

			// The slope platform must be long enough that when offset by the angle, it correctly lines up
			// with a short, flat, standard platform; and then at the end of that, have enough space for the
			// diagonal dirt patch and a prop to be placed on the right side of the platform.
			float length = (CameraController.Instance.MinimumWidth * 0.5f - LastGeneratedPlatform.transform.localScale.x * DEFAULT_PLATFORM_LENGTH) /
			Mathf.Cos(angle * Mathf.Deg2Rad);
			GeneratePlatform(length, angle, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight));
			
			// Platform.
			float platformLength = GetRandomFlatPlatformLength();
			GeneratePlatform(platformLength, 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight));
		
			currentElevation++;

			numPlatformsGeneratedSinceYielded++;
			// Yields every 10 iterations, which is 20 platforms, and only in multi-frame mode.
			if (numPlatformsGeneratedSinceYielded >= PLATFORM_OPTIMIZATION_YIELD && executeAcrossMultipleFrames) {
			
				numPlatformsGeneratedSinceYielded = 0;
				yield return null;

			}
			
		}
		
	}

	/// <summary>
	/// Generates the peak of the mountain.
	/// </summary>
	private void GeneratePeak() {

		GeneratePlatform(PEAK_SLOPE_LENGTH, PEAK_SLOPE_ANGLE, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight));
		// The peak must be recorded before PlantPeakReward and PlantFlag, which read PeakPlatform.
		peakPlatform = GeneratePlatform(PEAK_PLATFORM_LENGTH, 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight));
		PlantPeakReward();
		PlantFlag();
		GeneratePlatform(PEAK_SLOPE_LENGTH, -PEAK_SLOPE_ANGLE, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight));

	}

	/// <summary>
	/// Plants the reward, if any, on top of the peak platform.
	/// </summary>
	private void PlantPeakReward() {

		if (GameManager.Instance.IsMultiplayerActive) {
			
			PlantCarrot(PeakPlatform, UnitySocialManager.IsRottenCarrotsChallengeActive);
			return;
		
		}

		// Evaluate what type of reward the player should get.
		int[] skiningMountains = PeakRewardsManager.Instance.mountainIndices;
		bool hasRewardBeenPlanted = false;

		for (int i = 0; i < skiningMountains.Length; i++) {
		
			// The reward indices appear to be 1-based, so index i matches entry i+1; only the
			// first unowned match is planted.
			if (mountainIndex == skiningMountains[i] - 1 && 
					!PeakRewardsManager.Instance.rewardBunnies[i].IsOwned) {

				GameObject skinReward = (GameObject)Object.Instantiate(	PeakRewardsManager.Instance.rewardBunnies[i].gameObject,
											WorldManager.Instance.terrainContainer.transform);
				skinReward.SetActive(true);
				this.skinReward = skinReward.AddComponent<PeakSkin>();
				this.skinReward.Initialize(this, false);
				hasRewardBeenPlanted = true;		
				break;

			}
		
		}

		// Plant the carrot instead.
		if (!hasRewardBeenPlanted) {
		
			PlantCarrot(PeakPlatform, false);

		}

	}

	/// <summary>
	/// Plants the flag. Can be either lowered or raised.
	/// </summary>
	private void PlantFlag() {

		GameObject flagPoleGo = (GameObject)Object.Instantiate(WorldManager.Instance.FlagPole,
			WorldManager.Instance.terrainContainer.transform);
		flagPole = flagPoleGo.GetComponent<FlagPole>();
		flagPole.transform.position = PeakPlatform.transform.position;
		// The flag is shown only once the checkpoint reaches 2×index+1; otherwise it is
		// deactivated but still referenced.
		if (PlayerDataManager.Instance.Checkpoint >= MountainIndex * 2 + 1 && 
				!GameManager.Instance.IsMultiplayerActive) {

			flagPole.Unfurl(false);

		} else {

			flagPole.gameObject.SetActive(false);

		}

	}

	/// <summary>
	/// Generates the second downhill part of the mountain. Note that this method assumes the re-entry platform is already
	/// generated before the peak platform.
	/// </summary>
	private IEnumerator GenerateDownhillPartCoroutine(bool executeAcrossMultipleFrames = true) {

		int numPlatformsGeneratedSinceYielded = 0;
		float peakHeight = GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight).y;
		int currentElevation = 1; // This is complete bullshit but we always assume that the downhill part can have an elevation of 1.

		// This mirrors the uphill: flat platform first, then a negative slope, with the same step
		// count so both sides end level.
		while (currentElevation < elevation - 1) {
		
			// Platform.
			float platformLength = GetRandomFlatPlatformLength();
			GeneratePlatform(platformLength, 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight));
			
			// Platforms must have a certain slope angle. This methodology produces curvatures that are harsher
			// than they would be with a vanilla random angle generation strategy. The higher the elevation is,
			// the more exponentially dense this distribution is near the upper limit.
			float angle = -GetRandomSlopeAngle();
			
			// The slope platform must be long enough that when offset by the angle, it correctly lines up
			// with a short, flat, standard platform; and then at the end of that, have enough space for the
			// diagonal dirt patch and a prop to be placed on the right side of the platform.
			float length = (CameraController.Instance.MinimumWidth * 0.5f - LastGeneratedPlatform.transform.localScale.x * DEFAULT_PLATFORM_LENGTH) / 
				Mathf.Cos(angle * Mathf.Deg2Rad);
			GeneratePlatform(length, angle, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight));
			
			currentElevation++;

			numPlatformsGeneratedSinceYielded++;
			if (numPlatformsGeneratedSinceYielded >= PLATFORM_OPTIMIZATION_YIELD && executeAcrossMultipleFrames) {
			
				numPlatformsGeneratedSinceYielded = 0;
				yield return null;
			
			}
			
		}
		
	}

	/// <summary>
	/// Generates the tail of the mountain. That is, the platform that leads up to the waterfall.
	/// </summary>
	private void GenerateTail() {

		// Generate the platform that comes before the waterfall.
		GeneratePlatform(GetRandomWaterfallPlatformLength(), 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight));

		// Generate the platform that is beside the waterfall.
		GeneratePlatform(WATERFALL_PIT_SIDE_PLATFORM_LENGTH, -90f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight));
		// The trailing wall is untagged like the leading one.
		LastGeneratedPlatform.tag = "Untagged";

	}

	/// <summary>
	/// Generates a platform on the current mountain.
	/// </summary>
	/// <returns>The platform.</returns>
	/// <param name="length">Length of the platform (in meters).</param>
	/// <param name="angle">Angle at which the platform is rasied off of the ground (in degrees).</param>
	/// <param name="anchor">The initial bounding point of the platform that is measured from world coordinates.</param>
	/// <param name="anchoredCorner">The corner of the platform to place the anchor at.</param>
	private GameObject GeneratePlatform(float length, float angle, Vector3 anchor, PlatformCorner anchoredCorner = PlatformCorner.UpperLeft) {

		// Get a platform from the stack
		GameObject platform = PoolManager.instance.GetPoolableObject(PoolableObjectId.Platform);
		// Tags come only from the angle: exactly 0 is flat and anything else, including ±90 walls,
		// is sloped until a caller retags it.
		if (angle == 0f) {
		
			platform.tag = "FlatTerrain";

		} else {
		
			platform.tag = "SlopedTerrain";

		}

		// Set the scale of the platform
		platform.transform.rotation = Quaternion.Euler(0, 0, angle);
		// Scale is relative to the prefab collider length, for example 6 m on a 2 m prefab gives x
		// scale 3; y scale stays 1, so the thickness is always DEFAULT_PLATFORM_WIDTH.
		platform.transform.localScale = new Vector3(length * INVERSE_DEFAULT_PLATFORM_LENGTH, 1, 1);

		// Get a vector the represents an offset that can be added to the anchor to re-position the platform.
		Vector3 offset = new Vector3();
		// The offset runs from the anchored corner to the center: +half length for left corners,
		// −half for right; downward for upper corners and upward for lower ones, then rotated by
		// the angle.
		offset.x = length * 0.5f * (anchoredCorner == PlatformCorner.UpperLeft || anchoredCorner == PlatformCorner.LowerLeft ? 1 : -1);
		offset.y = DEFAULT_PLATFORM_WIDTH * 0.5f * (anchoredCorner == PlatformCorner.LowerLeft || anchoredCorner == PlatformCorner.LowerRight ? 1 : -1);
		offset = MathUtils.RotateVectorIn2D(offset, angle * Mathf.Deg2Rad);

		platform.transform.position = anchor + offset;
		platforms.Add(platform);		

		return platform;
	}
	
	/// <summary>
	/// Gets the world coordinates of the corner of the platform passed in.
	/// </summary>
	/// <param name="platform">Platform.</param>
	/// <param name="corner">Corner.</param>
	/// <exception cref="System.Exception">Thrown when attempting to pass in a null platform.</exception>
	public static Vector3 GetCornerOfPlatform(GameObject platform, PlatformCorner corner) {

		if (platform == null) {
		
			throw new System.Exception("Can't pass a null platform to GetCornerOfPlatform().");
		
		}

		// Note that unity prefers ZXY rotations and not XYZ. To confirm this, look at how eulerAngles are returned
		// by the Transform rotation component.

		// Unoptimized.
		Vector3 platformScale = platform.transform.localScale;
		Vector3 offset = new Vector3();
		offset.x = platformScale.x * DEFAULT_PLATFORM_LENGTH * 0.5f;
		// This is the reverse of the GeneratePlatform offset: from the center outward to the
		// corner, so the two round-trip.
		offset.x *= (corner == PlatformCorner.UpperLeft || corner == PlatformCorner.LowerLeft ? -1 : 1);
		offset.y = platformScale.y * DEFAULT_PLATFORM_WIDTH * 0.5f;
		offset.y *= (corner == PlatformCorner.UpperLeft || corner == PlatformCorner.UpperRight ? 1 : -1);
		// eulerAngles.z is in 0 to 360, for example −50 reads as 310, which is fine for rotation
		// because sine and cosine are periodic.
		float angle = platform.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
		offset = MathUtils.RotateVectorIn2D(offset, angle);

		return platform.transform.position + offset;

	}

	/// <summary>
	/// Gets the length of the platform passed in (in meters).
	/// </summary>
	/// <returns>The length of the platform.</returns>
	/// <param name="platform">Platform.</param>
	public static float GetLengthOfPlatform(GameObject platform) {

		return platform.transform.localScale.x * DEFAULT_PLATFORM_LENGTH;

	}
	
	/// <summary>
	/// Gets the y-axis rotation of a slope segment, and assures that the angle aware of angles such as 350 degrees.
	/// That is, it always gets the min angle as opposed to the max angle.
	/// </summary>
	/// <returns>The correct angle of the slope segment.</returns>
	/// <param name="segment">Slope segment.</param>
	public static float GetCorrectedAngleOfSegment(GameObject segment) {
	
		float angle = segment.transform.rotation.eulerAngles.z;
		// This maps 0 to 360 onto −180 to 180, for example 310 becomes −50.
		if (angle > 180f) {
		
			angle -= 360f;
		
		}
		return angle;
	
	}
	
	/// <summary>
	/// Decorates the bunny starting platform in the nub or initial mtn.
	/// </summary>
	/// <param name="bunnyStartingPlatform">Bunny starting platform.</param>
	private void DecorateBunnyStartingPlatform(GameObject bunnyStartingPlatform) {

		Vector3 upperLeftCornerOfStartingPlatform = GetCornerOfPlatform(bunnyStartingPlatform,
			PlatformCorner.UpperLeft);

		Vector3 playerPos = GameManager.Instance.playerStartPosition;
		float BUNNY_WIDTH = 3.5f;

		// Insert the bushes on the L
		GameObject bush = PoolManager.instance.GetPoolableObject(PoolableObjectId.Bush);
		bushes.Add(bush);
		// The two bushes sit 1.75 and 1 bunny widths left of the player start, with z pushed 3
		// units back.
		Vector3 newPosition = new Vector3(playerPos.x - BUNNY_WIDTH * 1.75f, 
			upperLeftCornerOfStartingPlatform.y + BUSH_HEIGHT * 0.5f + BUSH_Y_OFFSET,
			WorldManager.Instance.terrainContainer.transform.position.z + 3f);
		bush.transform.position = newPosition;
		
		bush = PoolManager.instance.GetPoolableObject(PoolableObjectId.Bush);
		bushes.Add(bush);
		newPosition = new Vector3(playerPos.x - BUNNY_WIDTH, 
			upperLeftCornerOfStartingPlatform.y + BUSH_HEIGHT * 0.5f + BUSH_Y_OFFSET,
			WorldManager.Instance.terrainContainer.transform.position.z + 3f);
		bush.transform.position = newPosition;
	}

	/// <summary>
	/// Decorates the platforms with grass and other vegetation.
	/// </summary>
	private IEnumerator DecoratePlatform_Coroutine(bool executeAcrossMultipleFrames = true) {
	
		int numPlatformsDecoratedSinceYield = 0;
		int i = 1;

		// Odd indices are the flat platforms on the uphill (1, 3, 5 and so on) up to but not
		// including the peak; slopes are skipped.
		for (; i < platforms.IndexOf(PeakPlatform); i += 2) {

			DecoratePlatform(platforms[i]);
			numPlatformsDecoratedSinceYield++;

			if (numPlatformsDecoratedSinceYield > PLATFORM_OPTIMIZATION_YIELD && executeAcrossMultipleFrames) {
			
				numPlatformsDecoratedSinceYield = 0;
				yield return null;
			
			}
			
		}
		
		// Skip past the peak before decorating the rest of the mountain.
		for (i += 2; i < platforms.Count; i += 2) {
		
			DecoratePlatform(platforms[i]);
			numPlatformsDecoratedSinceYield++;

			if (numPlatformsDecoratedSinceYield > PLATFORM_OPTIMIZATION_YIELD && executeAcrossMultipleFrames) {
			
				numPlatformsDecoratedSinceYield = 0;
				yield return null;
			
			}
			
		}

	}
	
	/// <summary>
	/// Adds vegetation and then uses the resulting parameters to generate unique decorations that are placed
	/// in reasonable locations.
	/// </summary>
	/// <param name="platformToDecorate">The platform to decorate.</param>
	private void DecoratePlatform(GameObject platformToDecorate) {
		
		float clearingCenter;
		AddVegetation(platformToDecorate, out clearingCenter);

		// Note that decorations are still vulnerable to all the preconditions of their
		// plantability; being in between the StartinPlatform and PeakPlatform, not being the peak platform, etc.
		if (Random.value <= CHANCE_OF_PROP &&
				ThemeManager.Instance.CurrentThemeInGameProp != null &&
				platformToDecorate != StartingPlatform) {
		
			Vector3 propPosition = new Vector3();
			propPosition.x = clearingCenter;
			propPosition.y = platformToDecorate.transform.position.y + PROP_OFFSET.y;
			propPosition.z = WorldManager.Instance.terrainContainer.transform.position.z;
			AddProp(propPosition);
		
		}

	}
	
	/// <summary>
	/// Adds vegetation to a platform until the platform is as vegetated as can be.
	/// </summary>
	/// <param name="platformToDecorate">The platform to decorate.</param>
	/// <param name="clearingCenter">A float that is passed by reference and occupied by the x-value indicating 
	/// where the vegetation-free clearing is so that an appropriately spaced bucket of props can be inserted
	/// into the clearing.</param>
	private void AddVegetation(GameObject platformToDecorate, out float clearingCenter) {
		
		Vector3 upperLeftCornerOfPlatform = GetCornerOfPlatform(platformToDecorate, PlatformCorner.UpperLeft);
		Vector3 upperRightCornerOfPlatform = GetCornerOfPlatform(platformToDecorate, PlatformCorner.UpperRight);

		float currentX = upperLeftCornerOfPlatform.x + DECORATION_OFFSET_FROM_EDGES;

		if (platformToDecorate == StartingPlatform) {
		
			// Extra left margin on the starting platform keeps vegetation clear of the area next
			// to the pit.
			currentX += 0.5f;
		
		}
		
		// The left pass stops at the platform center; the right pass starts at center + padding,
		// so a gap of twice 0.75 m around the center stays bare for a prop.
		float terminatingX = platformToDecorate.transform.position.x;
		float padding = 0.75f;
		
		bool isDecoratingLeftSide = true;
		float clearingRightSide = -1f;
		float clearingLeftSide = -1f;

		while (currentX < terminatingX - padding) {
			
			// Don't actually insert anything according to the probability below. This adds some variance
			// to where grass is inserted and drastically reduces the unnaturalness of the grass.
			if (Random.Range(0f, 1f) <= 0.5f) {
			
				// Determine the kind of decoration we are inserting.
				if (Random.Range(0f, 1f) <= 0.2f && currentX + BUSH_WIDTH + padding < terminatingX) {
				
					// Bush
					GameObject bush = PoolManager.instance.GetPoolableObject(PoolableObjectId.Bush);
					bushes.Add(bush);
					Vector3 bushPosition = new Vector3(currentX + BUSH_WIDTH * 0.5f, 
						upperLeftCornerOfPlatform.y + BUSH_HEIGHT * 0.5f + BUSH_Y_OFFSET, 
						WorldManager.Instance.terrainContainer.transform.position.z);
					bush.transform.position = bushPosition;
					currentX += BUSH_WIDTH;
					
					// Update the indices in the array that is used for insert props.
					if (isDecoratingLeftSide) {
					
						// On the left pass this records the right edge of the last item; on the
						// right pass only the first item's left edge, so together they bound the
						// central clearing.
						clearingRightSide = currentX;
					
					} else if (clearingLeftSide < 0f) {
					
						clearingLeftSide = currentX - BUSH_WIDTH;
					
					}
				
				} else if (Random.Range(0f, 1f) <= 0.5f && currentX + GRASS1_WIDTH + padding < terminatingX) {
				
					// Grass1
					GameObject grass1 = PoolManager.instance.GetPoolableObject(PoolableObjectId.Grass1);
					grass1s.Add(grass1);
					Vector3 grass1Position = new Vector3(currentX + GRASS1_WIDTH * 0.5f, 
						upperLeftCornerOfPlatform.y + GRASS1_HEIGHT * 0.5f + GRASS1_Y_OFFSET,
						WorldManager.Instance.terrainContainer.transform.position.z);
					grass1.transform.position = grass1Position;
					
					bool shouldMirror = Random.Range(0f, 1f) <= 0.5f;
					if (shouldMirror) {
					
						grass1.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
						GameObject outline = grass1.GetComponent<Decoration>().decorationOutline;
						Vector3 outlinePosition = outline.transform.localPosition;
						// Flipping around y reverses z order, so the outline is forced to a
						// negative local z to stay in front of the grass.
						outlinePosition.z = Mathf.Abs(outlinePosition.z) * -1f;
						outline.transform.localPosition = outlinePosition;
					
					}
					
					currentX += GRASS1_WIDTH;
					
					// Update the indices in the array that is used for insert props.
					if (isDecoratingLeftSide) {

						clearingRightSide = currentX;

					} else if (clearingLeftSide < 0f) {

						clearingLeftSide = currentX - GRASS1_WIDTH;

					}
				
				} else if (currentX + GRASS2_WIDTH + padding < terminatingX) {
				
					// Grass2
					GameObject grass2 = PoolManager.instance.GetPoolableObject(PoolableObjectId.Grass2);
					grass2s.Add(grass2);
					Vector3 grass2Position = new Vector3(currentX + GRASS2_WIDTH * 0.5f, 
						upperLeftCornerOfPlatform.y + GRASS2_HEIGHT * 0.5f + GRASS2_Y_OFFSET,
						WorldManager.Instance.terrainContainer.transform.position.z);
					grass2.transform.position = grass2Position;
					
					bool shouldMirror = Random.Range(0f, 1f) <= 0.5f;
					if (shouldMirror) {
					
						grass2.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
						GameObject outline = grass2.GetComponent<Decoration>().decorationOutline;
						Vector3 outlinePosition = outline.transform.localPosition;
						outlinePosition.z = Mathf.Abs(outlinePosition.z) * -1f;
						outline.transform.localPosition = outlinePosition;
					
					}
					
					currentX += GRASS2_WIDTH;
					
					// Update the indices in the array that is used for insert props.
					if (isDecoratingLeftSide) {

						clearingRightSide = currentX;

					} else if (clearingLeftSide < 0f) {

						clearingLeftSide = currentX - GRASS2_WIDTH;

					}
				
				}
			
			}
			
			// The min and max padding are equal, so this always adds exactly 0.01 m and guarantees
			// progress when nothing is placed.
			currentX += Random.Range(MIN_DECORATION_PADDING, MAX_DECORATION_PADDING);

			// Terminating conditions for this function.
			if (currentX >= terminatingX - padding && isDecoratingLeftSide) {
				
				// Move on to the right half of the platform.
				currentX = terminatingX + padding;
				terminatingX = upperRightCornerOfPlatform.x;
				padding = DECORATION_OFFSET_FROM_EDGES;

				// Extra right margin on the ending platform, next to the waterfall.
				if (platformToDecorate == EndingPlatform) {

					padding += 0.5f;

				}
				isDecoratingLeftSide = false;

			}

		}

		// If one side got no vegetation its bound stays −1, which drags the center toward −0.5
		// plus half the other bound.
		clearingCenter = (clearingRightSide + clearingLeftSide) * 0.5f;

	}

	/// <summary>
	/// Adds in a prop and stores it in the necessary data structures.
	/// </summary>
	/// <param name="position">Position at which to add the prop.</param>
	private void AddProp(Vector3 position) {

		GameObject prop = PoolManager.instance.GetPoolableObject(PoolableObjectId.Prop);
		SpriteRenderer spriteRenderer = prop.GetComponent<SpriteRenderer>();
		Transform transform = prop.GetComponent<Transform>();

		spriteRenderer.sprite = ThemeManager.Instance.CurrentThemeInGameProp;
		spriteRenderer.flipX = Random.value <= 0.5f;
		transform.position = position;
		props.Add(prop);

	}
	
	/// <summary>
	/// Plants a carrot or a carrot arc depending if the isSmallCarrot param is set to true or false.
	/// </summary>
	/// <returns>The carrot.</returns>
	/// <param name="platform">Platform.</param>
	/// <param name="isSmallCarrot">If set to <c>true</c> is small carrot, otherwise it's a big carrot.</param>
	private GameObject PlantCarrot(GameObject platform, bool isSmallCarrot) {

		// Place the carrot above the platform param
		Vector3 platformPosition = platform.transform.position;
		// Small and big carrots have different heights, so they sit at different offsets above the
		// platform center.
		platformPosition.y += isSmallCarrot ? SMALL_CARROT_OFFSET : BIG_CARROT_OFFSET;
		return PlantCarrot(platformPosition, isSmallCarrot);

	}
	
	/// <summary>
	/// Plants a carrot or a carrot arc depending if the isSmallCarrot param is set to true or false.
	/// </summary>
	/// <returns>The carrot.</returns>
	/// <param name="position">Position where the carrot will be instantiated.</param>
	/// <param name="isSmallCarrot">If set to <c>true</c> is small carrot, otherwise it's a big carrot.</param>
	private GameObject PlantCarrot(Vector3 position, bool isSmallCarrot) {

		// Instantiate a carrot parented on the terrain transform.
		GameObject carrotGo;
		
		if (isSmallCarrot) {
		
			carrotGo = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallCarrot);
		
		} else {
		
			// The big carrot is instantiated rather than pooled, which is why Recycle leaves it
			// out and UprootBigCarrot destroys it.
			carrotGo = (GameObject)Object.Instantiate(WorldManager.Instance.bigCarrotPrefab);
		
		}
		
		carrotGo.transform.parent = WorldManager.Instance.terrainContainer.transform;

		// Place the carrot correctly.
		position.z = WorldManager.Instance.terrainContainer.transform.position.z;
		carrotGo.transform.position = position;
		
		// Store the carrot.
		if (isSmallCarrot) {
		
			smallCarrots.Add(carrotGo);
		
		} else {
		
			bigCarrot = carrotGo;

			ParticleSystem.EmissionModule emission = bigCarrot.GetComponentInChildren<BigCarrotController>().ConfettiParticleSystem.emission;
			// Confetti emission is tied to the auto-tune value so busy effects can be scaled down.
			emission.rateOverTime = UnityAutoTuneManager.Instance.CarrotParticleSystemRate;					

		}

		return carrotGo;

	}
	
	/// <summary>
	/// Plants a fixed carrot arc. The desired part to planting an arc, it returns all planted carrots as GameObjects alongside their velocities.
	/// </summary>
	/// <param name="fromPlatform">Platform to jump from.</param>
	/// <param name="toPlatform">Platform to jump to.</param>
	private IEnumerator PlantCarrotArc(GameObject fromPlatform, GameObject toPlatform, bool executeAcrossMultipleFrames = true) {
		
		// How long the bunny will be in the air in between fromPlatform and toPlatform.
		float durationOfJump;
		
		// Calculate the initial velocity of the bunny that will carry them to toPlatform.
		Vector3 bunnyVelocity = CalculateBunnyVelocityBetweenPlatforms(fromPlatform, toPlatform, out durationOfJump);

		int numCarrotsPlanted = 0;
		// Spacing is 2 to 4 m along the arc.
		float distanceMultiplier = Random.Range(1f, 2f);
		float distanceBetweenCarrots = distanceMultiplier * DISTANCE_BETWEEN_CARROTS_IN_ARC;
		Vector3 startingPosition = fromPlatform.transform.position;
		startingPosition.y += SMALL_CARROT_OFFSET;
		startingPosition.z = WorldManager.Instance.terrainContainer.transform.position.z;
		Vector3 endPosition = toPlatform.transform.position;
		endPosition.y += SMALL_CARROT_OFFSET;
		endPosition.z = WorldManager.Instance.terrainContainer.transform.position.z;
		Vector3 gravity = PlayerController.instance.GRAVITY;

		// Plant the initial carrot.
		GameObject newCarrot = PlantCarrot(toPlatform, true);
		// The buffer holds 20 entries; every carrot written past that would overflow it, so
		// spacing must keep arcs short.
		carrotArcGameObjectBuffer[numCarrotsPlanted] = newCarrot;
		carrotArcTimeBuffer[numCarrotsPlanted] = 0f;
		numCarrotsPlanted++;
		
		// Position from where the bunny had planted the last carrot.
		Vector3 lastPositionPlantedIn = endPosition;
		Vector3 currentPosition = endPosition;
		
		// The search runs backward in time from landing (t = duration) toward takeoff, planting
		// carrots from the destination back.
		float elapsedTime = durationOfJump;
		bool isDecreasingTimeStep = true;
		int numTimesFlipFlopped = 0;
		float timeStep = CARROT_ARC_MAX_TIME_STEP;

		// Iteratively solve for the carrots in between the toPlatform and the final PlantCarrot() call in GenerateArc().
		while (true) {

			float currentDistance = MathUtils.GetDistance(currentPosition, lastPositionPlantedIn);
			while (true) {

				// Step direction flips each time the distance crosses the target, and the step
				// shrinks from 0.01 toward 0.001 over 10 flips, a bisection-like search.
				if (currentDistance > distanceBetweenCarrots - CARROT_ARC_MARGIN_OF_ERROR &&
						isDecreasingTimeStep) {

					isDecreasingTimeStep = false;
					numTimesFlipFlopped++;
					timeStep = Mathf.Lerp(CARROT_ARC_MAX_TIME_STEP, CARROT_ARC_MIN_TIMESTEP, 
					                      (numTimesFlipFlopped + 1f) / CARROT_ARC_MAX_FLIP_FLOP_TIMES);

				} else if (currentDistance < distanceBetweenCarrots + CARROT_ARC_MARGIN_OF_ERROR &&
				           !isDecreasingTimeStep) {

					isDecreasingTimeStep = true;
					numTimesFlipFlopped++;
					timeStep = Mathf.Lerp(CARROT_ARC_MAX_TIME_STEP, CARROT_ARC_MIN_TIMESTEP, 
					                      (numTimesFlipFlopped + 1f) / CARROT_ARC_MAX_FLIP_FLOP_TIMES);

				}

				// The search stops at a 0.01 m match or after 10 flips, so it always ends even
				// when the target is never hit exactly.
				if (Mathf.Abs(currentDistance - distanceBetweenCarrots) < CARROT_ARC_MARGIN_OF_ERROR ||
				    numTimesFlipFlopped == CARROT_ARC_MAX_FLIP_FLOP_TIMES) {

					break;	// Close enough, lock in this position.

				}

				elapsedTime += timeStep * (isDecreasingTimeStep ? -1 : 1); // Very small timeStep because we're lockin it in.
				// Projectile position p = ½gt² + v·t + start, evaluated at the current time.
				currentPosition = gravity * Mathf.Pow(elapsedTime, 2) * 0.5f +
									bunnyVelocity * elapsedTime + startingPosition;
				currentDistance = MathUtils.GetDistance(currentPosition, lastPositionPlantedIn);
				
			}

			// Once the back-solved point passes behind takeoff, the arc is full: the last carrot
			// snaps to takeoff and the rest are re-spaced.
			if (currentPosition.x < startingPosition.x) {
			
				// Basically if there's no more room to plant carrots starting at the final carrot (which is the frist carrot)
				// and the carrots are less than two meters apart.
				
				// The purpose of the following for loop is to spread the carrots evenly along the carrot arc so that they don't
				// entirely conglomerate on the terminus position in the case that we've prematurely broke out of the while loop.
				float distanceBetweenFirstAndLastCarrot = MathUtils.GetDistance(
					carrotArcGameObjectBuffer[numCarrotsPlanted - 1].transform.position, startingPosition);
				// The leftover gap is spread evenly across the gaps between planted carrots; this
				// divides by zero when only one carrot was planted.
				float newDistanceBetweenCarrots = distanceBetweenFirstAndLastCarrot / (numCarrotsPlanted - 1) + 
					distanceBetweenCarrots;
				carrotArcGameObjectBuffer[numCarrotsPlanted - 1].transform.position = startingPosition;
				isDecreasingTimeStep = false;

				// Carrots are re-solved from takeoff toward landing; index 0, the landing carrot,
				// is never moved.
				for (int i = numCarrotsPlanted - 2; i >= 1; i--) {
				
					currentPosition = carrotArcGameObjectBuffer[i].transform.position;
					Vector3 lastPlantedPosition = carrotArcGameObjectBuffer[i + 1].transform.position;
					currentDistance = MathUtils.GetDistance(currentPosition, lastPlantedPosition);
					numTimesFlipFlopped = 0;
					timeStep = CARROT_ARC_MAX_TIME_STEP;

					elapsedTime = carrotArcTimeBuffer[i];

					while (true) {
	
						if (currentDistance > newDistanceBetweenCarrots - CARROT_ARC_MARGIN_OF_ERROR &&
								!isDecreasingTimeStep) {
	
							isDecreasingTimeStep = true;
							numTimesFlipFlopped++;
							timeStep = Mathf.Lerp(CARROT_ARC_MAX_TIME_STEP, CARROT_ARC_MIN_TIMESTEP,
							                      (numTimesFlipFlopped + 1f) / CARROT_ARC_MAX_FLIP_FLOP_TIMES);
	
						} else if (currentDistance < newDistanceBetweenCarrots + CARROT_ARC_MARGIN_OF_ERROR &&
						           	isDecreasingTimeStep) {
	
							isDecreasingTimeStep = false;
							numTimesFlipFlopped++;
							timeStep = Mathf.Lerp(CARROT_ARC_MAX_TIME_STEP, CARROT_ARC_MIN_TIMESTEP,
							                      (numTimesFlipFlopped + 1f) / CARROT_ARC_MAX_FLIP_FLOP_TIMES);
	
						}
	
						if (Mathf.Abs(currentDistance - newDistanceBetweenCarrots) < CARROT_ARC_MARGIN_OF_ERROR ||
						    numTimesFlipFlopped == CARROT_ARC_MAX_FLIP_FLOP_TIMES) {
	
							break;
	
						}
	
						elapsedTime += timeStep * (isDecreasingTimeStep ? -1 : 1); // Very small timeStep because we're lockin it in.
						currentPosition = gravity * Mathf.Pow(elapsedTime, 2) * 0.5f +
							bunnyVelocity * elapsedTime + startingPosition;
						currentDistance = MathUtils.GetDistance(currentPosition, lastPlantedPosition);
						
					}
					
					// Each moved carrot becomes the reference point for the next one nearer the
					// landing.
					carrotArcGameObjectBuffer[i].transform.position = currentPosition;
					
				}

				// Panik! There's no more room for more carrots! Don't plant anymore.
				break;
			
			}

			// Plant the found carrot and move on!
			newCarrot = PlantCarrot(currentPosition, true);
			carrotArcGameObjectBuffer[numCarrotsPlanted] = newCarrot;			
			carrotArcTimeBuffer[numCarrotsPlanted] = elapsedTime;
			
			// Reassign.
			lastPositionPlantedIn = currentPosition;
			numCarrotsPlanted++;
			// The search is reset to step backward for the next carrot.
			isDecreasingTimeStep = true;
			numTimesFlipFlopped = 0;

			if (executeAcrossMultipleFrames) {

				yield return null;

			}

		}

		yield return null;
	
	}

	/// <summary>
	/// Attempts to plant a spring on top of the starting platform. Note that this will fail on purpose if you call it twice,
	/// (Or if a spring already exists on this mountain in general)
	/// </summary>
	public void PlantSpring() {

		// The null check makes repeat calls do nothing, so only one spring exists per mountain.
		if (spring == null) {
		
			spring = (GameObject)Object.Instantiate(WorldManager.Instance.springPrefab, WorldManager.Instance.terrainContainer.transform);
			Vector3 springPosition = StartingPlatform.transform.position;
			// The raised spring sits 0.89 above the starting platform center; LowerSpring moves it
			// to 0.36.
			springPosition.y += 0.89f;
			spring.transform.position = springPosition;

			foreach (GameObject grass in signGrassDecorations) {
			
				grass.SetActive(false);
			
			}

		}

	}
	
	/// <summary>
	/// Lowers the spring so that it's only half way out.
	/// </summary>
	public void LowerSpring() {
	
		if (spring == null) {
		
			throw new System.Exception("Attempting to lower a null spring.");
		
		}

		Vector3 springPosition = StartingPlatform.transform.position;
		springPosition.y += 0.36f;
		spring.transform.position = springPosition;

	}

	/// <summary>
	/// Illustrates all the generated platform segments.
	/// </summary>
	private void Illustrate() {

		int illustrationIndex = 0;
		// On initial and nub mountains the start platform is drawn separately and skipped in the
		// outline.
		if (type == MountainType.Initial || type == MountainType.Nub) {
			
			IllustrateBunnyStartingPlatform();
			illustrationIndex = 1;
			
		}
		
		List<float> xCoordinates = new List<float>();
		List<float> yCoordinates = new List<float>();

		for (int i = illustrationIndex; i < platforms.Count; i++) {
		
			Vector3 upperLeftCorner = GetCornerOfPlatform(platforms[i], PlatformCorner.UpperLeft);
			xCoordinates.Add(upperLeftCorner.x);
			yCoordinates.Add(upperLeftCorner.y);
			
			// Only the final platform adds its right corner, so the outline is the chain of
			// upper-left corners closed by the last right corner.
			if (i == platforms.Count - 1) {
			
				Vector3 upperRightCorner = GetCornerOfPlatform(platforms[i], PlatformCorner.UpperRight);
				xCoordinates.Add(upperRightCorner.x);
				yCoordinates.Add(upperRightCorner.y);
			
			}

		}
		
		// Nub mountains pass a value far above any terrain, since they have no real peak to
		// exclude.
		float rayCastyYToIgnore = type == MountainType.Nub ? 10000f : GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperLeft).y;
		TerrainIllustrator.Instance.IllustrateMountain(this, xCoordinates.ToArray(), yCoordinates.ToArray(),
			rayCastyYToIgnore, (mountainIndex <= 0));
		
	}
	
	private void IllustrateBunnyStartingPlatform() {
		
		Vector3 upperLeftCorner = GetCornerOfPlatform(platforms[0], PlatformCorner.UpperLeft);
		Vector3 upperRightCorner = GetCornerOfPlatform(platforms[0], PlatformCorner.UpperRight);
		TerrainIllustrator.Instance.IllustrateStartingPlatform(new float[] { upperLeftCorner.x, upperRightCorner.x},
			new float[] {upperLeftCorner.y, upperRightCorner.y});
		
	}

	/// <summary>
	/// Gets the length of a flat platform.
	/// </summary>
	/// <returns>The length of a flat platform.</returns>
	private float GetRandomFlatPlatformLength() {

		if (UnitySocialManager.IsRottenCarrotsChallengeActive) {
		
			return MAX_FLAT_PLATFORM_LENGTH;
		
		} else {

			if (mountainIndex < 9) {
			
				switch (mountainIndex) {
				
				case 0:
					// Each case is min + base + span·u^p; a power below 1 skews lengths long and
					// above 1 skews them short. For index 0, lengths fall in 4.2 to 6 m.
					return MIN_FLAT_PLATFORM_LENGTH + 1.7f + (MAX_FLAT_PLATFORM_LENGTH - MIN_FLAT_PLATFORM_LENGTH - 1.7f) * Mathf.Pow(Random.value, 0.33f);
					
				case 1:
					return MIN_FLAT_PLATFORM_LENGTH + 1.7f + (MAX_FLAT_PLATFORM_LENGTH - MIN_FLAT_PLATFORM_LENGTH - 1.7f) * Mathf.Pow(Random.value, 0.8f);
					
				case 2:
					return MIN_FLAT_PLATFORM_LENGTH + 1.6f + (MAX_FLAT_PLATFORM_LENGTH - MIN_FLAT_PLATFORM_LENGTH - 1.9f) * Mathf.Pow(Random.value, 1.4f);
					
				case 3:
					return MIN_FLAT_PLATFORM_LENGTH + 1.6f + (MAX_FLAT_PLATFORM_LENGTH - MIN_FLAT_PLATFORM_LENGTH - 1.9f) * Mathf.Pow(Random.value, 2f);
					
				case 4:
					return MIN_FLAT_PLATFORM_LENGTH + 1.2f + (MAX_FLAT_PLATFORM_LENGTH - MIN_FLAT_PLATFORM_LENGTH - 1.8f) * Mathf.Pow(Random.value, 1.33f);
					
				case 5:
					return MIN_FLAT_PLATFORM_LENGTH + 1.2f + (MAX_FLAT_PLATFORM_LENGTH - MIN_FLAT_PLATFORM_LENGTH - 1.8f) * Mathf.Pow(Random.value, 2f);
					
				case 6:
					// From index 6 on the span is 1 m, so lengths fall in 2.5 to 3.5 m, and a
					// rising power biases them toward 2.5.
					return MIN_FLAT_PLATFORM_LENGTH + (MAX_FLAT_PLATFORM_LENGTH - MIN_FLAT_PLATFORM_LENGTH - 2.5f) * Mathf.Pow(Random.value, 0.5f);
					
				case 7:
					return MIN_FLAT_PLATFORM_LENGTH + (MAX_FLAT_PLATFORM_LENGTH - MIN_FLAT_PLATFORM_LENGTH - 2.5f) * Mathf.Pow(Random.value, 1.5f);
					
				case 8:
					return MIN_FLAT_PLATFORM_LENGTH + (MAX_FLAT_PLATFORM_LENGTH - MIN_FLAT_PLATFORM_LENGTH - 2.5f) * Mathf.Pow(Random.value, 3f);
					
				default:
					// This is unreachable, since every index below 9 has a case.
					return Random.Range(MIN_FLAT_PLATFORM_LENGTH * 1.36f, 5f);
				
				}

			} else {
			
				return MIN_FLAT_PLATFORM_LENGTH + (MAX_FLAT_PLATFORM_LENGTH - MIN_FLAT_PLATFORM_LENGTH - 2.5f) * Mathf.Pow(Random.value, 3f);
			
			}
		
		}
		
	}
	
	/// <summary>
	/// Gets the length of a waterfall platform.
	/// </summary>
	/// <returns>The length of a waterfall platform.</returns>
	private float GetRandomWaterfallPlatformLength() {
	
		switch (difficulty) {
		
		case Difficulty.VeryEasy:
			return Random.Range(5.6f, 6f);

		case Difficulty.Easy:
			return Random.Range(5f, 5.75f);
		
		case Difficulty.Medium:
			return Random.Range(3.75f, 5.5f);
			
		case Difficulty.Hard:
			return Random.Range(3.75f, 4.5f);
		
		case Difficulty.VeryHard:
			return Random.Range(3.75f, 4f);
		
		case Difficulty.Impossible:
			return 3.75f;
		
		default:
			return Random.Range(3.75f, 5.5f);
		
		}
		
	}
	
	/// <summary>
	/// Gets the angle of a slope platform.
	/// </summary>
	/// <returns>The angle of a slope platform.</returns>
	/// <param name="maxSlopeAngleMultiplier">Max slope angle multiplier.</param>
	private float GetRandomSlopeAngle(float maxSlopeAngleMultiplier = 1f) {
	
		// The angle lies in 40 to 62.5 degrees with the multiplier at 1; the bias exponent sets
		// where in that range it tends to fall.
		return MIN_SLOPED_PLATFORM_ANGLE + (MAX_SLOPED_PLATFORM_ANGLE * maxSlopeAngleMultiplier - MIN_SLOPED_PLATFORM_ANGLE) *
			Mathf.Pow(Random.value, SlopeAngleBiasFactor);
		
	}
	
	/// <summary>
	/// Inserts diagonal dirt patch pairs across the mountain.
	/// </summary>
	private IEnumerator InsertDirtPatchesCoroutine(bool executeAcrossMultipleFrames = true) {

		// Insert diagonal dirts on all regular platforms.
		float lastXSinceYielded = 0f;
		// Dirt runs from just inside the first platform to 2.5 m before the peak, then in a second
		// pass after it.
		float startX = GetCornerOfPlatform(platforms[0], PlatformCorner.UpperLeft).x + PEAK_DIRT_PATCH_MARGIN;
		float endX = GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperLeft).x - PEAK_DIRT_PATCH_MARGIN;
		// Rays start 2 m above the peak top, the highest point, so every downward cast starts
		// above the terrain.
		float rayY = GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperRight).y + 2f;
		float dirtPatchDepth = 1.4f;
		dirtPatchDepth += Random.Range(0f, 0.1f); // Add some extra as an offset in case of a prop.
		RaycastHit2D[] raycastResults = new RaycastHit2D[1];
		LayerMask layerMask = LayerMask.GetMask("Ground");
		float currentX = startX;
		bool isDecoratingToTheLeftOfPeak = true;

		while (currentX < endX) {
		
			// Send a ray down to the ground and insert the dirt patch being properly averse to the
			// inclination of the platform.
			Physics2D.RaycastNonAlloc(new Vector2(currentX, rayY), Vector2.down, raycastResults, Mathf.Infinity, layerMask);

			// Check if the ray hit a platform's edge rather than its flat top face. If so, then move along the x-(axis)'
			// to the count of that edge.
			while (Mathf.Abs(raycastResults[0].point.x - 
					GetCornerOfPlatform(raycastResults[0].collider.gameObject, PlatformCorner.UpperLeft).x) <= MIN_FLAT_PLATFORM_LENGTH / 3f
					||
					Mathf.Abs(raycastResults[0].point.x -
					          GetCornerOfPlatform(raycastResults[0].collider.gameObject, PlatformCorner.UpperRight).x) <= MIN_FLAT_PLATFORM_LENGTH / 3f) {

				currentX += MIN_FLAT_PLATFORM_LENGTH / 3f;
				Physics2D.RaycastNonAlloc(new Vector2(currentX, rayY), Vector2.down, raycastResults, Mathf.Infinity, layerMask);

			}

			Vector2 dirtPatchOffset = Vector2.down;
			dirtPatchOffset *= dirtPatchDepth;
			// Dividing by cos of the slope keeps the patch at the same depth perpendicular to the
			// surface, for example 1.4 m at 60° becomes a drop of 2.8 m.
			dirtPatchOffset /= Mathf.Cos(GetCorrectedAngleOfSegment(raycastResults[0].collider.gameObject) * Mathf.Deg2Rad);
			Vector3 dirtPatchCenter = raycastResults[0].point;
			dirtPatchCenter.x += dirtPatchOffset.x;
			dirtPatchCenter.y += dirtPatchOffset.y;
			dirtPatchCenter.z = WorldManager.Instance.smallDirtPatchPrefab.transform.position.z;

			// x50% that we also insert a symmetrically identical dirt patch pair at 100% - x%.
			if (Random.value <= CHANCE_OF_DIRT_PATCH_PAIR) {
			
				// Insert the diagonal dirt patch pair at the current position.
				float angle = Random.Range(MIN_DIRT_PATCH_PAIR_ANGLE, MAX_DIRT_PATCH_PAIR_ANGLE);
				angle *= Random.value < 0.5 ? 1 : -1;
				float distanceMultiplier = Random.Range(MIN_DIRT_PATCH_PAIR_DISTANCE, MAX_DIRT_PATCH_PAIR_DISTANCE);
				bool isBig = Random.value < 0.5f;

				Vector3 offset = Vector3.right;
				offset *= distanceMultiplier / 2f;
				offset = MathUtils.RotateVectorIn2D(offset, angle * Mathf.Deg2Rad);
				
				GameObject dirtPatch;

				if (isBig) {

					dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
					bigDirtPatches.Add(dirtPatch);

				} else {
				
					dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
					smallDirtPatches.Add(dirtPatch);
				}

				dirtPatch.transform.position = dirtPatchCenter + offset;
				dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0, 4) * 90);

				// A half-turn rotation puts the second patch opposite the first about the center,
				// and it gets the other size.
				offset = MathUtils.RotateVectorIn2D(offset, Mathf.PI);

				if (isBig) {

					dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
					smallDirtPatches.Add(dirtPatch);
				
				} else {
				
					dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
					bigDirtPatches.Add(dirtPatch);
				}

				dirtPatch.transform.position = dirtPatchCenter + offset;
				dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0, 4) * 90);
			
			} else {
			
				// Insert exactly one dirt patch at the current position.
				GameObject dirtPatch;
			
				if (Random.value < 0.5f) {

					dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
					smallDirtPatches.Add(dirtPatch);

				} else {
				
					dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
					bigDirtPatches.Add(dirtPatch);
				}

				dirtPatch.transform.position = dirtPatchCenter;
				dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0, 4) * 90);

			}

			float randomOffset = Random.Range(MIN_DIRT_PATCH_OFFSET, MAX_DIRT_PATCH_OFFSET);
			if (currentX + randomOffset >= endX) {

				// This block runs once at the peak: it places two fixed-angle pairs under the
				// peak, then switches the range to the right side.
				if (isDecoratingToTheLeftOfPeak && mountainIndex != -1) {
					
					// We've already created the first few dirt patches to the left of the peak platform.
					// Now, decorate its right hand side.
					Vector3 peakPlatformCenter = (GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperLeft) +
					                              GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperRight)) * 0.5f;
					dirtPatchOffset = Vector2.down;
					dirtPatchOffset *= dirtPatchDepth;
					dirtPatchCenter = peakPlatformCenter;
					dirtPatchCenter.x -= PEAK_DIRT_PATCH_PADDING;
					dirtPatchCenter.y += dirtPatchOffset.y;
					dirtPatchCenter.z = WorldManager.Instance.smallDirtPatchPrefab.transform.position.z;
					
					// x50% that we also insert a symmetrically identical dirt patch pair at 100% - x%.
					float angle = Random.Range(MIN_DIRT_PATCH_PAIR_ANGLE, MAX_DIRT_PATCH_PAIR_ANGLE);
					angle *= Random.value < 0.5 ? 1 : -1;
					// The random angle above is overridden, so the peak pairs always sit at ±45
					// degrees.
					angle = -45f;
					float distanceMultiplier = Random.Range(MIN_DIRT_PATCH_PAIR_DISTANCE, MAX_DIRT_PATCH_PAIR_DISTANCE);
					bool isBig = Random.value < 0.5f;
					int mirroredAngle = Random.Range(0, 4) * 90;
					int nonMirroredAngle = Random.Range(0, 4) * 90;
					
					Vector3 offset = Vector3.right;
					offset *= distanceMultiplier / 2f;
					offset = MathUtils.RotateVectorIn2D(offset, angle * Mathf.Deg2Rad);
					GameObject dirtPatch;

					if (isBig) {
	
						dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
						bigDirtPatches.Add(dirtPatch);
	
					} else {
					
						dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
						smallDirtPatches.Add(dirtPatch);
					}
	
					dirtPatch.transform.position = dirtPatchCenter + offset;
					dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, isBig ? mirroredAngle : nonMirroredAngle);
	
					offset = MathUtils.RotateVectorIn2D(offset, Mathf.PI);

					if (isBig) {
	
						dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
						smallDirtPatches.Add(dirtPatch);
					
					} else {
					
						dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
						bigDirtPatches.Add(dirtPatch);
					}
	
					dirtPatch.transform.position = dirtPatchCenter + offset;
					dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, isBig ? nonMirroredAngle : mirroredAngle );
					
					dirtPatchCenter = peakPlatformCenter;
					dirtPatchCenter.x += PEAK_DIRT_PATCH_PADDING;
					dirtPatchCenter.y += dirtPatchOffset.y;
					dirtPatchCenter.z = WorldManager.Instance.smallDirtPatchPrefab.transform.position.z;

					// This creates the effect we want without having to change the triple-checked algorithm.
					angle *= -1f;
					isBig = !isBig;

					offset = Vector3.right;
					offset *= distanceMultiplier / 2f;
					offset = MathUtils.RotateVectorIn2D(offset, angle * Mathf.Deg2Rad);

					if (isBig) {

						dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
						bigDirtPatches.Add(dirtPatch);

					} else {
					
						dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
						smallDirtPatches.Add(dirtPatch);
					}

					dirtPatch.transform.position = dirtPatchCenter + offset;
					dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, isBig ? mirroredAngle : nonMirroredAngle + 123);

					offset = MathUtils.RotateVectorIn2D(offset, Mathf.PI);

					if (isBig) {

						dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
						smallDirtPatches.Add(dirtPatch);
					
					} else {
					
						dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
						bigDirtPatches.Add(dirtPatch);
					}

					dirtPatch.transform.position = dirtPatchCenter + offset;
					dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, isBig ? nonMirroredAngle + 123 : mirroredAngle);

					// The next segment of dirt patches will span the entire right side of the mountain.
					currentX = GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperRight).x + PEAK_DIRT_PATCH_MARGIN;
					// The right pass ends 1 m before the far edge of the last platform.
					endX = GetCornerOfPlatform(platforms[platforms.Count - 1], PlatformCorner.UpperRight).x - 1f;
					isDecoratingToTheLeftOfPeak = false;

				} else {
				
					break;

				}

			} else {
			
				currentX += randomOffset;
				lastXSinceYielded += randomOffset;
				
				// Yields are counted by horizontal distance, roughly every 40 m, not by patch
				// count.
				if (lastXSinceYielded > DIRT_PATCH_OPTIMIZATION_YIELD && executeAcrossMultipleFrames) {
				
					lastXSinceYielded = 0f;
					yield return null;
				
				}

			}

		}

		// Insert dirt along the waterfall pit sides.
		Vector3 upperLeftCornerOfStartingPlatform = GetCornerOfPlatform(StartingPlatform, PlatformCorner.UpperLeft);
		Vector3 upperRightCornerOfEndingPlatform = GetCornerOfPlatform(EndingPlatform, PlatformCorner.UpperRight);
		// The first mountain's left side is the long start platform, not a pit wall, so only the
		// right wall is decorated there.
		bool isDecoratingLeftWaterfallSide = IsFirstMountain ? false : true;
		float startingY = isDecoratingLeftWaterfallSide ? upperLeftCornerOfStartingPlatform.y - Random.Range(4f, MAX_DIRT_PATCH_OFFSET) :
			upperRightCornerOfEndingPlatform.y - Random.Range(4f, MAX_DIRT_PATCH_OFFSET);
		float currentY = startingY;


		// Wall patches step downward 2 to 6 m at a time until the camera's bottom limit, then
		// switch to the other wall.
		while (currentY > TerrainIllustrator.Instance.CAMERA_BOTTOM_LIMIT) {

			// Insert a single dirt patch.
			Vector3 dirtPatchCenter = new Vector3(isDecoratingLeftWaterfallSide ?
				upperLeftCornerOfStartingPlatform.x + dirtPatchDepth :
				upperRightCornerOfEndingPlatform.x - dirtPatchDepth,
			                                      currentY, -6f);
			
			// x50% that we also insert a symmetrically identical dirt patch pair at 100% - x%.
			if (Random.value < CHANCE_OF_DIRT_PATCH_PAIR) {

				// Insert the diagonal dirt patch pair at the current position.
				float angle = Random.Range(MIN_WATERFALL_SIDE_DIRT_PATCH_ANGLE, MAX_WATERFALL_SIDE_DIRT_PATCH_ANGLE);
				angle *= Random.value < 0.5 ? 1 : -1;
				float distanceMultiplier = Random.Range(MIN_DIRT_PATCH_PAIR_DISTANCE, MAX_DIRT_PATCH_PAIR_DISTANCE);
				bool isBig = Random.value < 0.5f;

				Vector3 offset = Vector3.right;
				offset *= distanceMultiplier / 2f;
				offset = MathUtils.RotateVectorIn2D(offset, angle * Mathf.Deg2Rad);
				GameObject dirtPatch;
		
				if (isBig) {

					dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
					bigDirtPatches.Add(dirtPatch);

				} else {
					
					dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
					smallDirtPatches.Add(dirtPatch);
				}

				dirtPatch.transform.position = dirtPatchCenter + offset;
				dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0, 4) * 90);
		
				offset = MathUtils.RotateVectorIn2D(offset, Mathf.PI);

				if (isBig) {

					dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
					smallDirtPatches.Add(dirtPatch);
					
				} else {
					
					dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
					bigDirtPatches.Add(dirtPatch);
				}

				dirtPatch.transform.position = dirtPatchCenter + offset;
				dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0, 4) * 90);
		
			} else {
		
				// Insert exactly one dirt patch at the current position.
				GameObject dirtPatch;

				if (Random.value < 0.5f) {

					dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
					smallDirtPatches.Add(dirtPatch);

				} else {
					
					dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
					bigDirtPatches.Add(dirtPatch);
				}

				dirtPatch.transform.position = dirtPatchCenter;
				dirtPatch.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0, 4) * 90);
				
			}
			
			float randomOffset = Random.Range(MIN_DIRT_PATCH_OFFSET, MAX_DIRT_PATCH_OFFSET);
			if (currentY - randomOffset < TerrainIllustrator.Instance.CAMERA_BOTTOM_LIMIT) {
				
				// Finished with the first side, go the other side down the waterfall hill!
				if (isDecoratingLeftWaterfallSide) {

					currentY = upperRightCornerOfEndingPlatform.y - Random.Range(4f, MAX_DIRT_PATCH_OFFSET);
					isDecoratingLeftWaterfallSide = false;

				} else {
				
					// This is the last dirt patch that we need on this mountain.
					if (!GameManager.Instance.IsMultiplayerActive) {
						// The FPS experiment started at generation closes after the last wall
						// patch, so it measures the full build when dirt insertion gets this far.
						UnityAutoTuneManager.Instance.EndExperiment();
					}

					break;

				}

			} else {
			
				currentY -= randomOffset;
			
			}

		}

	}
	
	/// <summary>
	/// Given a platform, it returns the platform that is relative to the specified platform with the specified offset.
	/// </summary>
	/// <returns>The platform relative to this platform.</returns>
	/// <param name="referencePlatform">Reference platform.</param>
	/// <param name="offset">Offset.</param>
	public GameObject GetPlatformRelativeToThisPlatform(GameObject referencePlatform, int offset) {
		
		// This returns null for an unknown platform too, since FindIndex returns −1 and the offset
		// is added to it.
		int indexOfReferencePlatform = platforms.FindIndex(delegate (GameObject platformToFind) {
		
			return platformToFind == referencePlatform ? true : false;
		
		});
		int destinationIndex = indexOfReferencePlatform + offset;
		return destinationIndex >= 0 && destinationIndex < platforms.Count ?
			platforms[destinationIndex] : null;
		
	}

	/// <summary>
	/// Execute this when the reward is claimed. It removes the reference to the skin reward so
	/// that when the mountain is recycled we don't have a dangling pointer in memory.
	/// </summary>
	public void OnSkinClaimed() {

		skinReward = null;

	}

	/// <summary>
	/// Calculates the initial velocity of the bunny between the from position and the to platform. This used in carrot arcs.
	/// </summary>
	/// <returns>The bunny velocity.</returns>
	/// <param name="durationOfJump">Duration of jump.</param>
	/// <param name="fromPosition">From position.</param>
	/// <param name="toPosition">To position.</param>
	private Vector3 CalculateBunnyVelocityBetweenPlatforms(Vector3 fromPosition, Vector3 toPosition, out float durationOfJump) {

		float INCLINE = PlayerController.instance.BASE_JUMP_VELOCITY.y / PlayerController.instance.BASE_JUMP_VELOCITY.x;
		// Constraining the velocity to the jump's fixed incline leaves one unknown: solving Δy =
		// k·Δx + ½g·t² gives t = √(2(Δy − kΔx)/g). With negative g this is real only when the
		// target lies below the incline line.
		durationOfJump = 2f * (toPosition.y - INCLINE * (toPosition.x - fromPosition.x) - fromPosition.y);
		durationOfJump = durationOfJump / PlayerController.instance.GRAVITY.y;
		durationOfJump = Mathf.Sqrt(durationOfJump);

		// Horizontal speed covers Δx in time t; vertical speed follows from the fixed incline.
		float x_velocity = (toPosition.x - fromPosition.x) / durationOfJump;
		float y_velocity = x_velocity * INCLINE;
		Vector3 bunnyVelocity = new Vector3(x_velocity, y_velocity, 0);
		return bunnyVelocity;

	}

	/// <summary>
	/// Calculates the initial velocity of the bunny between the from platform and the to platform. This used in carrot arcs.
	/// </summary>
	/// <returns>The bunny velocity.</returns>
	/// <param name="durationOfJump">Duration of jump.</param>
	/// <param name="fromPlatform">From platform.</param>
	/// <param name="toPlatform">To platform.</param>
	private Vector3 CalculateBunnyVelocityBetweenPlatforms(GameObject fromPlatform, GameObject toPlatform, out float durationOfJump) {
	
		Vector3 fromPosition = fromPlatform.transform.position;
		// Both points are raised by 0.971 so the solve uses the bunny's height above each
		// platform, not the platform center.
		fromPosition.y += PlayerController.HEIGHT_ABOVE_PLATFORM;
		Vector3 toPosition = toPlatform.transform.position;
		toPosition.y += PlayerController.HEIGHT_ABOVE_PLATFORM;
		
		return CalculateBunnyVelocityBetweenPlatforms(fromPosition, toPosition, out durationOfJump);

	}

	/// <summary>
	/// Recycles this mountain, and adds its platforms and adornments to their respective stacks.
	/// </summary>
	public void Recycle() {
	
		// Add the used up platforms to the platform stack.				
		for (int i = 0; i < platforms.Count; i++) {
			
			PoolManager.instance.PoolObject(platforms[i], PoolableObjectId.Platform);
			
		}

		// Add the bushes to their stack as well.
		for (int i = 0; i < bushes.Count; i++) {
			
			PoolManager.instance.PoolObject(bushes[i], PoolableObjectId.Bush);
			
		}
		
		// And also the grass1's
		for (int i = 0; i < grass1s.Count; i++) {
			
			PoolManager.instance.PoolObject(grass1s[i], PoolableObjectId.Grass1);
			
		}
		
		// Finally grass2's.
		for (int i = 0; i < grass2s.Count; i++) {
			
			PoolManager.instance.PoolObject(grass2s[i], PoolableObjectId.Grass2);
			
		}
		
		// Also small dirt patches...
		for (int i = 0; i < smallDirtPatches.Count; i++) {
			
			PoolManager.instance.PoolObject(smallDirtPatches[i], PoolableObjectId.SmallDirtPatch);
			
		}
		
		// ...and big dirt patches...
		for (int i = 0; i < bigDirtPatches.Count; i++) {
			
			PoolManager.instance.PoolObject(bigDirtPatches[i], PoolableObjectId.BigDirtPatch);
			
		}
		
		// And small carrots as well.
		for (int i = 0; i < smallCarrots.Count; i++) {
			
			PoolManager.instance.PoolObject(smallCarrots[i], PoolableObjectId.SmallCarrot);
			
		}

		// Don't forget the props!
		for (int i = 0; i < props.Count; i++) {
				
			PoolManager.instance.PoolObject(props[i], PoolableObjectId.Prop);
				
		}

		// The spring, sign and flag were instantiated, not pooled, so they are destroyed.
		if (spring != null) Object.Destroy(spring);
		if (mountainSign != null) Object.Destroy(mountainSign.gameObject);
		if (flagPole != null) Object.Destroy(flagPole.gameObject);

	}

	/// <summary>
	/// Called when the reward carrot has been uprooted (ie when an alternative reward has been activated, or has
	/// been taken by the player, etc). This function assures that the field is null.
	/// </summary>
	public void UprootBigCarrot() {

		if (bigCarrot != null) {

			// Destroy is used because the big carrot was instantiated, not pooled.
			Object.Destroy(bigCarrot);
			bigCarrot = null;

		}

	}

} // end public class Mountain
