/*
 * Caches the Animator on Awake. Unfurl sets the weight of animator layer 1 to 1 or 0, following
 * raiseFlag, then enables the Animator.
 */
using UnityEngine;

public class FlagPole : MonoBehaviour
{
    Animator animator;

    void Awake()
    {
        CacheComponents();
    }

    void CacheComponents()
    {
        animator = GetComponent<Animator>();
    }

    public void Unfurl(bool raiseFlag)
    {
        if (!raiseFlag)
        {
            animator.SetLayerWeight(1, 0);
        }
        else
        {
            animator.SetLayerWeight(1, 1);
        }

        animator.enabled = true;
    }
}
