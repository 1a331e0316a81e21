/*
 * Declares the recording side of a session: Start and Stop, keyed events that are bare or carry
 * one number, string or vector, named vector samples, and GetRecordedData, which returns a byte
 * array, the type IReplayingManager.Load takes.
 */
using UnityEngine;

namespace UnitySocial.Ghost
{
	/// <summary>
	/// Recording of values and events into a session that can be replayed
	/// </summary>
	public interface IRecordingManager
	{
		string[] tags { get; set; }

		float currentTime { get; }

		bool isRecording { get; }

		void Start();

		void Stop();

		void SendEvent(string key, double value);

		void SendEvent(string key, int value);

		void SendEvent(string key, string value);

		void SendEvent(string key, Vector2 value);

		void SendEvent(string key, Vector3 value);

		void SendEvent(string key, Vector4 value);

		void SendEvent(string key);

		void RecordValue(string valueName, Vector2 value);

		void RecordValue(string valueName, Vector3 value);

		void RecordValue(string valueName, Vector4 value);

		byte[] GetRecordedData();
	}
}
