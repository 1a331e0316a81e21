using System;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

namespace UnitySocial.Ghost
{
	/// <summary>
	/// Component that exposes recording capabilities
	/// </summary>
	[AddComponentMenu("")]
	class RecordingManager : MonoBehaviour, IRecordingManager
	{
		private const int kEventInitialCapacity = 1024;

		private const int kCacheInitialCapacity = 32;

		/// <summary>
		/// Names of the tags exported along with collected events
		/// </summary>
		string[] IRecordingManager.tags
		{
			get { return m_Tags; }
			set { m_Tags = value; }
		}

		/// <summary>
		/// Get current recording time
		/// </summary>
		float IRecordingManager.currentTime
		{
			get { return m_CurrentTime; }
		}

		/// <summary>
		/// Indicates if recording session is active
		/// </summary>
		bool IRecordingManager.isRecording
		{
			// A Start request counts as recording before LateUpdate activates it, and a pending
			// Stop counts as already stopped.
			get { return (m_ActiveSession || m_RequestedActiveSessionToStart) && !m_RequestedActiveSessionToEnd; }
		}

		/// <summary>
		/// Starts record session. Must not be called when existing session is active.
		/// </summary>
		void IRecordingManager.Start()
		{
			// Start is allowed again once Stop has been requested, even before LateUpdate has
			// ended the old session.
			ThrowIfActiveSession();

			// Clear previous session
			m_RequestedActiveSessionToStart = true;
			m_RequestedActiveSessionToEnd = false;
			m_FirstFrame = true;
			m_CurrentTime = 0;
			// Clearing entries and types means any data not fetched through GetRecordedData is
			// lost.
			m_CacheEntries.Clear();
			m_EventEntries.Clear();
			m_TypeIdForEvent.Clear();

			// Goes straight into the final list at time 0, bypassing the cache, so every recording
			// starts with "begin".
			m_EventEntries.Add(EventEntry.Create(m_CurrentTime, "begin"));
		}

		/// <summary>
		/// Submits an event to session with a value of double type
		/// </summary>
		/// <param name="key">Name which uniquely identifies the event.</param>
		/// <param name="value">Value to be stored in event.</param>
		void IRecordingManager.SendEvent(string key, double value)
		{
			// Only an activated session is accepted, so events sent in the same frame as Start,
			// before LateUpdate, throw.
			ThrowIfNoActiveSession();
			// The first value sent under a key fixes its type for the rest of the session; a later
			// value of another type throws.
			ThrowIfNotValidTypeForEventKey(key, typeof(double));

			m_CacheEntries.Add(EventEntry.Create(m_CurrentTime, key, value));
		}

		/// <summary>
		/// Submits an event to session with a value of int type
		/// </summary>
		/// <param name="key">Name which uniquely identifies the event.</param>
		/// <param name="value">Value to be stored in event.</param>
		void IRecordingManager.SendEvent(string key, int value)
		{
			ThrowIfNoActiveSession();
			ThrowIfNotValidTypeForEventKey(key, typeof(int));

			m_CacheEntries.Add(EventEntry.Create(m_CurrentTime, key, value));
		}

		/// <summary>
		/// Submits an event to session with a value of string type
		/// </summary>
		/// <param name="key">Name which uniquely identifies the event.</param>
		/// <param name="value">Value to be stored in event.</param>
		void IRecordingManager.SendEvent(string key, string value)
		{
			ThrowIfNoActiveSession();
			// value.GetType() throws on a null string before any type is recorded for the key.
			ThrowIfNotValidTypeForEventKey(key, value.GetType());

			m_CacheEntries.Add(EventEntry.Create(m_CurrentTime, key, value));
		}

		/// <summary>
		/// Submits an event to session with a value of vector2 type
		/// </summary>
		/// <param name="key">Name which uniquely identifies the event.</param>
		/// <param name="value">Value to be stored in event.</param>
		void IRecordingManager.SendEvent(string key, UnityEngine.Vector2 value)
		{
			ThrowIfNoActiveSession();
			ThrowIfNotValidTypeForEventKey(key, typeof(Vector2));

			// With the stream flag off this value is delivered as a single event on replay, not
			// interpolated.
			m_CacheEntries.Add(EventEntry.Create(m_CurrentTime, key, value, false));
		}

