using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

namespace UnitySocial.Ghost
{
	/// <summary>
	/// Component that exposes playback
	/// </summary>
	[AddComponentMenu("")]
	class ReplayingManager : MonoBehaviour, IReplayingManager
	{
		private const int kEventInitialCapacity = 1024;

		private const int kEventsInitialCapacity = 16;

		private const int kStreamableEventInitialCapacity = 512;

		/// <summary>
		/// Indicates if current status of replay.
		/// </summary>
		bool IReplayingManager.isReplaying
		{
			// A Start request counts as replaying before LateUpdate activates it.
			get { return m_ActiveSession || m_RequestedActiveSessionChange; }
		}

		/// <summary>
		/// Indicates if there is a replay data stored for current session.
		/// </summary>
		bool IReplayingManager.hasReplayData
		{
			get { return (m_EventEntries.Count != 0); }
		}

		/// <summary>
		/// Current time of replay session.
		/// </summary>
		float IReplayingManager.currentTime
		{
			get { return m_CurrentTime; }
		}

		/// <summary>
		/// Duration of loaded session in seconds.
		/// </summary>
		float IReplayingManager.duration
		{
			get { return m_Duration; }
		}

		/// <summary>
		/// Adds a method handler to receive events. Must not be called when existing session is active.
		/// </summary>
		/// <param name="eventName">Name which uniquely identifies the event.</param>
		/// <param name="callback">Method handler that will be called during playback.</param>
		void IReplayingManager.Subscribe(string eventName, UnityAction<EventEntry> callback)
		{
			// Subscriptions cannot change while a session runs or is requested, so the handler set
			// stays fixed during playback.
			ThrowIfActiveSession();

			EventEntryUnityEvent ev;
			if (!m_Events.TryGetValue(eventName, out ev))
			{
				ev = new EventEntryUnityEvent();
				m_Events[eventName] = ev;
			}

			ev.AddListener(callback);
		}

		/// <summary>
		/// Removes a method handler from receivers. Must not be called when existing session is active.
		/// </summary>
		/// <param name="eventName">Name which uniquely identifies the event.</param>
		/// <param name="callback">Method handler that will be called during playback.</param>
		void IReplayingManager.Unsubscribe(string eventName, UnityAction<EventEntry> callback)
		{
			ThrowIfActiveSession();

			EventEntryUnityEvent ev;
			if (m_Events.TryGetValue(eventName, out ev))
			{
				ev.RemoveListener(callback);
			}
		}

		/// <summary>
		/// Resets data of the previously recorded session.
		/// </summary>
		void IReplayingManager.Reset()
		{
			// Clears the main list and the stream tables, so nothing is replayed until the next Load.
			ThrowIfActiveSession();

			m_EventEntries.Clear();
			m_StreamableEventsKeys.Clear();
			m_StreamableEvents.Clear();
		}

		/// <summary>
		/// Loads data of new recording, to be replayed on next session
		/// </summary>
		/// <param name="replay">replay data to load.</param>
		void IReplayingManager.Load(byte[] replay)
		{
			ThrowIfActiveSession();

			// Load first clears all previous data, so a rejected recording leaves nothing to
			// replay.
			m_EventEntries.Clear();
			m_StreamableEventsKeys.Clear();
			m_StreamableEvents.Clear();

			m_EventEntries.AddRange(EventEntry.FromByteArray(replay));
			// Duration is the time of the final entry, normally "end", since entries are stored in
			// time order.
			m_Duration = m_EventEntries.Count > 0 ? System.Linq.Enumerable.Last(m_EventEntries).time : 0f;

			// store all the events
			for (int i = 0; i < m_EventEntries.Count; i++)
			{
				// check if current event is streamable
				if (!m_EventEntries[i].valueStream)
					continue;

				StreamableEvent streamEvent;
				// Stream entries are grouped by name in recorded order, giving each name its own
				// time-ordered key list.
				if (!m_StreamableEvents.TryGetValue(m_EventEntries[i].eventName, out streamEvent))
				{
					streamEvent = new StreamableEvent();
					streamEvent.events = new List<EventEntry>(kStreamableEventInitialCapacity);
					m_StreamableEvents[m_EventEntries[i].eventName] = streamEvent;
					m_StreamableEventsKeys.Add(m_EventEntries[i].eventName);
				}

				streamEvent.events.Add(m_EventEntries[i]);
			}
		}

		/// <summary>
		/// Starts playback session.
		/// </summary>
		void IReplayingManager.Start()
		{
			ThrowIfActiveSession();

			m_FirstFrame = true;
			m_RequestedActiveSessionChange = true;
			// Restarting replays from the first entry; stream indices are kept, so keys consumed
			// in a past run are not replayed again until the next Load.
			m_CurrentEventIndex = 0;
			m_CurrentTime = 0;
		}

		/// <summary>
		/// Stops playback session.
		/// </summary>
		void IReplayingManager.Stop()
		{
			// Stop takes effect at once, unlike Start, which waits for LateUpdate.
			m_RequestedActiveSessionChange = false;
			m_ActiveSession = false;
		}

		private void ThrowIfActiveSession()
		{
			if (m_ActiveSession || m_RequestedActiveSessionChange)
				throw new InvalidOperationException("Cannot perform operation while session is active");
		}

		private void ThrowIfNoActiveSession()
		{
			if (!m_ActiveSession && !m_RequestedActiveSessionChange)
				throw new InvalidOperationException("Cannot perform operation while session is not active");
		}

