/*
 * Forwards presses and releases on this UI element to the player's jump handlers, using the
 * PlayerController taken from GameManager in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JumpButtonController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private PlayerController player;

    void Start()
	{
		this.player = GameManager.Instance.player;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		player.OnJumpButtonPressed();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		player.OnJumpButtonReleased();
	}
}