		/// <summary>
		/// Submits an event to session with a value of vector3 type
		/// </summary>
		/// <param name="key">Name which uniquely identifies the event.</param>
		/// <param name="value">Value to be stored in event.</param>
		void IRecordingManager.SendEvent(string key, UnityEngine.Vector3 value)
		{
			ThrowIfNoActiveSession();
			ThrowIfNotValidTypeForEventKey(key, typeof(Vector3));

			m_CacheEntries.Add(EventEntry.Create(m_CurrentTime, key, value, false));
		}

		/// <summary>
		/// Submits an event to session with a value of vector4 type
		/// </summary>
		/// <param name="key">Name which uniquely identifies the event.</param>
		/// <param name="value">Value to be stored in event.</param>
		void IRecordingManager.SendEvent(string key, UnityEngine.Vector4 value)
		{
			ThrowIfNoActiveSession();
			ThrowIfNotValidTypeForEventKey(key, typeof(Vector4));

			m_CacheEntries.Add(EventEntry.Create(m_CurrentTime, key, value, false));
		}

		/// <summary>
		/// Submits an event to session with no value
		/// </summary>
		/// <param name="key">Name which uniquely identifies the event.</param>
		void IRecordingManager.SendEvent(string key)
		{
			ThrowIfNoActiveSession();
			// Null marks a key used without a value, so the same key cannot later carry a value.
			ThrowIfNotValidTypeForEventKey(key, null);

			m_CacheEntries.Add(EventEntry.Create(m_CurrentTime, key));
		}

		/// <summary>
		/// Submits stream event. It will produces interpolated events during replaying session.
		/// </summary>
		/// <param name="valueName">Name which uniquely identifies the event.</param>
		/// <param name="value">Value to be stored in event.</param>
		void IRecordingManager.RecordValue(string valueName, UnityEngine.Vector2 value)
		{
			ThrowIfNoActiveSession();
			ThrowIfNotValidTypeForEventKey(valueName, typeof(Vector2));

			// With the stream flag on, replay blends between consecutive values recorded under
			// this name.
			m_CacheEntries.Add(EventEntry.Create(m_CurrentTime, valueName, value, true));
		}

		/// <summary>
		/// Submits stream event. It will produces interpolated events during replaying session.
		/// </summary>
		/// <param name="valueName">Name which uniquely identifies the event.</param>
		/// <param name="value">Value to be stored in event.</param>
		void IRecordingManager.RecordValue(string valueName, UnityEngine.Vector3 value)
		{
			ThrowIfNoActiveSession();
			ThrowIfNotValidTypeForEventKey(valueName, typeof(Vector3));

			m_CacheEntries.Add(EventEntry.Create(m_CurrentTime, valueName, value, true));
		}

		/// <summary>
		/// Submits stream event. It will produces interpolated events during replaying session.
		/// </summary>
		/// <param name="valueName">Name which uniquely identifies the event.</param>
		/// <param name="value">Value to be stored in event.</param>
		void IRecordingManager.RecordValue(string valueName, UnityEngine.Vector4 value)
		{
			ThrowIfNoActiveSession();
			ThrowIfNotValidTypeForEventKey(valueName, typeof(Vector4));

			m_CacheEntries.Add(EventEntry.Create(m_CurrentTime, valueName, value, true));
		}

