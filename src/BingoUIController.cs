/*
 * Drives a nine-tile bingo card screen. Initialize caches each tile's RectTransform, its "Content"
 * child and its "StampRing" child, and measures where the stamp sits relative to a tile; it must
 * run before any other method. SetCard clears the tiles, fills each one from a BingoCard by
 * instantiating the prefab that matches the tile's condition, and sets up the reward banner.
 * StampTile stores the target index, moves the stamp above that tile and fires an Animator
 * trigger; OnStampCameIntoContactWithTile later reads the same index to show that tile's ring. The
 * other On callbacks forward card and reward transitions to BingoSystemController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BingoUIController : MonoBehaviour, IUIController {
    /// <summary>
    /// Assigned in Initialize rather than Awake, so it stays null until Initialize has been called.
    /// </summary>
    public static BingoUIController instance;

    /// <summary>
    /// Vector from a lower tile to the stamp, with x zeroed so the stamp lines up horizontally with
    /// whichever tile it is sent to. Example: stamp at (100, 300) and lower tile at (40, 100) give
    /// (0, 200); stamping a tile at (250, 180) then puts the stamp at (250, 380).
    /// </summary>
    private Vector3 STAMP_PARENT_OFFSET_FROM_TILE;

    /// <summary>
    /// Must hold exactly nine objects, each with direct children named "Content" and "StampRing";
    /// position i here shows card.Tiles[i].
    /// </summary>
    public GameObject[] tiles;

    /// <summary>
    /// Prefabs that SetCard instantiates, one per condition and bunny combination; each must carry
    /// a BingoUITileSetter.
    /// </summary>
    public GameObject BingoBuySkinTile;
    public GameObject BingoCarrotsTile;
    public GameObject BingoHopsAndSkinTile;
    public GameObject BingoMountainTile;
    public GameObject BingoSkinAndCarrotsTile;
    public GameObject BingoSkinAndPointsTile;
    public GameObject BingoSuperHopsAndSkinTile;

    /// <summary>
    /// Read only once, in Initialize, to measure the stamp offset.
    /// </summary>
    public RectTransform anyLowerTile;

    public GameObject stampParent;
    public GameObject backButton;

    public Text upperRewardBanner;
    public Image rewardImage;
    public Text lowerRewardBanner;

    /// <summary>
    /// Input is blocked while this object is active.
    /// </summary>
    public GameObject inputBlocker;

    public Sprite carrotGroupSprite;

    [SerializeField]
    private ParticleSystem puffParticleSystem;

    private Transform[] tileRectTransforms;
    private Transform[] tileContentContainersRectTransforms;
    private GameObject[] stampRings;
    
    private Animator animator;

    private RectTransform stampParentRectTransform;

    /// <summary>
    /// Written by StampTile and read when the stamp makes contact, so a second StampTile call
    /// before contact would put the ring on the newer tile.
    /// </summary>
    private int indexOfTileBeingStamped;

    private bool _wasShownFromMainMenu;
    public bool WasShownFromMainMenu {
        get { return _wasShownFromMainMenu; }
        set { _wasShownFromMainMenu = value; }
    }

    public void Initialize() {
        instance = this;

        // Any count other than nine throws an exception with no message, because the loops below
        // are fixed at nine.
        if (tiles.Length != 9) {
            throw new Exception();
        }

        tileRectTransforms = new RectTransform[9];
        for (int i = 0; i < 9; i++) {
            tileRectTransforms[i] = tiles[i].GetComponent<RectTransform>();
        }

        tileContentContainersRectTransforms = new Transform[9];
        stampRings = new GameObject[9];
        for (int i = 0; i < 9; i++) {
            // Find matches direct children by name; a missing "StampRing" fails at .gameObject
            // with a NullReferenceException.
            tileContentContainersRectTransforms[i] = tileRectTransforms[i].Find("Content");
            stampRings[i] = tileRectTransforms[i].Find("StampRing").gameObject;
        }

        animator = GetComponent<Animator>();
        stampParentRectTransform = stampParent.GetComponent<RectTransform>();
        // Measured once from the positions at this moment, so later changes to the layout are not
        // reflected in the offset.
        STAMP_PARENT_OFFSET_FROM_TILE = stampParentRectTransform.position - anyLowerTile.position;
        STAMP_PARENT_OFFSET_FROM_TILE.x = 0f;
    }

    /// <summary>
    /// The ring is not shown here; it is shown when the stamp reaches the tile, in
    /// OnStampCameIntoContactWithTile.
    /// </summary>
    public void StampTile(int tileIndex) {
        indexOfTileBeingStamped = tileIndex;

        Vector3 targetPosition = tileRectTransforms[indexOfTileBeingStamped].position + STAMP_PARENT_OFFSET_FROM_TILE;
        stampParentRectTransform.position = targetPosition;

        animator.SetTrigger("Stamp");
    }

    public void PlayRewardAnimation() {
        animator.SetTrigger("PlayRewardAnimation");
    }

    public void OnStampCameIntoContactWithTile() {
        stampRings[indexOfTileBeingStamped].SetActive(true);

        // Clearing and stopping before Play restarts the puff from empty even when the previous
        // puff is still playing.
        puffParticleSystem.Clear();
        puffParticleSystem.Stop();
        puffParticleSystem.Play();
    }

    public void OnOldBingoCardHidden() {
        BingoSystemController.instance.OnOldBingoCardHidden();
    }

    public void OnNewBingoCardShown() {
        BingoSystemController.instance.OnNewBingoCardShown();
    }

    public void OnOldRewardHidden() {
        BingoSystemController.instance.OnOldRewardHidden();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount stays the same during the loop
    /// and every index stays valid; the old content remains next to the new content until then.
    /// </summary>
    void Reset() {
        for (int i = 0; i < tileContentContainersRectTransforms.Length; i++) {
            for (int j = 0; j < tileContentContainersRectTransforms[i].childCount; j++) {
                Destroy(tileContentContainersRectTransforms[i].GetChild(j).gameObject);
            }
        }
        
        for (int i = 0; i < stampRings.Length; i++) {
            stampRings[i].SetActive(false);
        }
    }

    /// <summary>
    /// card.Tiles may hold at most nine tiles. Tile.Value must have a value for every condition
    /// except Buy, and Tile.Bunny must name a registered bunny wherever it is used.
    /// </summary>
    public void SetCard(BingoCard card) {
        Reset();

        for (int i = 0; i < card.Tiles.Length; i++) {
            BingoTile tile = card.Tiles[i];
            
            // A condition that matches no case adds no content, but the tile can still receive a
            // ring below.
            switch (tile.Condition) {
                // Buy shows only the bunny's sprite and ignores Value.
                case BingoCondition.Buy: {
                        GameObject tileObject = Instantiate(BingoBuySkinTile, tileContentContainersRectTransforms[i]);
                        BingoUITileSetter tileSetter = tileObject.GetComponent<BingoUITileSetter>();

                        tileSetter.SetImage(BunniesManager.Instance.GetBunny(tile.Bunny.Value).sprite);
                        break;
                    }

                // Carrots is the only condition that accepts either a bunny or no bunny; the
                // carrots-only prefab gets text and no image.
                case BingoCondition.Carrots: {
                        if (tile.Bunny != null) {
                            GameObject tileObject = Instantiate(BingoSkinAndCarrotsTile, tileContentContainersRectTransforms[i]);
                            BingoUITileSetter tileSetter = tileObject.GetComponent<BingoUITileSetter>();

                            tileSetter.SetText(tile.Value.Value.ToString());
                            tileSetter.SetImage(BunniesManager.Instance.GetBunny(tile.Bunny.Value).sprite);
                        } else {
                            GameObject tileObject = Instantiate(BingoCarrotsTile, tileContentContainersRectTransforms[i]);
                            BingoUITileSetter tileSetter = tileObject.GetComponent<BingoUITileSetter>();

                            tileSetter.SetText(tile.Value.Value.ToString());
                        }

                        break;
                    }

                // Hops, SuperHops and Points need a bunny, while Mountain must have none; any
                // other combination throws.
                case BingoCondition.Hops: {
                        if (tile.Bunny != null) {
                            GameObject tileObject = Instantiate(BingoHopsAndSkinTile, tileContentContainersRectTransforms[i]);
                            BingoUITileSetter tileSetter = tileObject.GetComponent<BingoUITileSetter>();

                            tileSetter.SetText(tile.Value.Value.ToString());
                            tileSetter.SetImage(BunniesManager.Instance.GetBunny(tile.Bunny.Value).sprite);
                        }  else {
                            throw new Exception("Unsupported Bingo combination!");
                        }

                        break;
                    }

                case BingoCondition.SuperHops: {
                        if (tile.Bunny != null) {
                            GameObject tileObject = Instantiate(BingoSuperHopsAndSkinTile, tileContentContainersRectTransforms[i]);
                            BingoUITileSetter tileSetter = tileObject.GetComponent<BingoUITileSetter>();

                            tileSetter.SetText(tile.Value.Value.ToString());
                            tileSetter.SetImage(BunniesManager.Instance.GetBunny(tile.Bunny.Value).sprite);
                        }  else {
                            throw new Exception("Unsupported Bingo combination!");
                        }

                        break;
                    }

                case BingoCondition.Mountain: {
                        if (tile.Bunny != null) {
                            throw new Exception("Unsupported Bingo combination!");
                        }
                        
                        GameObject tileObject = Instantiate(BingoMountainTile, tileContentContainersRectTransforms[i]);
                        BingoUITileSetter tileSetter = tileObject.GetComponent<BingoUITileSetter>();

                        tileSetter.SetText(tile.Value.Value.ToString());

                        break;
                    }

                case BingoCondition.Points: {
                        if (tile.Bunny != null) {
                            GameObject tileObject = Instantiate(BingoSkinAndPointsTile, tileContentContainersRectTransforms[i]);
                            BingoUITileSetter tileSetter = tileObject.GetComponent<BingoUITileSetter>();

                            // Example: a Value of 500 displays "500 PTS".
                            tileSetter.SetText(tile.Value.Value.ToString() + " PTS");
                            tileSetter.SetImage(BunniesManager.Instance.GetBunny(tile.Bunny.Value).sprite);
                        }  else {
                            throw new Exception("Unsupported Bingo combination!");
                        }
                        
                        break;
                    }
            }

            // Completed tiles show their ring right away, with no stamp animation.
            if (tile.IsCompleted) {
                stampRings[i].SetActive(true);
            }
        }

        // With no reward, the banner texts and image keep whatever the previous card set.
        if (card.Reward != null) {
            SetReward(card.Reward);
        }
    }

    /// <summary>
    /// Any reward that is not a BingoSkinReward is cast to BingoCarrotReward, so any other subtype
    /// throws InvalidCastException. Example: a carrot reward of 50 shows "WON" and "50 CARROTS!".
    /// </summary>
    public void SetReward(BingoReward reward) {
        if (reward is BingoSkinReward) {
            BingoSkinReward cardReward = (BingoSkinReward)reward;
            upperRewardBanner.text = "UNLOCKED";
            lowerRewardBanner.text = BunniesManager.Instance.GetBunny(cardReward.SkinId).bunnyName;
            rewardImage.sprite = BunniesManager.Instance.GetBunny(cardReward.SkinId).sprite;
        } else {
            BingoCarrotReward cardReward = (BingoCarrotReward)reward;
            upperRewardBanner.text = "WON";
            lowerRewardBanner.text = cardReward.Value + " CARROTS!";
            rewardImage.sprite = carrotGroupSprite;
        }
    }

    public void EnableInput() {
        inputBlocker.gameObject.SetActive(false);
    }

    public void DisableInput() {
        inputBlocker.gameObject.SetActive(true);
    }

    public void Disable() {
        animator.StopPlayback();
        gameObject.SetActive(false);
    }

    public void Enable() {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The object is activated before the trigger so the Animator can run. Stale Idle, Show and
    /// Hide triggers are cleared so that only Show is pending.
    /// </summary>
    public void Show() {
        gameObject.SetActive(true);
        ResetTriggers();
        animator.SetTrigger("Show");
    }

    /// <summary>
    /// The back button object is activated one frame after the trigger is set, through the
    /// coroutine.
    /// </summary>
    public void ShowBackButton() {
        animator.SetTrigger("ShowBackButton");
        StartCoroutine(ShowBackButton_Coroutine());
    }

    IEnumerator ShowBackButton_Coroutine() {
        yield return null;
        backButton.SetActive(true);
    }

    /// <summary>
    /// When immediately is false, only the trigger is set and the button's visibility is left to
    /// the animation.
    /// </summary>
    public void HideBackButton(bool immediately) {
        if (immediately) {
            backButton.SetActive(false);
        } else {
            animator.SetTrigger("HideBackButton");
        }
    }

    /// <summary>
    /// Returns early on an inactive object, so no triggers are queued on a hidden screen. A
    /// non-immediate hide also starts the back button's hide animation.
    /// </summary>
    public void Hide(bool immediately = false) {
        if (!gameObject.activeSelf) return;

        if (immediately) {
            gameObject.SetActive(false);
        } else {
            ResetTriggers();
            animator.SetTrigger("Hide");
            HideBackButton(false);
        }
    }

    /// <summary>
    /// Only these three triggers are cleared; Stamp, PlayRewardAnimation and the back-button
    /// triggers stay pending if they were set.
    /// </summary>
    void ResetTriggers() {
        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Show");
        animator.ResetTrigger("Hide");
    }

    /// <summary>
    /// Returns to the main menu or to the game-over screen, depending on where the bingo screen was
    /// opened from.
    /// </summary>
    public void OnExited() {
        if (WasShownFromMainMenu) {
            UIManager.Instance.ShowMainMenuUI(slide: true);
        } else {
            UIManager.Instance.ShowGameOverUI(isNewHighscore: GameManager.Instance.isNewHighscore, hideOtherImmediately: false);
        }
    }
}
