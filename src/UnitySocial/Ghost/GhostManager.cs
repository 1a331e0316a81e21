/*
 * Gives static access to one recording manager and one replaying manager that live as components
 * on a single scene object kept across scene loads. Awake registers the first GhostManager as the
 * shared instance and adds both manager components to its GameObject, and OnDestroy clears that
 * registration. The static recording and replaying properties return the instance's components
 * while it exists. Otherwise they return an object whose members throw NotSupportedException,
 * except Unsubscribe, which does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnitySocial.Ghost
{
	/// <summary>
	/// Main entry to record and replay data in GameObject based workflow
	/// </summary>
	public class GhostManager : MonoBehaviour
	{
		/// <summary>
		/// Interface for manipulating recording manager
		/// </summary>
		public static IRecordingManager recording
		{
			// A new throwing object is built on every access without an instance, so these
			// properties never return null.
			get
			{
				if (m_Instance == null)
					return new FakeImplementation();
				return m_Instance.m_RecordingManager;
			}
		}

		/// <summary>
		/// Interface for manipulating replaying manager
		/// </summary>
		public static IReplayingManager replaying
		{
			get
			{
				// Same rule as recording: with no registered instance, callers get an object that
				// throws on use instead of a null reference.
				if (m_Instance == null)
					return new FakeImplementation();
				return m_Instance.m_ReplayManager;
			}
		}

		private void Awake()
		{
			// Any later GameObject carrying a GhostManager is destroyed whole and Awake returns
			// before adding components, so only the first instance ever owns managers.
			if (m_Instance != null && m_Instance != this)
			{
				Destroy(gameObject);
				return;
			}

			// Both managers sit on this GameObject, so Unity drives their Update and LateUpdate
			// and destroys them together with the manager.
			m_ReplayManager = gameObject.AddComponent<ReplayingManager>();
			m_RecordingManager = gameObject.AddComponent<RecordingManager>();

			// The instance is registered only after both components exist, so the static
			// properties never see null manager fields.
			m_Instance = this;
			// Keeps the manager, and with it both components and any recorded or loaded data,
			// alive across scene loads.
			DontDestroyOnLoad(this);
		}

		private void OnDestroy()
		{
			// Comparing GameObjects means a duplicate destroyed in Awake, which sits on another
			// GameObject, leaves the live instance registered.
			if (m_Instance.gameObject == this.gameObject)
			{
				m_Instance = null;
			}
		}

		/// <summary>
		/// Shared by all GhostManager components; it is null before the first Awake and after the
		/// registered object is destroyed.
		/// </summary>
		private static GhostManager m_Instance;

		private RecordingManager m_RecordingManager;

		private ReplayingManager m_ReplayManager;

		/// <summary>
		/// Implements both interfaces explicitly, so the same class serves both static properties.
		/// </summary>
		private class FakeImplementation : IRecordingManager, IReplayingManager
		{
			public FakeImplementation() { }

			string[] IRecordingManager.tags { get { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); } set { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); } }

			float IRecordingManager.currentTime { get { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); } }

			float IReplayingManager.currentTime { get { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); } }

			float IReplayingManager.duration { get { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); } }

			bool IRecordingManager.isRecording { get { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); } }

			bool IReplayingManager.isReplaying { get { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); } }

			bool IReplayingManager.hasReplayData { get { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); } }

			byte[] IRecordingManager.GetRecordedData() { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IReplayingManager.Load(byte[] replay) { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IRecordingManager.RecordValue(string valueName, UnityEngine.Vector2 value) { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IRecordingManager.RecordValue(string valueName, UnityEngine.Vector3 value) { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IRecordingManager.RecordValue(string valueName, UnityEngine.Vector4 value) { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IReplayingManager.Reset() { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IRecordingManager.SendEvent(string key, double value) { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IRecordingManager.SendEvent(string key, int value) { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IRecordingManager.SendEvent(string key, string value) { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IRecordingManager.SendEvent(string key, UnityEngine.Vector2 value) { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IRecordingManager.SendEvent(string key, UnityEngine.Vector3 value) { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IRecordingManager.SendEvent(string key, UnityEngine.Vector4 value) { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IRecordingManager.SendEvent(string key) { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IRecordingManager.Start() { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IReplayingManager.Start() { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IRecordingManager.Stop() { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IReplayingManager.Stop() { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			void IReplayingManager.Subscribe(string eventName, UnityAction<EventEntry> callback) { throw new NotSupportedException("Ghost Manager was not added to scene or was destroyed already"); }

			/// <summary>
			/// Unsubscribe does nothing here, so teardown code that unsubscribes after the manager
			/// is gone does not throw.
			/// </summary>
			void IReplayingManager.Unsubscribe(string eventName, UnityAction<EventEntry> callback)
			{
				// can be ignored
			}
		}
	}
}
