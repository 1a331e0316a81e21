using UnityEngine.Events;

namespace UnitySocial.Ghost
{
	/// <summary>
	/// Playback of a recorded session to the subscribers of its events
	/// </summary>
	public interface IReplayingManager
	{
		float currentTime { get; }

		float duration { get; }

		bool isReplaying { get; }

		bool hasReplayData { get; }

		void Load(byte[] replay);

		void Reset();

		void Start();

		void Stop();

		void Subscribe(string eventName, UnityAction<EventEntry> callback);

		void Unsubscribe(string eventName, UnityAction<EventEntry> callback);
	}
}