		/// <summary>
		/// Returns true once every stream has passed its last key.
		/// </summary>
		private bool UpdateInterpolatedValues()
		{
			int numFinishedEvents = 0;
			for (int i = 0; i < m_StreamableEventsKeys.Count; i++)
			{
				StreamableEvent streamableEvent;
				if (!m_StreamableEvents.TryGetValue(m_StreamableEventsKeys[i], out streamableEvent))
				{
					continue;
				}

				if (streamableEvent.index >= streamableEvent.events.Count)
				{
					numFinishedEvents++;
					continue;
				}

				// check if we should process current event, because interpolation time
				// is between current and next keys (event with time stamp), or is before first
				// Time stamp indicates when event should be processed
				if (m_CurrentTime < streamableEvent.events[streamableEvent.index].time)
				{
					continue;
				}

				// update index to point to proper (which has lower time than current) starting event
				if (streamableEvent.events.Count > 1)
				{
					// Advances the index to the last key at or before the current time, but never
					// past the second-to-last key, so index + 1 is always a valid position.
					while (m_CurrentTime > streamableEvent.events[streamableEvent.index + 1].time)
					{
						if (streamableEvent.index < streamableEvent.events.Count - 2)
						{
							streamableEvent.index++;
						}
						else
						{
							// we've reached end
							break;
						}
					}
				}

				int fromIndex = streamableEvent.index;
				int toIndex = fromIndex + 1;
				// With a single key both indices are the same and that key is delivered unchanged.
				toIndex = Math.Min(toIndex, streamableEvent.events.Count - 1);
				float clamppedCurrentTime = m_CurrentTime;
				// Clamping keeps Lerp's fraction within 0 to 1 after the final key.
				if (m_CurrentTime >= streamableEvent.events.Last().time)
				{
					clamppedCurrentTime = streamableEvent.events.Last().time;
				}

				EventEntryUnityEvent unityEventToInvoke;
				if (m_Events.TryGetValue(m_StreamableEventsKeys[i], out unityEventToInvoke))
				{
					if (fromIndex == toIndex)
					{
						unityEventToInvoke.Invoke(streamableEvent.events[fromIndex]);
					}
					else
					{
						unityEventToInvoke.Invoke(EventEntry.Lerp(streamableEvent.events[fromIndex], streamableEvent.events[toIndex], clamppedCurrentTime));
					}
				}

				// After the last key has been delivered once, the stream is marked finished and
				// skipped from then on.
				if (m_CurrentTime >= streamableEvent.events.Last().time)
				{
					streamableEvent.index = streamableEvent.events.Count;
					numFinishedEvents++;
				}

				m_StreamableEvents[m_StreamableEventsKeys[i]] = streamableEvent;
			}

			var allEventsPlayed = (numFinishedEvents == m_StreamableEvents.Count);
			return allEventsPlayed;
		}

		private bool UpdateEvents()
		{
			// The shared index moves past stream entries and delivered events, so each direct
			// event fires only once per run.
			for (int i = m_CurrentEventIndex; i < m_EventEntries.Count; i++, m_CurrentEventIndex++)
			{
				// direct events
				if (m_EventEntries[i].valueStream)
					continue;

				// Stops at the first event that is not yet due, since entries are in time order.
				if (m_EventEntries[i].time > m_CurrentTime)
					break;

				EventEntryUnityEvent unityEventToInvoke;
				if (m_Events.TryGetValue(m_EventEntries[i].eventName, out unityEventToInvoke))
				{
					unityEventToInvoke.Invoke(m_EventEntries[i]);
				}
			}

			// True when every entry, stream entries included, has been passed.
			return (m_CurrentEventIndex == m_EventEntries.Count);
		}

		private void Awake()
		{
			m_EventEntries = new List<EventEntry>(kEventInitialCapacity);
			m_Events = new Dictionary<string, EventEntryUnityEvent>(kEventsInitialCapacity);
			m_StreamableEvents = new Dictionary<string, StreamableEvent>(kEventsInitialCapacity);
			m_StreamableEventsKeys = new List<string>(kEventsInitialCapacity);
		}

		private void Update()
		{
			if (m_ActiveSession)
			{
				if (m_FirstFrame)
				{
					m_FirstFrame = false;
				}
				else
				{
					// As when recording, the first frame stays at time 0 so events stamped 0 fire
					// at once.
					m_CurrentTime += Time.deltaTime;
				}

				var eventCompleted = UpdateEvents();
				var interpolatedValuesCompleted = UpdateInterpolatedValues();

				// The session ends on its own when both direct events and streams are done.
				if (eventCompleted && interpolatedValuesCompleted)
				{
					m_ActiveSession = false;
				}
			}
		}

		/// <summary>
		/// Activation is deferred to LateUpdate, so the first playback Update runs in the frame
		/// after Start.
		/// </summary>
		private void LateUpdate()
		{
			// check if start method was called and switch active session if needed
			if (m_RequestedActiveSessionChange)
			{
				m_ActiveSession = true;
				m_RequestedActiveSessionChange = false;
			}
		}

		/// <summary>
		/// A struct, so a changed index must be stored back into the dictionary or the change is
		/// lost.
		/// </summary>
		private struct StreamableEvent
		{
			public int index;
			public List<EventEntry> events;
		}

		/// <summary>
		/// A non-generic subclass of the generic UnityEvent.
		/// </summary>
		private class EventEntryUnityEvent : UnityEvent<EventEntry>
		{
		}

		private List<EventEntry> m_EventEntries;

		private Dictionary<string, EventEntryUnityEvent> m_Events;

		private float m_CurrentTime;

		private List<string>m_StreamableEventsKeys;

		private Dictionary<string, StreamableEvent> m_StreamableEvents;

		private int m_CurrentEventIndex;

		private bool m_ActiveSession;

		private bool m_RequestedActiveSessionChange;

		private bool m_FirstFrame;

		private float m_Duration;
	}
}
