using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A collected carrot flies across the screen to the HUD counter, adds one carrot to it, then
/// deactivates.
/// </summary>
public class SmallCarrotController : Carrot
{
	#region Constants
	private const float UI_ANIMATION_SPEED = 7.0f;
    #endregion

    #region Variables
    [SerializeField] protected ParticleSystem sparklyParticleSystem;
    #endregion

    #region Overridden methods
    public override void Reset()
    {
        base.Reset();
    }

    public override void OnCollected()
    {
        base.OnCollected();
        StartCoroutine(GravitateTowardsCarrotCounter());
    }
    #endregion

    #region Moving to Loot UI
    /// <summary>
    /// The move is done in screen space, so the carrot homes in on the UI counter even while the
    /// camera moves.
    /// </summary>
    private IEnumerator GravitateTowardsCarrotCounter()
    {
        // Get the target position
        Vector3 target = InGameUIController.instance.CarrotsCounterPosition;

        // Get the position of this item in screen space
        Vector3 positionInScreenSpace = Camera.main.WorldToScreenPoint(transform.position);

        // Stops within 25 pixels of the counter; Lerp only ever covers part of the remaining gap,
        // so an exact match would never end the loop.
        while (!MathUtils.Are2DPointsAlmostEqual(positionInScreenSpace, target, 25f, true))
        {
            // Lerp the item in screen space
            positionInScreenSpace = Vector3.Lerp(positionInScreenSpace, target, UI_ANIMATION_SPEED * Time.fixedDeltaTime); 

            // Move the item in world space with respect to the camera
            transform.position = Camera.main.ScreenToWorldPoint(positionInScreenSpace);

            // Wait for the next frame
            yield return new WaitForFixedUpdate();
        }

		// Increment carrots by 1
		UIManager.Instance.inGameUI.IncrementCarrotsText(true, 1);

        // Deactivate the item
        gameObject.SetActive(false);
    }
	#endregion
}
