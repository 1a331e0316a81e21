using UnityEngine;
using UnityEngine.Events;

namespace UnitySocial.Ghost
{
	/// <summary>
	/// Simple component which sends event during collision with GameObject wiith player tag
	/// </summary>
	public class SimpleCollector : MonoBehaviour
	{
		/// <summary>
		/// Event that should be dispatched
		/// </summary>
		public string eventName;

		/// <summary>
		/// Value that should be send during event
		/// </summary>
		public double value;

		/// <summary>
		/// Event created during collection of data.
		/// </summary>
		[SerializeField]
		public SimpleCollectorEvent Collected = new SimpleCollectorEvent();		
		private void OnTriggerEnter(Collider other)
		{
			// Any object tagged "Player" collects the item, after which it is destroyed so it
			// cannot be collected twice.
			if (other.gameObject.CompareTag("Player"))
			{
				// Destroy waits for the end of the frame, so marked first the item goes even when the
				// recording refuses the event, and it is collected once.
				Destroy(gameObject);
				OnCollected();
			}
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			if (other.gameObject.CompareTag("Player"))
			{
				// Destroy waits for the end of the frame, so marked first the item goes even when the
				// recording refuses the event, and it is collected once.
				Destroy(gameObject);
				OnCollected();
			}
		}

		private void OnCollected()
		{
			// Local event simply calls its components
			Collected.Invoke(eventName, value);

			// Exports data to a central social place
			PlaySession.SendEvent(eventName, value, GhostManager.recording.tags);

			// GhostManager.recording never returns null, so a missing manager shows up as
			// NotSupportedException from the tags read above.
			if (GhostManager.recording == null)
				throw new System.InvalidOperationException("CollectorManager.instance is null, add CollectorManager component to one GameObject in the scene.");

			if (!GhostManager.recording.isRecording)
				throw new System.InvalidOperationException("CollectorManager session is not active");

			// Sent as a double, so the first use fixes this event name to the double type for the
			// session.
			GhostManager.recording.SendEvent(eventName, value);
		}

		[System.Serializable]
		public class SimpleCollectorEvent : UnityEvent<string, double>
		{
		}
	}
}
