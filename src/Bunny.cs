/*
 * One bunny skin. Two Animators, the body and its outline, receive the same triggers and floats.
 * Smack swaps both for a smack object, and Drown moves the bunny in local Z. Every Update, each
 * outline SpriteRenderer's material gets its transform's world scale, and this is done again
 * before rendering. Ownership is read from PlayerDataManager using bunnyId.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bunny : MonoBehaviour {
    [Header("References")]
    public Sprite sprite;
    public Animator bunny;
    public Animator outline;
    public GameObject smack;

    [Header("Audio")]
    public BunnyAudio jumpAudio;

    [Header("Properties")]
    public string bunnyName;
    public BunniesManager.BunnyId bunnyId;

    public bool IsOwned {
        get { return PlayerDataManager.Instance.GetBunnyOwnership(bunnyId); }
    }

    /// <summary>
    /// Local Z positions applied by Drown; other axes are kept.
    /// </summary>
    private const float Z_DROWNED = 10;
    private const float Z_NORMAL = 0;

    /// <summary>
    /// Built in Awake from the outline's child SpriteRenderers, keyed by each renderer's transform.
    /// </summary>
    private Dictionary<Transform, SpriteRenderer> outlineElements;

    private Vector3 drownedPosition = new Vector3();

    private void Awake() {
        FindOutlineElements();
    }

    private void Update() {
        ScaleOutlineElements();
    }

    /// <summary>
    /// Pending triggers are cleared first so that a trigger from an earlier call cannot fire after
    /// this one.
    /// </summary>
    public void Animate(string animationTrigger) {
        ResetTriggers();
        bunny.SetTrigger(animationTrigger);
        if (outline != null) outline.SetTrigger(animationTrigger);
    }

    public void SetLandingSpeed(float landingSpeed) {
        bunny.SetFloat("LandingSpeed", landingSpeed);
        if (outline != null) outline.SetFloat("LandingSpeed", landingSpeed);
    }

    public void Enable() {
        gameObject.SetActive(true);
    }

    public void Disable() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Undoes both Smack and Drown.
    /// </summary>
    public void ResetBunny() {
        bunny.gameObject.SetActive(true);
        outline.gameObject.SetActive(true);
        smack.gameObject.SetActive(false);
        Drown(false);
    }

    public void Smack() {
        bunny.gameObject.SetActive(false);
        outline.gameObject.SetActive(false);
        smack.gameObject.SetActive(true);
    }

    public void Drown(bool isDrowned = true) {
        // Reuses the drownedPosition field and keeps the current local x and y.
        drownedPosition.Set(transform.localPosition.x, transform.localPosition.y, isDrowned ? Z_DROWNED : Z_NORMAL);
        transform.localPosition = drownedPosition;
    }

    public void Mute() {
        if (jumpAudio != null) jumpAudio.Mute();
    }

    public void UnMute() {
        if (jumpAudio != null) jumpAudio.UnMute();
    }

    /// <summary>
    /// Can be called again to rebuild the cache after outline children change. Unity allows one
    /// renderer per GameObject, so the transform keys never repeat.
    /// </summary>
    public void FindOutlineElements() {
        if (outlineElements == null) {
            outlineElements = new Dictionary<Transform, SpriteRenderer>();
        } else {
            outlineElements.Clear();
        }

        foreach (SpriteRenderer sprite in outline.GetComponentsInChildren<SpriteRenderer>()) {
            outlineElements.Add(sprite.transform, sprite);
        }
    }

    /// <summary>
    /// Reading .material gives each renderer its own material instance, so the floats apply per
    /// sprite. Example: a lossyScale of (2, 0.5) sets horizontalScale to 2 and verticalScale to
    /// 0.5.
    /// </summary>
    void ScaleOutlineElements() {
        if (outlineElements == null) FindOutlineElements();

        foreach (KeyValuePair<Transform, SpriteRenderer> pair in outlineElements) {
            Transform transform = pair.Key;
            SpriteRenderer spriteRenderer = pair.Value;

            spriteRenderer.material.SetFloat("horizontalScale", transform.lossyScale.x);
            spriteRenderer.material.SetFloat("verticalScale", transform.lossyScale.y);
        }
    }

    void OnWillRenderObject() {
        ScaleOutlineElements();
    }

    /// <summary>
    /// Clears the same six triggers on both Animators, keeping the body and the outline in step.
    /// </summary>
    void ResetTriggers() {
        bunny.ResetTrigger("Idle");
        bunny.ResetTrigger("Squash");
        bunny.ResetTrigger("Wiggle");
        bunny.ResetTrigger("Unsquash");
        bunny.ResetTrigger("Jump");
        bunny.ResetTrigger("Land");

        if (outline != null) {
            outline.ResetTrigger("Idle");
            outline.ResetTrigger("Squash");
            outline.ResetTrigger("Wiggle");
            outline.ResetTrigger("Unsquash");
            outline.ResetTrigger("Jump");
            outline.ResetTrigger("Land");
        }
    }
}
