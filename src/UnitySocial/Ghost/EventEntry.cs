using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace UnitySocial.Ghost
{
	/// <summary>
	/// Entry that stores data about single event
	/// </summary>
	public struct EventEntry
	{
		/// <summary>
		/// The numeric value of each member is written to and read from the binary format, so
		/// reordering or inserting members changes the meaning of saved data.
		/// </summary>
		private enum EntryType
		{
			Int,
			Double,
			Vector2,
			Vector3,
			Vector4,
			String,
			None
		}

		/// <summary>
		/// Written as the first four bytes of every serialized recording; FromByteArray rejects any
		/// data that does not start with it.
		/// </summary>
		private const uint k_Magic = 0xe5e6aa79;

		/// <summary>
		/// Every field is assigned here because a struct constructor must initialise all fields;
		/// callers then set the type and the single value that matters through an object
		/// initializer.
		/// </summary>
		private EventEntry(float time, string eventName, bool valueStream)
		{
			this.time = time;
			this.eventName = eventName;
			this.valueStream = valueStream;

			m_IntValue = default(int);
			m_DoubleValue = default(double);
			m_Vector2Value = default(Vector2);
			m_Vector3Value = default(Vector3);
			m_Vector4Value = default(Vector4);
			m_StringValue = default(string);

			// Placeholder type only; every Create overload and FromByteArray overwrite it.
			m_EntryType = EntryType.Int;
		}

		/// <summary>
		/// Integer value kept by event
		/// </summary>
		public int valueInt
		{
			get
			{
				ThrowIfNotValidType(EntryType.Int);
				return m_IntValue;
			}
		}

		/// <summary>
		/// Double value kept by event
		/// </summary>
		public double valueDouble
		{
			get
			{
				ThrowIfNotValidType(EntryType.Double);
				return m_DoubleValue;
			}
		}

		/// <summary>
		/// String value kept by event
		/// </summary>
		public string valueString
		{
			get
			{
				ThrowIfNotValidType(EntryType.String);
				return m_StringValue;
			}
		}

		/// <summary>
		/// Vector2 value kept by event
		/// </summary>
		public UnityEngine.Vector2 valueVector2
		{
			get
			{
				ThrowIfNotValidType(EntryType.Vector2);
				return m_Vector2Value;
			}
		}

		/// <summary>
		/// Vector3 value kept by event
		/// </summary>
		public UnityEngine.Vector3 valueVector3
		{
			get
			{
				ThrowIfNotValidType(EntryType.Vector3);
				return m_Vector3Value;
			}
		}

		/// <summary>
		/// Vector4 value kept by event
		/// </summary>
		public UnityEngine.Vector4 valueVector4
		{
			get
			{
				ThrowIfNotValidType(EntryType.Vector4);
				return m_Vector4Value;
			}
		}

		/// <summary>
		/// Creates new instance with int value of event
		/// </summary>
		/// <param name="time">Time to store.</param>
		/// <param name="eventName">Name of the event to store.</param>
		/// <param name="value">Value of the event to store.</param>
		internal static EventEntry Create(float time, string eventName, int value)
		{
			// Only Vector2, Vector3 and Vector4 entries can be streams; scalar, string and empty
			// entries are always created with the stream flag off.
			return new EventEntry(time, eventName, false) { m_EntryType = EntryType.Int, m_IntValue = value };
		}

		/// <summary>
		/// Creates new instance with double value of event
		/// </summary>
		/// <param name="time">Time to store.</param>
		/// <param name="eventName">Name of the event to store.</param>
		/// <param name="value">Value of the event to store.</param>
		internal static EventEntry Create(float time, string eventName, double value)
		{
			return new EventEntry(time, eventName, false) { m_EntryType = EntryType.Double, m_DoubleValue = value };
		}

		/// <summary>
		/// Creates new instance with string value of event
		/// </summary>
		/// <param name="time">Time to store.</param>
		/// <param name="eventName">Name of the event to store.</param>
		/// <param name="value">Value of the event to store.</param>
		internal static EventEntry Create(float time, string eventName, string value)
		{
			return new EventEntry(time, eventName, false) { m_EntryType = EntryType.String, m_StringValue = value };
		}

		/// <summary>
		/// Creates new instance with vector2 value of event
		/// </summary>
		/// <param name="time">Time to store.</param>
		/// <param name="eventName">Name of the event to store.</param>
		/// <param name="value">Value of the event to store.</param>
		/// <param name="stream">Indicates if value is stream.</param>
		internal static EventEntry Create(float time, string eventName, UnityEngine.Vector2 value, bool stream)
		{
			return new EventEntry(time, eventName, stream) { m_EntryType = EntryType.Vector2, m_Vector2Value = value };
		}

		/// <summary>
		/// Creates new instance with vector3 value of event
		/// </summary>
		/// <param name="time">Time to store.</param>
		/// <param name="eventName">Name of the event to store.</param>
		/// <param name="value">Value of the event to store.</param>
		/// <param name="stream">Indicates if value is stream.</param>
		internal static EventEntry Create(float time, string eventName, UnityEngine.Vector3 value, bool stream)
		{
			return new EventEntry(time, eventName, stream) { m_EntryType = EntryType.Vector3, m_Vector3Value = value };
		}

		/// <summary>
		/// Creates new instance with vector4 value of event
		/// </summary>
		/// <param name="time">Time to store.</param>
		/// <param name="eventName">Name of the event to store.</param>
		/// <param name="value">Value of the event to store.</param>
		/// <param name="stream">Indicates if value is stream.</param>
		internal static EventEntry Create(float time, string eventName, UnityEngine.Vector4 value, bool stream)
		{
			return new EventEntry(time, eventName, stream) { m_EntryType = EntryType.Vector4, m_Vector4Value = value };
		}

		/// <summary>
		/// Creates new instance with no value
		/// </summary>
		/// <param name="time">Time to store.</param>
		/// <param name="eventName">Name of the event to store.</param>
		internal static EventEntry Create(float time, string eventName)
		{
			// Used for markers such as "begin" and "end"; no value is written for it, only the
			// header fields.
			return new EventEntry(time, eventName, false) { m_EntryType = EntryType.None };
		}

		/// <summary>
		/// Creates new instances based on byte array
		/// </summary>
		/// <param name="data">Array of the data to parse.</param>
		internal static EventEntry[] FromByteArray(byte[] data)
		{
			// Layout: magic, name count, names, event count, then per event time (4 bytes), name
			// index (1 byte), stream flag (1 byte), type (4 bytes) and the payload for that type.
			using (var memoryStream = new MemoryStream(data))
			{
				using (var reader = new BinaryReader(memoryStream))
				{
					// Data shorter than four bytes ends in an EndOfStreamException from the reader
					// rather than this warning.
					uint magic = reader.ReadUInt32();
					if (magic != k_Magic)
					{
						Debug.LogWarning("Data has wrong fromat, cannot parse it.");
						return new EventEntry[0];
					}

					// Read array of event names
					int eventNameCount = reader.ReadInt32();
					// every name takes at least its one byte length prefix
					if (eventNameCount < 0 || eventNameCount > memoryStream.Length - memoryStream.Position)
					{
						Debug.LogWarning("Data has wrong fromat, cannot parse it.");
						return new EventEntry[0];
					}
					// Because the count is bounded by the remaining bytes, a corrupt count cannot
					// force a huge allocation here.
					var eventNames = new string[eventNameCount];
					for (int i = 0; i < eventNameCount; i++)
					{
						eventNames[i] = reader.ReadString();
					}

					// Read array of events
					int eventCount = reader.ReadInt32();
					// every event takes at least time, name index, stream flag and entry type
					const int minEventSize = sizeof(float) + sizeof(byte) + sizeof(bool) + sizeof(int);
					// minEventSize is 4 + 1 + 1 + 4 = 10, so 95 remaining bytes allow at most 9
					// events.
					if (eventCount < 0 || eventCount > (memoryStream.Length - memoryStream.Position) / minEventSize)
					{
						Debug.LogWarning("Data has wrong fromat, cannot parse it.");
						return new EventEntry[0];
					}
					var events = new EventEntry[eventCount];
					for (int i = 0; i < eventCount; i++)
					{
						float time = reader.ReadSingle();
						byte eventNameIndex = reader.ReadByte();
						bool stream = reader.ReadBoolean();

						// Rejects the whole recording on one bad index instead of skipping the
						// event, so callers get either every event or none.
						if (eventNameIndex >= eventNames.Length)
						{
							Debug.LogWarning("Event has wrong index.");
							return new EventEntry[0];
						}

						events[i] = new EventEntry(time, eventNames[eventNameIndex], stream);
						// An unknown type number is kept as is and falls through the switch with
						// no payload read, which leaves the following events misaligned.
						events[i].m_EntryType = (EntryType)Enum.ToObject(typeof(EntryType), reader.ReadInt32());
						switch ((EntryType)events[i].m_EntryType)
						{
							case EntryType.Int:
								events[i].m_IntValue = reader.ReadInt32();
								break;
							case EntryType.Double:
								events[i].m_DoubleValue = reader.ReadDouble();
								break;
							case EntryType.Vector2:
								events[i].m_Vector2Value = new Vector2(reader.ReadSingle(), reader.ReadSingle());
								break;
							case EntryType.Vector3:
								events[i].m_Vector3Value = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
								break;
							case EntryType.Vector4:
								events[i].m_Vector4Value = new Vector4(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
								break;
							case EntryType.String:
								events[i].m_StringValue = reader.ReadString();
								break;
						}
					}

					return events;
				}
			}
		}

		/// <summary>
		/// Returns byte array based on given events
		/// </summary>
		internal static byte[] ToByteArray(EventEntry[] events)
		{
			using (var memoryStream = new MemoryStream())
			{
				using (var writer = new BinaryWriter(memoryStream))
				{
					// write magic bytes
					writer.Write(k_Magic);

					// get all keys
					var keys = new Dictionary<string, byte>();
					// Indices are handed out in order of first appearance, so the first event's
					// name gets 0, the next new name 1, and so on.
					for (int i = 0; i < events.Length; i++)
					{
						if (!keys.ContainsKey(events[i].eventName))
						{
							// if the event wasn't saved earlier save it now
							keys[events[i].eventName] = (byte)keys.Count;
						}
					}

					// check if count doesn't exceeds byte range
					if (keys.Count > 256)
						throw new System.InvalidOperationException("Recorded data can hold only up to 256 unique events names.");

					// we have all the event types, we need to fix their order
					string[] eventTypes = new string[keys.Count];
					// Places each name at the position equal to its index so the reader can look
					// names up by the stored byte.
					foreach (var kv in keys)
					{
						eventTypes[kv.Value] = kv.Key;
					}

					// write count of all the event types
					writer.Write(eventTypes.Length);
					// write all event names
					for (int i = 0; i < eventTypes.Length; i++)
					{
						writer.Write(eventTypes[i]);
					}

					// write count of all the events
					writer.Write(events.Length);
					// The field order and sizes written here must match exactly what FromByteArray
					// reads.
					for (int i = 0; i < events.Length; i++)
					{
						// write all events
						writer.Write(events[i].time);
						writer.Write(keys[events[i].eventName]);
						writer.Write(events[i].valueStream);
						writer.Write((int)events[i].m_EntryType);

						switch (events[i].m_EntryType)
						{
							case EntryType.Int:
								writer.Write(events[i].m_IntValue);
								break;
							case EntryType.Double:
								writer.Write(events[i].m_DoubleValue);
								break;
							case EntryType.Vector2:
								writer.Write(events[i].m_Vector2Value.x);
								writer.Write(events[i].m_Vector2Value.y);
								break;
							case EntryType.Vector3:
								writer.Write(events[i].m_Vector3Value.x);
								writer.Write(events[i].m_Vector3Value.y);
								writer.Write(events[i].m_Vector3Value.z);
								break;
							case EntryType.Vector4:
								writer.Write(events[i].m_Vector4Value.x);
								writer.Write(events[i].m_Vector4Value.y);
								writer.Write(events[i].m_Vector4Value.z);
								writer.Write(events[i].m_Vector4Value.w);
								break;
							case EntryType.String:
								// BinaryWriter throws on a null string, so a String entry holding
								// null cannot be serialized.
								writer.Write(events[i].m_StringValue);
								break;
						}
					}

					// copy data to array
					return memoryStream.ToArray();
				}
			}
		}

		/// <summary>
		/// Helper method for interpolation between events with Vector2/3/4
		/// </summary>
		/// <param name="a"><see cref="EventEntry"/> from which interpolation starts.</param>
		/// <param name="b"><see cref="EventEntry"/> to which interpolation ends.</param>
		/// <param name="currentTime">Current time of the session.</param>
		internal static EventEntry Lerp(EventEntry a, EventEntry b, float currentTime)
		{
			// Only entries of the same type and name can be blended, since just one value field is
			// meaningful per type.
			if (a.m_EntryType != b.m_EntryType)
				throw new System.ArgumentException("a and b must contain object of the same type");

			if (a.eventName != b.eventName)
				throw new System.ArgumentException("a and b must have must have same event name");

			// Zero or negative spacing between keys would divide by zero or go backwards, so the
			// later key is returned unchanged.
			if (a.time >= b.time)
				return b;

			// Example: a at 1.0 s, b at 3.0 s and currentTime 1.5 s give 0.5 / 2.0 = 0.25 of the
			// way from a to b.
			var lerpValue = (currentTime - a.time) / (b.time - a.time);
			// The check is on the derived fraction, so currentTime itself has to lie between
			// a.time and b.time.
			if (lerpValue < 0f || lerpValue > 1f)
				throw new System.ArgumentException("currentTime must be between 0 and 1 inclusive");

			switch (a.m_EntryType)
			{
				case EntryType.Int:
				case EntryType.Double:
					throw new System.NotSupportedException();
				case EntryType.Vector2:
					// The result carries currentTime as its time and is always marked as a stream.
					return EventEntry.Create(currentTime, a.eventName, UnityEngine.Vector2.Lerp(a.m_Vector2Value, b.m_Vector2Value, lerpValue), true);
				case EntryType.Vector3:
					return EventEntry.Create(currentTime, a.eventName, UnityEngine.Vector3.Lerp(a.m_Vector3Value, b.m_Vector3Value, lerpValue), true);
				case EntryType.Vector4:
					return EventEntry.Create(currentTime, a.eventName, UnityEngine.Vector4.Lerp(a.m_Vector4Value, b.m_Vector4Value, lerpValue), true);
				case EntryType.String:
					throw new System.NotSupportedException();
				default:
					throw new System.NotSupportedException();
			}
		}

		/// <summary>
		/// Returns a copy with every value kept and only the time replaced, because time is
		/// readonly and cannot be set on an existing entry.
		/// </summary>
		internal EventEntry UpdateTime(float newTime)
		{
			return new EventEntry(newTime, eventName, valueStream)
			{
				m_IntValue = m_IntValue,
				m_DoubleValue = m_DoubleValue,
				m_Vector2Value = m_Vector2Value,
				m_Vector3Value = m_Vector3Value,
				m_Vector4Value = m_Vector4Value,
				m_StringValue = m_StringValue,
				m_EntryType = m_EntryType
			};
		}

		/// <summary>
		/// Throw exception if current entry holds value of different type than required
		/// </summary>
		/// <param name="requiredType">Required type.</param>
		private void ThrowIfNotValidType(EntryType requiredType)
		{
			// Accessors throw for the wrong type instead of returning a default, so a None entry
			// throws from every value property.
			if (requiredType != m_EntryType)
				throw new InvalidOperationException(string.Format("Cannot query value of type '{0}' from entry which holds '{1}'", requiredType, m_EntryType));
		}

		/// <summary>
		/// Time when event was dispatched
		/// </summary>
		public readonly float time;

		/// <summary>
		/// Name of the event
		/// </summary>
		public readonly string eventName;

		/// <summary>
		/// Indicates if event is a stream
		/// </summary>
		public readonly bool valueStream;

		private int m_IntValue;

		private double m_DoubleValue;

		private Vector2 m_Vector2Value;

		private Vector3 m_Vector3Value;

		private Vector4 m_Vector4Value;

		private string m_StringValue;

		private EntryType m_EntryType;
	}
}
