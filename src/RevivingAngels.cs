/*
 * Plays the revive animation on demand. The object hides itself in Awake. ReviveBunny reactivates
 * it and fires the Revive trigger, and OnAnimationEnded hands control back to PlayerController
 * before hiding again.
 */
using UnityEngine;

public class RevivingAngels : MonoBehaviour
{
    public static RevivingAngels instance;

    Animator animator;

    void Awake () {
        instance = this;
        animator = GetComponent<Animator> ();
        Disable ();
    }

    public void ReviveBunny () {
        Enable ();
        animator.SetTrigger ("Revive");
    }

    public void OnAnimationEnded () {
        PlayerController.instance.OnReviveAnimationEnded ();
        Disable ();
    }

    public void Disable () {
        gameObject.SetActive (false);
    }

    public void Enable () {
        gameObject.SetActive (true);
    }
}
