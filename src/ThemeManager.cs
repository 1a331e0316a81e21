/*
 * Chooses a colour theme for the level and pushes its colours into the sky, background mountain,
 * starting platform and terrain renderers. On Awake the single instance copies the shared
 * materials so recolouring touches only this scene's renderers. It then fills its lookup tables:
 * theme key to ColorScheme and back, theme key to prop sprites, and bunny id to theme key.
 * ChooseNewColorScheme takes the scheme from the player's selected bunny, writes it into the
 * copied materials and the starting platform, shows or hides props and stores the in-game prop.
 * ModifyCurrentColorsInScene then recolours objects already built, so it must run after a scheme
 * has been chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThemeManager : MonoBehaviour {

	/// <summary>
	/// Keys for the themes. RANDOM has no colour scheme of its own. LoadColorSchemes registers a
	/// scheme for each of the other twenty keys, so looking RANDOM up in colorSchemeDictionary
	/// throws KeyNotFoundException.
	/// </summary>
	public enum ThemeKey {
		RANDOM,
		DEFAULT,
		BLUENIGHT,
		BLUEDAY,
		DAWN,
		DUSK,
		MIDNIGHT,
		SNOWY,
		FOGGY,
		LUNAR,
		PALEO,
		INDUSTRIAL,
		SILENTFILM,
		GOLDEN,
		GROOVY,
		POOPY,
		CANDYPINK,
		CARNIVAL,
		Espresso,
		GreenHillZone,
		Jungle
	};

	/// <summary>
	/// Static handle assigned at the start of Awake. If more than one ThemeManager wakes, other
	/// code reaches whichever one woke last.
	/// </summary>
	public static ThemeManager Instance;

	/// <summary>
	/// Forward table from theme to its colours, built once in LoadColorSchemes. Every key except
	/// RANDOM has an entry.
	/// </summary>
	Dictionary<ThemeKey,ColorScheme> colorSchemeDictionary;
	/// <summary>
	/// Reverse table that ChooseNewColorScheme uses to learn which theme a chosen scheme belongs
	/// to, because the prop tables are keyed by theme. Each scheme is added here in the same step
	/// as its forward entry, so the two tables always hold the same pairs.
	/// </summary>
	Dictionary<ColorScheme,ThemeKey> themeKeyDictionary;

	/// <summary>
	/// Theme-to-sprite tables for far-mountain, near-mountain and starting props. ConfigureProps
	/// replaces all three with new dictionaries. A theme with no entry gets the matching prop
	/// renderers disabled.
	/// </summary>
	[SerializeField] Dictionary<ThemeKey,Sprite> farMountainPropDictionary, nearMountainPropDictionary, inGamePropDictionary;

	[Header("Options")]
	public ThemeKey themeToLoad;

	/// <summary>
	/// Links each selectable bunny to the theme whose colours show when that bunny is chosen.
	/// Several bunnies may share one theme.
	/// </summary>
	Dictionary<BunniesManager.BunnyId,ThemeKey> bunniesToThemesDictionary;

	[Header("References")]

	public MeshRenderer[] skyMeshRenderers;

	public SpriteRenderer[] farMountainSpriteRenderers;
	/// <summary>
	/// Each A, B and C layer has an outline group and a fill group. CreateAndLinkRuntimeMaterials
	/// gives every outline group the one nearMountainMaterial copy and every fill group the one
	/// nearMountainFillMaterial copy.
	/// </summary>
	public SpriteRenderer[] nearMountainASpriteRenderers,nearMountainAFillSpriteRenderers;
	public SpriteRenderer[] nearMountainBSpriteRenderers,nearMountainBFillSpriteRenderers;
	public SpriteRenderer[] nearMountainCSpriteRenderers,nearMountainCFillSpriteRenderers;

	/// <summary>
	/// Props drawn over the mountains. ChooseNewColorScheme either gives them the theme's sprite
	/// and enables them, or disables them all.
	/// </summary>
	public SpriteRenderer[] farMountainPropSpriteRenderers,nearMountainPropSpriteRenderers;
	/// <summary>
	/// The single prop at the start of the level, also shown or hidden per theme.
	/// </summary>
	public SpriteRenderer startingPropSpriteRenderer;

	/// <summary>
	/// Assigned in the Inspector, then replaced in Awake by per-instance copies. After Awake these
	/// fields point at the copies, and ChooseNewColorScheme recolours those copies.
	/// </summary>
	public Material skyMaterial,farMountainMaterial,nearMountainMaterial,nearMountainFillMaterial;

	/// <summary>
	/// Tinted directly with terrain colours two and three, because they are not driven by the
	/// shared materials.
	/// </summary>
	public SpriteRenderer startingPlatformBaseRenderer,startingPlatformFillRenderer;

	ColorScheme _colorScheme;
	/// <summary>
	/// Scheme last applied by ChooseNewColorScheme. It stays unset until that method has run once.
	/// </summary>
	public ColorScheme ColorScheme { get { return _colorScheme; } }

	/// <summary>
	/// Inspector sprites that ConfigureProps copies into the in-game prop table during Awake.
	/// Changing these fields later does not update the table.
	/// </summary>
	public Sprite WashingMachineSprite,FightingDummySprite,StoneBunnySprite,SnowManSprite;

	Sprite currentThemeInGameProp;
	/// <summary>
	/// In-game prop of the current theme, or null when the theme has none.
	/// ModifyCurrentColorsInScene puts it on every mountain prop.
	/// </summary>
	public Sprite CurrentThemeInGameProp { get { return currentThemeInGameProp; } }


	/// <summary>
	/// The order matters. The materials must be copied before anything recolours them, and every
	/// table must exist before ChooseNewColorScheme, which reads all of them.
	/// </summary>
	void Awake() {

		Instance = this;

		CreateAndLinkRuntimeMaterials();
		LoadColorSchemes();
		ConfigureProps();
		LinkBunniesToThemes();

	}

	/// <summary>
	/// new Material(source) makes a copy of the Inspector material, so SetColor on the copy leaves
	/// the project asset unchanged. Each renderer group is pointed at one shared copy, so one
	/// SetColor call recolours the whole group.
	/// </summary>
	void CreateAndLinkRuntimeMaterials() {

		skyMaterial = new Material(skyMaterial);
		farMountainMaterial = new Material(farMountainMaterial);
		nearMountainMaterial = new Material(nearMountainMaterial);
		nearMountainFillMaterial = new Material(nearMountainFillMaterial);

		// Every sky mesh gets the same skyMaterial copy, so all sky pieces always show the same
		// two colours.
		foreach (MeshRenderer meshRenderer in skyMeshRenderers)
			meshRenderer.material = skyMaterial;
		foreach (SpriteRenderer spriteRenderer in farMountainSpriteRenderers)
			spriteRenderer.material = farMountainMaterial;
		// Layers A, B and C all get nearMountainMaterial, so the three near ranges can never
		// differ in colour from each other.
		foreach (SpriteRenderer spriteRenderer in nearMountainASpriteRenderers)
			spriteRenderer.material = nearMountainMaterial;
		foreach (SpriteRenderer spriteRenderer in nearMountainBSpriteRenderers)
			spriteRenderer.material = nearMountainMaterial;
		foreach (SpriteRenderer spriteRenderer in nearMountainCSpriteRenderers)
			spriteRenderer.material = nearMountainMaterial;

		// The fill sprites use their own copy, which lets a fill colour differ from its outline
		// colour.
		foreach (SpriteRenderer spriteRenderer in nearMountainAFillSpriteRenderers)
			spriteRenderer.material = nearMountainFillMaterial;
		foreach (SpriteRenderer spriteRenderer in nearMountainBFillSpriteRenderers)
			spriteRenderer.material = nearMountainFillMaterial;
		foreach (SpriteRenderer spriteRenderer in nearMountainCFillSpriteRenderers)
			spriteRenderer.material = nearMountainFillMaterial;

	}

	/// <summary>
	/// Builds one ColorScheme per theme and registers it in both tables. Each block starts from a
	/// new ColorScheme() and sets all fourteen colour fields. Dictionary.Add throws
	/// ArgumentException on a repeated key, so a theme key can appear in only one block. Both
	/// tables are recreated at the top, so calling this again does not hit duplicates.
	/// </summary>
	void LoadColorSchemes() {

		colorSchemeDictionary = new Dictionary<ThemeKey, ColorScheme>();
		themeKeyDictionary = new Dictionary<ColorScheme, ThemeKey>();


		// DEFAULT writes its channels as 0..1 floats. The three-argument Color constructor leaves
		// alpha at 1.
		ColorScheme scheme = new ColorScheme();

		// Every scheme in this method sets TerrainFirstColor to this same (.345, .122, .349). Only
		// terrain colours two to five change from theme to theme.
		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(1, .843f, .165f);
		scheme.TerrainThirdColor = new Color(1, .937f, .741f);
		scheme.TerrainFourthColor = new Color(.894f, .659f, .4745f);
		scheme.TerrainFifthColor = new Color(.29f, .188f, .2f);

		scheme.SkyPrimaryColor = new Color(.5098f,.9019f,.9098f);
		scheme.SkySecondaryColor = new Color(.8196f, 1, .8667f); 

		scheme.FarMountainPrimaryColor = new Color(.5294f, .898f, .8549f);
		scheme.FarMountainSecondaryColor = new Color(.251f, .5255f, .6784f);

		scheme.NearMountainPrimaryColor = new Color(.5843f, .9098f, .851f);
		scheme.NearMountainSecondaryColor = new Color(.2745f, .5922f, .7294f);

		scheme.NearMountainFillPrimaryColor = new Color(.4f, .8235f, .8314f);
		scheme.NearMountainFillSecondaryColor = new Color(.2824f, .5255f, .6745f);

		colorSchemeDictionary.Add(ThemeKey.DEFAULT, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.DEFAULT);



		scheme = new ColorScheme();

		// Channels are written as byte/255f from here on. The f makes the division floating point:
		// 60/255f ≈ 0.235, while 60/255 in integers would give 0.
		scheme.SkyPrimaryColor = new Color(60/255f, 47/255f, 156/255f);
		scheme.SkySecondaryColor = new Color(93/255f, 84/255f, 156/255f);

		scheme.FarMountainPrimaryColor = new Color(54/255f, 24/255f, 130/255f);
		scheme.FarMountainSecondaryColor = new Color(119/255f, 120/255f, 138/255f);

		scheme.NearMountainPrimaryColor = new Color(61/255f, 139/255f, 235/255f);
		scheme.NearMountainSecondaryColor = new Color(139/255f, 80/255f, 191/255f);

		scheme.NearMountainFillPrimaryColor = new Color(53/255f, 93/255f, 222/255f);
		scheme.NearMountainFillSecondaryColor = new Color(135/255f, 98/255f, 202/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(255/255f, 236/255f, 196/255f);
		scheme.TerrainThirdColor = new Color(59/255f, 134/255f, 1);
		scheme.TerrainFourthColor = new Color(91/255f, 66/255f, 219/255f);
		scheme.TerrainFifthColor = new Color(52/255f, 17/255f, 128/255f);

		colorSchemeDictionary.Add(ThemeKey.BLUENIGHT, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.BLUENIGHT);


		scheme = new ColorScheme();

		// GreenHillZone repeats BLUENIGHT's terrain colours two to five exactly. Only its sky and
		// mountain colours differ.
		scheme.TerrainFirstColor = new Color(.345f,.122f,.349f);
		scheme.TerrainSecondColor = new Color(255/255f, 236/255f, 196/255f);
		scheme.TerrainThirdColor = new Color(59/255f, 134/255f, 1);
		scheme.TerrainFourthColor = new Color(91/255f, 66/255f, 219/255f);
		scheme.TerrainFifthColor = new Color(52/255f, 17/255f, 128/255f);

		scheme.SkyPrimaryColor = new Color(.533f,.9255f,.8863f);
		scheme.SkySecondaryColor = new Color(.9373f,   1  , .8314f);

		scheme.FarMountainPrimaryColor = new Color(.349f, .9137f, .7608f);
		scheme.FarMountainSecondaryColor = new Color(.3569f, .6235f, .6902f);

		scheme.NearMountainPrimaryColor = new Color(.5686f, .9294f, .6588f);
		scheme.NearMountainSecondaryColor = new Color(.2784f, .6549f, .7412f);

		scheme.NearMountainFillPrimaryColor = new Color(.3922f,.8706f,.6784f);
		scheme.NearMountainFillSecondaryColor = new Color(.2118f, .5804f, .7255f);

		colorSchemeDictionary.Add(ThemeKey.GreenHillZone,scheme);
		themeKeyDictionary.Add(scheme,ThemeKey.GreenHillZone);




		scheme = new ColorScheme();

		// DAWN's two sky colours. The GOLDEN block below uses the same two values.
		scheme.SkyPrimaryColor = new Color(232/255f, 225/255f, 146/255f);
		scheme.SkySecondaryColor = new Color(255/255f, 247/255f, 227/255f);

		scheme.FarMountainPrimaryColor = new Color(254/255f, 127/255f, 99/255f);
		scheme.FarMountainSecondaryColor = new Color(207/255f, 76/255f, 224/255f);

		scheme.NearMountainPrimaryColor = new Color(242/255f, 196/255f, 63/255f);
		scheme.NearMountainSecondaryColor = new Color(230/255f, 136/255f, 62/255f);

		scheme.NearMountainFillPrimaryColor = new Color(237/255f, 157/255f, 55/255f);
		scheme.NearMountainFillSecondaryColor = new Color(219/255f, 112/255f, 141/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(252/255f, 228/255f, 54/255f);
		scheme.TerrainThirdColor = new Color(225/255f, 115/255f, 55/255f);
		scheme.TerrainFourthColor = new Color(173/255f, 46/255f, 84/255f);
		scheme.TerrainFifthColor = new Color(105/255f, 38/255f, 79/255f);

		colorSchemeDictionary.Add(ThemeKey.DAWN, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.DAWN);



		scheme = new ColorScheme();

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(1, .988f, .858f);
		scheme.TerrainThirdColor = new Color(1, .917f, .721f);
		scheme.TerrainFourthColor = new Color(.423f, .278f, .38f);
		scheme.TerrainFifthColor = new Color(.298f, .074f, .325f);

		scheme.SkyPrimaryColor = new Color(.8902f, .8431f, .8f);
		scheme.SkySecondaryColor = new Color(.992f, 1, .956f);

		scheme.FarMountainPrimaryColor = new Color(.749f, .686f, .674f);
		scheme.FarMountainSecondaryColor = new Color(.4706f, .121f, .298f);

		scheme.NearMountainPrimaryColor = new Color(.87f, .819f, .749f);
		scheme.NearMountainSecondaryColor = new Color(.654f, .564f, .67f);

		scheme.NearMountainFillPrimaryColor = new Color(.788f, .729f, .67f);
		scheme.NearMountainFillSecondaryColor = new Color(.65f, .47f, .5294f);

		colorSchemeDictionary.Add(ThemeKey.Espresso, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.Espresso);



		scheme = new ColorScheme();

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(1, .988f, .541f);
		scheme.TerrainThirdColor = new Color(.96f,.784f,.141f);
		scheme.TerrainFourthColor = new Color(.254f, .643f, .568f);
		scheme.TerrainFifthColor = new Color(.113f, .278f, .345f);

		scheme.SkyPrimaryColor = new Color(.2352f, .9098f, .8784f);
		scheme.SkySecondaryColor = new Color(.5176f, 1, .6156f);

		scheme.FarMountainPrimaryColor = new Color(.1215f, .7686f, .7568f);
		scheme.FarMountainSecondaryColor = new Color(.545f, .6705f, .4745f);

		scheme.NearMountainPrimaryColor = new Color(.1058f, .8784f, .7607f);
		scheme.NearMountainSecondaryColor = new Color(.0784f, .5725f, .6588f);

		scheme.NearMountainFillPrimaryColor = new Color(.1647f, .749f, .7411f);
		scheme.NearMountainFillSecondaryColor = new Color(.4666f, .6392f, .5372f);

		colorSchemeDictionary.Add(ThemeKey.Jungle, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.Jungle);



		scheme = new ColorScheme();

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		// Color.white is (1, 1, 1, 1), the same value as new Color(1, 1, 1) used in several later
		// blocks.
		scheme.TerrainSecondColor = Color.white;
		scheme.TerrainThirdColor = new Color(.3255f, .8902f, .9294f);
		scheme.TerrainFourthColor = new Color(.2157f, .4863f, .7765f);
		scheme.TerrainFifthColor = new Color(.149f, .239f, .537f);

		scheme.SkyPrimaryColor = new Color(.6118f, .9059f, .9245f);
		scheme.SkySecondaryColor = Color.white;

		scheme.FarMountainPrimaryColor = new Color(.4275f, .7804f, .851f);
		scheme.FarMountainSecondaryColor = new Color(.2196f, .4627f, .851f);

		scheme.NearMountainPrimaryColor = new Color(.561f,.949f,1);
		scheme.NearMountainSecondaryColor = new Color(.1216f, .6824f, .9294f);

		scheme.NearMountainFillPrimaryColor = new Color(.243f, .757f, .9608f);
		scheme.NearMountainFillSecondaryColor = new Color(.5686f,.9294f, 1);

		colorSchemeDictionary.Add(ThemeKey.SNOWY, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.SNOWY);
	

		scheme = new ColorScheme();

		// FOGGY uses one grey, (213, 216, 222)/255, for both sky fields and for the far-mountain
		// primary colour.
		scheme.SkyPrimaryColor = new Color(213/255f, 216/255f, 222/255f);
		scheme.SkySecondaryColor = new Color(213/255f, 216/255f, 222/255f);

		scheme.FarMountainPrimaryColor = new Color(213/255f, 216/255f, 222/255f);
		scheme.FarMountainSecondaryColor = new Color(69/255f, 59/255f, 107/255f);

		scheme.NearMountainPrimaryColor = new Color(246/255f, 246/255f, 1);
		scheme.NearMountainSecondaryColor = new Color(183/255f, 181/255f, 186/255f);

		scheme.NearMountainFillPrimaryColor = new Color(177/255f, 178/255f, 199/255f);
		scheme.NearMountainFillSecondaryColor = new Color(214/255f, 215/255f, 224/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = Color.white;
		scheme.TerrainThirdColor = new Color(197/255f, 197/255f, 207/255f);
		scheme.TerrainFourthColor = new Color(122/255f, 115/255f, 140/255f);
		scheme.TerrainFifthColor = new Color(66/255f, 64/255f, 84/255f);

		colorSchemeDictionary.Add(ThemeKey.FOGGY, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.FOGGY);


		scheme = new ColorScheme();

		scheme.SkyPrimaryColor = new Color(188/255f, 213/255f, 237/255f);
		scheme.SkySecondaryColor = new Color(1,1,1);

		scheme.FarMountainPrimaryColor = new Color(92/255f, 103/255f,176/255f);
		scheme.FarMountainSecondaryColor = new Color(201/255f, 204/255f, 1);

		scheme.NearMountainPrimaryColor = new Color(143/255f, 188/255f, 1);
		scheme.NearMountainSecondaryColor = new Color(103/255f, 138/255f, 235/255f);

		scheme.NearMountainFillPrimaryColor = new Color(106/255f, 129/255f, 204/255f);
		scheme.NearMountainFillSecondaryColor = new Color(130/255f, 163/255f, 245/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = Color.white;
		scheme.TerrainThirdColor = new Color(98/255f, 115/255f, 239/255f);
		scheme.TerrainFourthColor = new Color(83/255f, 62/255f, 168/255f);
		scheme.TerrainFifthColor = new Color(38/255f, 40/255f, 105/255f);

		colorSchemeDictionary.Add(ThemeKey.BLUEDAY, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.BLUEDAY);


		scheme = new ColorScheme();

		scheme.SkyPrimaryColor = new Color(232/255f, 225/255f, 146/255f);
		scheme.SkySecondaryColor = new Color(255/255f, 247/255f, 227/255f);

		scheme.FarMountainPrimaryColor = new Color(250/255f, 123/255f, 45/255f);
		scheme.FarMountainSecondaryColor = new Color(255/255f, 249/255f, 179/255f);

		scheme.NearMountainPrimaryColor = new Color(1, 232/255f, 82/255f);
		scheme.NearMountainSecondaryColor = new Color(224/255f, 162/255f, 63/255f);

		scheme.NearMountainFillPrimaryColor = new Color(230/255f, 161/255f, 58/255f);
		scheme.NearMountainFillSecondaryColor = new Color(242/255f, 202/255f, 153/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(253/255f, 1, 196/255f);
		scheme.TerrainThirdColor = new Color(235/255f, 148/255f, 60/255f);
		scheme.TerrainFourthColor = new Color(184/255f, 77/255f, 47/255f);
		scheme.TerrainFifthColor = new Color(92/255f, 36/255f, 51/255f);

		colorSchemeDictionary.Add(ThemeKey.GOLDEN, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.GOLDEN);



		scheme = new ColorScheme();

		// LUNAR also gives both sky fields the same colour, (32, 15, 61)/255.
		scheme.SkyPrimaryColor = new Color(32/255f, 15/255f, 61/255f);
		scheme.SkySecondaryColor = new Color(32/255f, 15/255f, 61/255f);

		scheme.FarMountainPrimaryColor = new Color(101/255f, 107/255f, 138/255f);
		scheme.FarMountainSecondaryColor = new Color(19/255f, 21/255f, 71/255f);

		scheme.NearMountainPrimaryColor = new Color(239/255f, 244/255f, 1);
		scheme.NearMountainSecondaryColor = new Color(121/255f, 139/255f, 173/255f);

		scheme.NearMountainFillPrimaryColor = new Color(124/255f, 150/255f, 194/255f);
		scheme.NearMountainFillSecondaryColor = new Color(195/255f, 208/255f, 222/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = Color.white;
		scheme.TerrainThirdColor = new Color(112/255f, 144/255f, 186/255f);
		scheme.TerrainFourthColor = new Color(55/255f, 81/255f, 133/255f);
		scheme.TerrainFifthColor = new Color(29/255f, 39/255f, 84/255f);

		colorSchemeDictionary.Add(ThemeKey.LUNAR, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.LUNAR);


		scheme = new ColorScheme();

		scheme.SkyPrimaryColor = new Color(1, 66/255f, 54/255f);
		scheme.SkySecondaryColor = new Color(1, 249/255f, 71/255f);

		scheme.FarMountainPrimaryColor = new Color(50/255f, 38/255f, 61/255f);
		scheme.FarMountainSecondaryColor = new Color(1, 153/255f, 191/255f);

		scheme.NearMountainPrimaryColor = new Color(107/255f, 67/255f, 101/255f);
		scheme.NearMountainSecondaryColor = new Color(1, 140/255f, 82/255f);

		scheme.NearMountainFillPrimaryColor = new Color(117/255f, 75/255f, 100/255f);
		scheme.NearMountainFillSecondaryColor = new Color(230/255f, 107/255f, 69/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(1, 227/255f, 95/255f);
		scheme.TerrainThirdColor = new Color(1, 129/255f, 47/255f);
		scheme.TerrainFourthColor = new Color(219/255f, 73/255f, 50/255f);
		scheme.TerrainFifthColor = new Color(120/255f, 37/255f, 85/255f);

		colorSchemeDictionary.Add(ThemeKey.DUSK, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.DUSK);


		scheme = new ColorScheme();

		scheme.SkyPrimaryColor = new Color(197/255f, 203/255f, 217/255f);
		scheme.SkySecondaryColor = new Color(223/255f, 242/255f, 232/255f);

		scheme.FarMountainPrimaryColor = new Color(57/255f, 57/255f, 94/255f);
		scheme.FarMountainSecondaryColor = new Color(145/255f, 145/255f, 163/255f);

		scheme.NearMountainPrimaryColor = new Color(151/255f, 156/255f, 186/255f);
		scheme.NearMountainSecondaryColor = new Color(142/255f, 136/255f, 148/255f);

		scheme.NearMountainFillPrimaryColor = new Color(97/255f, 97/255f, 133/255f);
		scheme.NearMountainFillSecondaryColor = new Color(182/255f, 181/255f, 191/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = Color.white;
		scheme.TerrainThirdColor = new Color(162/255f, 164/255f, 186/255f);
		scheme.TerrainFourthColor = new Color(83/255f, 85/255f, 122/255f);
		scheme.TerrainFifthColor = new Color(45/255f, 44/255f, 77/255f);

		colorSchemeDictionary.Add(ThemeKey.INDUSTRIAL, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.INDUSTRIAL);


		scheme = new ColorScheme();

		scheme.SkyPrimaryColor = new Color(207/255f, 220/255f, 1);
		scheme.SkySecondaryColor = new Color(176/255f, 1, 183/255f);

		scheme.FarMountainPrimaryColor = new Color(119/255f, 79/255f, 138/255f);
		scheme.FarMountainSecondaryColor = new Color(235/255f, 152/255f, 210/255f);

		scheme.NearMountainPrimaryColor = new Color(227/255f, 110/255f, 161/255f);
		scheme.NearMountainSecondaryColor = new Color(199/255f, 180/255f, 222/255f);

		scheme.NearMountainFillPrimaryColor = new Color(191/255f, 103/255f, 161/255f);
		scheme.NearMountainFillSecondaryColor = new Color(175/255f, 144/255f, 199/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(1, 234/255f, 194/255f);
		scheme.TerrainThirdColor = new Color(1, 79/255f, 167/255f);
		scheme.TerrainFourthColor = new Color(161/255f, 46/255f, 150/255f);
		scheme.TerrainFifthColor = new Color(101/255f, 28/255f, 133/255f);

		colorSchemeDictionary.Add(ThemeKey.CANDYPINK, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.CANDYPINK);



		scheme = new ColorScheme();

		// 1*220/255f evaluates as (1*220)/255f = 220/255 ≈ 0.863. The leading 1* does not change
		// the value.
		scheme.SkyPrimaryColor = new Color(92/255f, 1, 1*220/255f);
		scheme.SkySecondaryColor = new Color(202/255f, 1, 97/255f);

		scheme.FarMountainPrimaryColor = new Color(33/255f, 148/255f, 161/255f);
		scheme.FarMountainSecondaryColor = new Color(180/255f, 224/255f, 1*166/255f);

		scheme.NearMountainPrimaryColor = new Color(101/255f, 230/255f, 165/255f);
		scheme.NearMountainSecondaryColor = new Color(65/255f, 196/255f, 170/255f);

		scheme.NearMountainFillPrimaryColor = new Color(68/255f, 179/255f, 155/255f);
		scheme.NearMountainFillSecondaryColor = new Color(146/255f, 214/255f, 171/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(230/255f, 223/255f, 30/255f);
		scheme.TerrainThirdColor = new Color(191/255f, 104/255f, 82/255f);
		scheme.TerrainFourthColor = new Color(115/255f, 60/255f, 77/255f);
		scheme.TerrainFifthColor = new Color(77/255f, 35/255f, 69/255f);

		colorSchemeDictionary.Add(ThemeKey.PALEO, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.PALEO);



		scheme = new ColorScheme();

		scheme.SkyPrimaryColor = new Color(204/255f, 196/255f, 1);
		scheme.SkySecondaryColor = new Color(247/255f, 1, 217/255f);

		scheme.FarMountainPrimaryColor = new Color(110/255f, 68/255f, 163/255f);
		scheme.FarMountainSecondaryColor = new Color(238/255f, 159/255f, 252/255f);

		scheme.NearMountainPrimaryColor = new Color(186/255f, 151/255f, 240/255f);
		scheme.NearMountainSecondaryColor = new Color(164/255f, 131/255f, 242/255f);

		scheme.NearMountainFillPrimaryColor = new Color(138/255f, 98/255f, 199/255f);
		scheme.NearMountainFillSecondaryColor = new Color(187/255f, 173/255f, 250/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(248/255f, 1, 189/255f);
		scheme.TerrainThirdColor = new Color(164/255f, 97/255f, 196/255f);
		scheme.TerrainFourthColor = new Color(103/255f, 54/255f, 163/255f);
		scheme.TerrainFifthColor = new Color(41/255f, 22/255f, 82/255f);

		colorSchemeDictionary.Add(ThemeKey.GROOVY, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.GROOVY);



		scheme = new ColorScheme();

		scheme.SkyPrimaryColor = new Color(195/255f, 204/255f, 224/255f);
		scheme.SkySecondaryColor = new Color(1, 1, 1);

		scheme.FarMountainPrimaryColor = new Color(108/255f, 94/255f, 156/255f);
		scheme.FarMountainSecondaryColor = new Color(170/255f, 200/255f, 212/255f);

		scheme.NearMountainPrimaryColor = new Color(173/255f, 188/255f, 224/255f);
		scheme.NearMountainSecondaryColor = new Color(147/255f, 141/255f, 196/255f);

		scheme.NearMountainFillPrimaryColor = new Color(142/255f, 138/255f, 184/255f);
		scheme.NearMountainFillSecondaryColor = new Color(165/255f, 180/255f, 217/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(1, 1, 1);
		scheme.TerrainThirdColor = new Color(207/255f, 209/255f, 227/255f);
		scheme.TerrainFourthColor = new Color(119/255f, 115/255f, 158/255f);
		scheme.TerrainFifthColor = new Color(72/255f, 50/255f, 87/255f);

		colorSchemeDictionary.Add(ThemeKey.SILENTFILM, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.SILENTFILM);



		scheme = new ColorScheme();

		scheme.SkyPrimaryColor = new Color(1, 241/255f, 186/255f);
		scheme.SkySecondaryColor = new Color(1, 1, 1);

		scheme.FarMountainPrimaryColor = new Color(115/255f, 67/255f, 57/255f);
		scheme.FarMountainSecondaryColor = new Color(220/255f, 191/255f, 171/255f);

		scheme.NearMountainPrimaryColor = new Color(224/255f, 190/255f, 140/255f);
		scheme.NearMountainSecondaryColor = new Color(128/255f, 72/255f, 52/255f);

		scheme.NearMountainFillPrimaryColor = new Color(125/255f, 67/255f, 46/255f);
		scheme.NearMountainFillSecondaryColor = new Color(207/255f, 159/255f, 140/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(1, 1, 174/255f);
		scheme.TerrainThirdColor = new Color(148/255f, 77/255f, 59/255f);
		// Given as a float rather than a fraction. .36078432f equals 92/255f to float precision.
		scheme.TerrainFourthColor = new Color(.36078432f, .16078432f, .12156863f);
		scheme.TerrainFifthColor = new Color(54/255f, 10/255f, 15/255f);

		colorSchemeDictionary.Add(ThemeKey.POOPY, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.POOPY);




		scheme = new ColorScheme();

		scheme.SkyPrimaryColor = new Color(156/255f, 231/255f, 236/255f);
		scheme.SkySecondaryColor = new Color(1, 1, 1);

		scheme.FarMountainPrimaryColor = new Color(212/255f, 111/255f, 155/255f);
		scheme.FarMountainSecondaryColor = new Color(222/255f, 206/255f, 215/255f);

		// CARNIVAL's near-mountain primary and secondary colours are the same as GOLDEN's.
		scheme.NearMountainPrimaryColor = new Color(1, 232/255f, 82/255f);
		scheme.NearMountainSecondaryColor = new Color(224/255f, 162/255f, 63/255f);

		scheme.NearMountainFillPrimaryColor = new Color(237/255f, 97/255f, 114/255f);
		scheme.NearMountainFillSecondaryColor = new Color(239/255f, 187/255f, 159/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(1, 1, 1);
		scheme.TerrainThirdColor = new Color(1, 221/255f, 0);
		scheme.TerrainFourthColor = new Color(1, 48/255f, 120/255f);
		scheme.TerrainFifthColor = new Color(132/255f, 40/255f, 150/255f);

		colorSchemeDictionary.Add(ThemeKey.CARNIVAL, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.CARNIVAL);





		scheme = new ColorScheme();

		scheme.SkyPrimaryColor = new Color(66/255f, 41/255f, 77/255f);
		scheme.SkySecondaryColor = new Color(89/255f, 71/255f, 107/255f);

		scheme.FarMountainPrimaryColor = new Color(61/255f, 29/255f, 63/255f);
		scheme.FarMountainSecondaryColor = new Color(117/255f, 101/255f, 117/255f);

		scheme.NearMountainPrimaryColor = new Color(89/255f, 67/255f, 110/255f);
		scheme.NearMountainSecondaryColor = new Color(152/255f, 134/255f, 163/255f);

		scheme.NearMountainFillPrimaryColor = new Color(121/255f, 100/255f, 135/255f);
		scheme.NearMountainFillSecondaryColor = new Color(177/255f, 166/255f, 186/255f);

		scheme.TerrainFirstColor = new Color(.345f, .122f, .349f);
		scheme.TerrainSecondColor = new Color(1, 1, 1);
		scheme.TerrainThirdColor = new Color(132/255f, 116/255f, 140/255f);
		scheme.TerrainFourthColor = new Color(80/255f, 51/255f, 82/255f);
		scheme.TerrainFifthColor = new Color(45/255f, 24/255f, 56/255f);

		// MIDNIGHT is registered last. After it, all twenty non-RANDOM keys have a scheme.
		colorSchemeDictionary.Add(ThemeKey.MIDNIGHT, scheme);
		themeKeyDictionary.Add(scheme, ThemeKey.MIDNIGHT);

	}


	/// <summary>
	/// Only the in-game prop table gets entries. The far and near mountain tables stay empty, so
	/// ChooseNewColorScheme takes the disabling branch for those prop renderers whatever the theme.
	/// </summary>
	void ConfigureProps() {

		inGamePropDictionary = new Dictionary<ThemeKey, Sprite>();
		nearMountainPropDictionary = new Dictionary<ThemeKey, Sprite>();
		farMountainPropDictionary = new Dictionary<ThemeKey, Sprite>();

		// Four themes have a starting prop: FOGGY, SNOWY, DAWN and BLUEDAY. For any other theme
		// ChooseNewColorScheme hides the starting prop and sets CurrentThemeInGameProp to null.
		inGamePropDictionary.Add(ThemeKey.FOGGY, StoneBunnySprite);
		inGamePropDictionary.Add(ThemeKey.SNOWY, SnowManSprite);
		inGamePropDictionary.Add(ThemeKey.DAWN, FightingDummySprite);
		inGamePropDictionary.Add(ThemeKey.BLUEDAY, WashingMachineSprite);
	}


	/// <summary>
	/// Every bunny id the player can select needs an entry here. ChooseNewColorScheme indexes this
	/// table with the selected id, and an id without an entry throws KeyNotFoundException. Listing
	/// an id twice makes Add throw ArgumentException.
	/// </summary>
	void LinkBunniesToThemes() {

		bunniesToThemesDictionary = new Dictionary<BunniesManager.BunnyId, ThemeKey>();

		// For example, FATBUNNY, DUMMYBUNNY, RETROBUNNY and FAKEBUNNY all map to DEFAULT, so
		// choosing any of them shows the DEFAULT colours.
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.FATBUNNY, ThemeKey.DEFAULT);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.DUMMYBUNNY, ThemeKey.DEFAULT);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.RETROBUNNY, ThemeKey.DEFAULT);

		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.SPOOKYBUNNY, ThemeKey.BLUENIGHT);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.ZOMBIEBUNNY, ThemeKey.BLUENIGHT);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.GOTHBUNNY, ThemeKey.BLUENIGHT);

		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.MANIACBUNNY, ThemeKey.BLUEDAY);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.KUNGFUBUNNY, ThemeKey.DAWN);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.GLADIATORBUNNY, ThemeKey.DAWN);

		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.SAMURAIBUNNY, ThemeKey.DUSK);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.BADBUNNY, ThemeKey.MIDNIGHT);

		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.FROSTYBUNNY, ThemeKey.SNOWY);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.GHOSTBUNNY, ThemeKey.FOGGY);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.BONEBUNNY, ThemeKey.FOGGY);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.ASTROBUNNY, ThemeKey.LUNAR);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.ALIENBUNNY, ThemeKey.LUNAR);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.CAVEBUNNY, ThemeKey.PALEO);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.BOSSBUNNY, ThemeKey.INDUSTRIAL);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.ROBOBUNNY, ThemeKey.INDUSTRIAL);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.MIMEBUNNY, ThemeKey.SILENTFILM);

		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.SHINYBUNNY, ThemeKey.GOLDEN);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.SAUDIGAMERBUNNY, ThemeKey.GOLDEN);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.GROOVYBUNNY, ThemeKey.GROOVY);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.POOBUNNY, ThemeKey.POOPY);

		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.PRINCESSBUNNY, ThemeKey.CANDYPINK);

		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.CLOWNBUNNY, ThemeKey.CARNIVAL);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.SIRBUNNY, ThemeKey.Jungle);

		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.SHADOWBUNNY, ThemeKey.MIDNIGHT);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.FAKEBUNNY, ThemeKey.DEFAULT);
		bunniesToThemesDictionary.Add(BunniesManager.BunnyId.ELRATIXBUNNY, ThemeKey.Espresso);



	}

	/// <summary>
	/// Finds the scheme, writes it into the copied materials and the starting platform, notifies
	/// BackgroundMountainsManager, then sets up props, and returns the scheme. It requires Awake to
	/// have run and PlayerDataManager.Instance to exist. With modifyScene false, only the
	/// materials, platform and props change. Pass true to also recolour mountains that are already
	/// built.
	/// </summary>
	public ColorScheme ChooseNewColorScheme(bool chooseRandomly=true,bool modifyScene=false) {

		if (chooseRandomly && themeToLoad == ThemeKey.RANDOM) {
				// Random.Range with int arguments excludes the maximum, so with twenty schemes the
				// index runs from 0 to 19.
				int randomIndex = Random.Range(0,colorSchemeDictionary.Values.Count);
				// Dictionary values cannot be read by index, so they are copied into an array
				// first. The order follows the dictionary's enumeration.
				ColorScheme[] schemes = new ColorScheme[colorSchemeDictionary.Values.Count];
				colorSchemeDictionary.Values.CopyTo(schemes,0);
				_colorScheme = schemes[randomIndex];
		}
		else
			_colorScheme = colorSchemeDictionary[themeToLoad];


		// The scheme applied below comes from the player's selected bunny: id to theme through
		// bunniesToThemesDictionary, then theme to scheme through colorSchemeDictionary. For
		// example, FROSTYBUNNY gives SNOWY, which also brings the snowman as starting prop.
		_colorScheme = colorSchemeDictionary[bunniesToThemesDictionary[PlayerDataManager.Instance.SelectedBunnyId]];


		// "_PrimaryColor" and "_SecondaryColor" are shader property names on these materials.
		// Every renderer in a group shares the copied material, so each pair of calls recolours
		// the whole group at once.
		skyMaterial.SetColor("_PrimaryColor",_colorScheme.SkyPrimaryColor);
		skyMaterial.SetColor("_SecondaryColor",_colorScheme.SkySecondaryColor);

		farMountainMaterial.SetColor("_PrimaryColor",_colorScheme.FarMountainPrimaryColor);
		farMountainMaterial.SetColor("_SecondaryColor",_colorScheme.FarMountainSecondaryColor);

		nearMountainMaterial.SetColor("_PrimaryColor",_colorScheme.NearMountainPrimaryColor);
		nearMountainMaterial.SetColor("_SecondaryColor",_colorScheme.NearMountainSecondaryColor);

		nearMountainFillMaterial.SetColor("_PrimaryColor",_colorScheme.NearMountainFillPrimaryColor);
		nearMountainFillMaterial.SetColor("_SecondaryColor",_colorScheme.NearMountainFillSecondaryColor);

		// The platform sprites take terrain colours two and three, the same colours as bands two
		// and three of the terrain meshes.
		startingPlatformBaseRenderer.color = _colorScheme.TerrainSecondColor;
		startingPlatformFillRenderer.color = _colorScheme.TerrainThirdColor;

		// Hands the new scheme to BackgroundMountainsManager before the props are set up.
		BackgroundMountainsManager.instance.OnColorSchemeUpdated(_colorScheme);

		// Reverse lookup that recovers the theme key, which is what the three prop tables are
		// keyed by.
		ThemeKey themeKey = themeKeyDictionary[_colorScheme];

		// Each prop group is either given the theme's sprite and enabled, or disabled outright, so
		// a prop from the previous theme never stays on screen.
		if (farMountainPropDictionary.ContainsKey(themeKey)) {
			Sprite prop = farMountainPropDictionary[themeKey];
			foreach(SpriteRenderer sr in farMountainPropSpriteRenderers) {
				sr.sprite = prop;
				sr.enabled = true;
			}
		}
		else
			foreach(SpriteRenderer sr in farMountainPropSpriteRenderers)
				sr.enabled = false;
		if (nearMountainPropDictionary.ContainsKey(themeKey)) {
			Sprite prop = nearMountainPropDictionary[themeKey];
			foreach(SpriteRenderer sr in nearMountainPropSpriteRenderers) {
				sr.sprite = prop;
				sr.enabled = true;
			}
		}
		else
			foreach(SpriteRenderer sr in nearMountainPropSpriteRenderers)
				sr.enabled = false;
		// The prop is also kept in currentThemeInGameProp, so ModifyCurrentColorsInScene can put
		// the same sprite on mountain props.
		if (inGamePropDictionary.ContainsKey(themeKey)) {
				startingPropSpriteRenderer.sprite = inGamePropDictionary[themeKey];
				startingPropSpriteRenderer.enabled = true;
				currentThemeInGameProp = inGamePropDictionary[themeKey];
		}
		else {
				startingPropSpriteRenderer.enabled = false;
				currentThemeInGameProp = null;
		}

		// Recolouring existing scene objects is optional and runs last, after _colorScheme and
		// currentThemeInGameProp already hold the values it reads.
		if (modifyScene) {
			ModifyCurrentColorsInScene();
		}

		return _colorScheme;

	}


	/// <summary>
	/// Reapplies _colorScheme to objects that already exist. WorldManager and TerrainIllustrator
	/// reconfigure their own colours first. Then bushes, grass, dirt patches, carrot bases, props
	/// and terrain vertex colours are updated. Calling it before ChooseNewColorScheme has set a
	/// scheme leaves nothing valid to apply.
	/// </summary>
	public void ModifyCurrentColorsInScene() {

		WorldManager.Instance.ConfigureColors();
		TerrainIllustrator.Instance.ConfigureColors();

		List<Mountain> mountains = WorldManager.Instance.Mountains;

		foreach (Mountain mountain in mountains) {
			// Bushes and both kinds of grass take terrain colour two, and dirt patches take colour
			// four. Each of these objects needs a SpriteRenderer component.
			foreach (GameObject bush in mountain.Bushes)
				bush.GetComponent<SpriteRenderer>().color = _colorScheme.TerrainSecondColor;
			foreach (GameObject grass1 in mountain.Grass1s)
				grass1.GetComponent<SpriteRenderer>().color = _colorScheme.TerrainSecondColor;
			foreach (GameObject grass2 in mountain.Grass2s)
				grass2.GetComponent<SpriteRenderer>().color = _colorScheme.TerrainSecondColor;

			foreach (GameObject bigDirtPatch in mountain.BigDirtPatches)
				bigDirtPatch.GetComponent<SpriteRenderer>().color = _colorScheme.TerrainFourthColor;
			foreach (GameObject smallDirtPatch in mountain.SmallDirtPatches)
				smallDirtPatch.GetComponent<SpriteRenderer>().color = _colorScheme.TerrainFourthColor;

			// A mountain may have no big carrot, hence the null check. Its child named "Base" gets
			// terrain colour two. Transform.Find returns null when no child has that name.
			if (mountain.BigCarrot != null)
				mountain.BigCarrot.transform.Find("Base").GetComponent<SpriteRenderer>().color = _colorScheme.TerrainSecondColor;

			// Props get the current theme's in-game sprite. When the theme has none the sprite
			// becomes null and the prop draws nothing.
			foreach (GameObject prop in mountain.Props)
				prop.GetComponent<SpriteRenderer>().sprite = currentThemeInGameProp;
		}

		// The five terrain colours in band order, First to Fifth. List index i is the colour for
		// mesh i.
		List<Color> themeColors = new List<Color>();

		themeColors.Add(_colorScheme.TerrainFirstColor);
		themeColors.Add(_colorScheme.TerrainSecondColor);
		themeColors.Add(_colorScheme.TerrainThirdColor);
		themeColors.Add(_colorScheme.TerrainFourthColor);
		themeColors.Add(_colorScheme.TerrainFifthColor);

		// colors
		foreach (Mountain mountain in mountains) {
			// Each mountain has five meshes once drawn, one per terrain colour band in First..Fifth
			// order; mesh i gets themeColors[i]. One still being drawn has fewer, and gets the
			// colours when it is drawn.
			for (int color=0;color<themeColors.Count && color<mountain.Meshes.Count;color++) {
				// Mesh.colors returns a copy of the per-vertex colour array. Every entry is
				// overwritten with the band colour and the array is then assigned back. A mesh
				// without vertex colours returns an empty array, so it is left uncoloured.
				Color[] colors = mountain.Meshes[color].colors;
				for (int index=0;index<colors.Length;index++) {//sloppy but works
					colors[index] = themeColors[color];
				}
				mountain.Meshes[color].colors = colors;
			}
		}


		// The null check sits in the loop condition, so with no platform meshes the body never
		// runs.
		List<Mesh> platformMeshes = TerrainIllustrator.Instance.StartingPlatformMeshes;
		// The starting platform meshes follow the same five-band order as the mountain meshes and
		// need at least five entries too; a world that starts on a hill has none.
		for(int color = 0; platformMeshes != null && color < themeColors.Count; color++) {
			Color [] colors = platformMeshes[color].colors;
			for (int index = 0; index < colors.Length; index++) {
				colors[index] = themeColors[color];
			}
			// The same copy, fill and assign-back step as for the mountain meshes. Without the
			// assignment the platform mesh would keep its old colours.
			platformMeshes[color].colors = colors;
		}
	}


}