		/// <summary>
		/// Stops record session. Must be called only when the active session exists.
		/// </summary>
		void IRecordingManager.Stop()
		{
			// Stop is accepted as soon as Start has been requested, even before the session has
			// been activated.
			ThrowIfNoActiveOrRequestedSession();

			// "end" and the entries cached this frame are flushed now with the current time, so
			// GetRecordedData right after Stop holds them, also for a session not yet activated.
			m_CacheEntries.Add(EventEntry.Create(m_CurrentTime, "end"));
			for (int i = 0; i < m_CacheEntries.Count; i++)
			{
				m_EventEntries.Add(m_CacheEntries[i].UpdateTime(m_CurrentTime));
			}
			m_CacheEntries.Clear();

			m_RequestedActiveSessionToStart = false;
			m_RequestedActiveSessionToEnd = true;
		}

		/// <summary>
		/// Returns dumped data from last session
		/// </summary>
		byte[] IRecordingManager.GetRecordedData()
		{
			// Data is available only once no session is active or requested; the recording
			// persists until the next Start.
			ThrowIfActiveSession();
			return EventEntry.ToByteArray(m_EventEntries.ToArray());
		}

		private void ThrowIfActiveSession()
		{
			// Same condition as isRecording.
			if ((m_ActiveSession || m_RequestedActiveSessionToStart) && !m_RequestedActiveSessionToEnd)
				throw new InvalidOperationException("Cannot perform operation while session is active");
		}

		private void ThrowIfNoActiveSession()
		{
			if (!m_ActiveSession)
				throw new InvalidOperationException("Cannot perform operation while session is not active");
		}

		private void ThrowIfNoActiveOrRequestedSession()
		{
			if (!m_ActiveSession && !m_RequestedActiveSessionToStart)
				throw new InvalidOperationException("Cannot perform operation while session is not active");
		}

		private void ThrowIfNotValidTypeForEventKey(string key, Type type)
		{
			Type originalType;
			if (m_TypeIdForEvent.TryGetValue(key, out originalType))
			{
				if (originalType != type)
					throw new InvalidOperationException(string.Format("Event '{0}' can hold only values of type '{1}'", key, originalType == null ? "without type" : originalType.Name));
			}
			else
			{
				m_TypeIdForEvent[key] = type;
			}
		}

		private void Awake()
		{
			m_EventEntries = new List<EventEntry>(kEventInitialCapacity);
			m_CacheEntries = new List<EventEntry>(kCacheInitialCapacity);
			m_TypeIdForEvent = new Dictionary<string, Type>(8);
		}

		private void Update()
		{
			if (m_ActiveSession)
			{
				// The first active frame stays at time 0, matching the "begin" entry.
				if (m_FirstFrame)
				{
					m_FirstFrame = false;
				}
				else
				{
					m_CurrentTime += Time.deltaTime;
				}
			}
		}

		/// <summary>
		/// Time advances in Update and cached entries are stamped in LateUpdate, so every entry
		/// sent in one frame gets that frame's time.
		/// </summary>
		private void LateUpdate()
		{
			// this method is placed in LateUpdate to provide a possibility for replay events call their event handler before recording session starts again

			// check if start method was called and switch active session if needed
			if (m_RequestedActiveSessionToStart)
			{
				m_ActiveSession = true;
				m_RequestedActiveSessionToStart = false;
			}

			// check if current session is still active
			if (m_ActiveSession)
			{
				for (int i = 0; i < m_CacheEntries.Count; i++)
				{
					// Entries get the flush time, not the time they were sent, which keeps all
					// entries time-ordered.
					m_EventEntries.Add(m_CacheEntries[i].UpdateTime(m_CurrentTime));
				}
				m_CacheEntries.Clear();
			}

			// check if stop method was called and switch active session if needed
			if (m_RequestedActiveSessionToEnd)
			{
				m_ActiveSession = false;
				m_RequestedActiveSessionToEnd = false;
			}
		}

		private string[] m_Tags = new string[0];

		private List<EventEntry> m_EventEntries;

		private List<EventEntry> m_CacheEntries;

		private float m_CurrentTime;

		private bool m_ActiveSession;

		private bool m_RequestedActiveSessionToStart;

		private bool m_RequestedActiveSessionToEnd;

		private Dictionary<string, Type> m_TypeIdForEvent;

		private bool m_FirstFrame;
	}
}
