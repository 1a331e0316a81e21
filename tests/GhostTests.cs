/*
 * Covers the ghost event byte format and the recording and replay managers. A fixed six-entry
 * recording is serialized and read back, then patched at known offsets to show that a bad header,
 * count or name index makes the reader return nothing at all. Lerp is checked on stream values.
 * Live sessions are driven through GhostManager's static recording and replaying members, with the
 * host advancing frames so that sessions start and stop at frame ends. A trigger collector touched
 * by a falling body tagged Player checks that its event reaches both the session and the listener.
 */
using System;
using UnityEngine;
using UnitySocial.Ghost;
using Xunit;

namespace Tests
{
    public class GhostTests
    {
        static byte[] Recording()
        {
            // One entry per value kind used below (none, int, double, string, and a Vector3
            // flagged as a stream), so the round trip covers each kind.
            return EventEntry.ToByteArray(new[]
            {
                EventEntry.Create(0f, "begin"),
                EventEntry.Create(0.5f, "coins", 3),
                EventEntry.Create(0.5f, "speed", 2.5),
                EventEntry.Create(1f, "name", "bunny"),
                EventEntry.Create(1f, "position", new Vector3(1f, 2f, 3f), true),
                EventEntry.Create(2f, "end"),
            });
        }

        [Fact]
        public void EntriesSurviveTheByteFormat()
        {
            EventEntry[] read = EventEntry.FromByteArray(Recording());
            Assert.Equal(6, read.Length);
            Assert.Equal("coins", read[1].eventName);
            Assert.Equal(0.5f, read[1].time);
            // Each value comes back in its own typed field, and the stream flag survives only
            // where it was set.
            Assert.Equal(3, read[1].valueInt);
            Assert.Equal(2.5, read[2].valueDouble);
            Assert.Equal("bunny", read[3].valueString);
            Assert.Equal(new Vector3(1f, 2f, 3f), read[4].valueVector3);
            Assert.True(read[4].valueStream);
            Assert.False(read[1].valueStream);
        }

        [Fact]
        public void BadDataIsRefusedWhole()
        {
            byte[] data = Recording();

            byte[] wrongMagic = (byte[])data.Clone();
            // Flipping every bit of the first byte breaks the four-byte magic.
            wrongMagic[0] ^= 0xFF;
            Assert.Empty(EventEntry.FromByteArray(wrongMagic));

            byte[] hugeNameCount = (byte[])data.Clone();
            // Offset 4 is the name count right after the magic; a count far too large and a
            // negative one are both refused.
            BitConverter.GetBytes(int.MaxValue).CopyTo(hugeNameCount, 4);
            Assert.Empty(EventEntry.FromByteArray(hugeNameCount));

            byte[] negativeNameCount = (byte[])data.Clone();
            BitConverter.GetBytes(-1).CopyTo(negativeNameCount, 4);
            Assert.Empty(EventEntry.FromByteArray(negativeNameCount));

            // Names: magic, count, then six length-prefixed names; the event count follows them.
            int eventCount = 8 + 6 + "begin".Length + "coins".Length + "speed".Length + "name".Length + "position".Length + "end".Length;
            byte[] hugeEventCount = (byte[])data.Clone();
            // A thousand events cannot fit in the few bytes that remain.
            BitConverter.GetBytes(1000).CopyTo(hugeEventCount, eventCount);
            Assert.Empty(EventEntry.FromByteArray(hugeEventCount));

            // The first event's name index sits after its four byte time.
            byte[] badIndex = (byte[])data.Clone();
            // At 44 + 4 + 4 = 52; index 200 names none of the six entries.
            badIndex[eventCount + 4 + 4] = 200;
            Assert.Empty(EventEntry.FromByteArray(badIndex));
        }

        [Fact]
        public void LerpBlendsStreamValuesAndRefusesWhatCannotBeBlended()
        {
            var a = EventEntry.Create(1f, "position", new Vector2(0f, 0f), true);
            var b = EventEntry.Create(3f, "position", new Vector2(4f, 8f), true);
            // Time 1.5 lies a quarter of the way from 1 to 3, so the value is (0,0) + 0.25 × (4,8)
            // = (1,2).
            EventEntry middle = EventEntry.Lerp(a, b, 1.5f);
            Assert.Equal(new Vector2(1f, 2f), middle.valueVector2);
            Assert.Equal(1.5f, middle.time);
            Assert.True(middle.valueStream);

            Assert.Equal(a.time, EventEntry.Lerp(b, a, 2f).time);
            // Time 4 lies beyond b's time of 3.
            Assert.Throws<ArgumentException>(() => EventEntry.Lerp(a, b, 4f));
            // Different names, or different value types (Vector2 against Vector3), cannot be
            // blended, and int values never can.
            Assert.Throws<ArgumentException>(() => EventEntry.Lerp(a, EventEntry.Create(3f, "other", Vector2.one, true), 2f));
            Assert.Throws<ArgumentException>(() => EventEntry.Lerp(a, EventEntry.Create(3f, "position", Vector3.one, true), 2f));
            Assert.Throws<NotSupportedException>(() => EventEntry.Lerp(EventEntry.Create(1f, "n", 1), EventEntry.Create(2f, "n", 2), 1.5f));
        }

        [Fact]
        public void RecordingKeepsToItsSessionAndToOneTypePerEvent()
        {
            using (var play = new Play())
            {
                new GameObject("Ghost", typeof(GhostManager));
                IRecordingManager recording = GhostManager.recording;
                // Before Start, both sending and stopping are refused.
                Assert.Throws<InvalidOperationException>(() => recording.SendEvent("jump"));
                Assert.Throws<InvalidOperationException>(() => recording.Stop());

                recording.Start();
                Assert.True(recording.isRecording);
                // Start while already recording is refused.
                Assert.Throws<InvalidOperationException>(() => recording.Start());
                // The session becomes active at the end of the frame.
                Assert.Throws<InvalidOperationException>(() => recording.SendEvent("jump"));
                play.Do("run 0.05");
                recording.SendEvent("coins", 3);
                // Once coins has carried an int in this session, a string or no value for it is
                // refused.
                Assert.Throws<InvalidOperationException>(() => recording.SendEvent("coins", "three"));
                Assert.Throws<InvalidOperationException>(() => recording.SendEvent("coins"));
                // Recorded data is refused while recording is still on.
                Assert.Throws<InvalidOperationException>(() => recording.GetRecordedData());
                recording.Stop();
                Assert.False(recording.isRecording);

                // Right after Stop, the data holds the end and what was sent in the same frame.
                EventEntry[] entries = EventEntry.FromByteArray(recording.GetRecordedData());
                // begin and end come from Start and Stop themselves; only coins was sent.
                Assert.Equal(new[] { "begin", "coins", "end" }, Array.ConvertAll(entries, e => e.eventName));
                Assert.Equal(3, entries[1].valueInt);
                play.Do("run 0.05");

                // A new session forgets the old one's types.
                recording.Start();
                play.Do("run 0.05");
                // The same name with a string value would have thrown in the previous session.
                recording.SendEvent("coins", "three");
            }
        }

        [Fact]
        public void AReplayBlendsStreamsGivesEachEventOnceAndEndsByItself()
        {
            using (var play = new Play())
            {
                new GameObject("Ghost", typeof(GhostManager));
                IRecordingManager recording = GhostManager.recording;
                recording.Start();
                play.Do("run 0.05");
                // Thirty frames of about 1/60 second, roughly half a second in all: short gets x =
                // 0 to 9 in the first ten frames, long gets every frame, and jump is sent once at
                // frame 5.
                for (int frame = 0; frame < 30; frame++)
                {
                    if (frame < 10) recording.RecordValue("short", new Vector2(frame, 0f));
                    recording.RecordValue("long", new Vector3(0f, frame, 0f));
                    if (frame == 5) recording.SendEvent("jump");
                    play.Do("run 0.0167");
                }
                recording.Stop();
                play.Do("run 0.05");

                IReplayingManager replaying = GhostManager.replaying;
                replaying.Load(recording.GetRecordedData());
                Assert.True(replaying.hasReplayData);
                var shortValues = new System.Collections.Generic.List<EventEntry>();
                int jumps = 0, longs = 0;
                replaying.Subscribe("short", e => shortValues.Add(e));
                replaying.Subscribe("long", e => longs++);
                replaying.Subscribe("jump", e => jumps++);
                replaying.Start();
                // One second is longer than the recording, so the replay stops by itself.
                play.Do("run 1");

                Assert.False(replaying.isReplaying);
                Assert.Equal(1, jumps);
                // The assertion accepts 29 or more of the 30 recorded long values.
                Assert.True(longs >= 29);
                // The short stream is blended frame by frame and, once past its last key, given no more.
                Assert.Equal(9f, shortValues[shortValues.Count - 1].valueVector2.x);
                Assert.Single(shortValues, e => e.valueVector2.x == 9f);
                for (int i = 1; i < shortValues.Count; i++) Assert.True(shortValues[i].valueVector2.x >= shortValues[i - 1].valueVector2.x);
                // About 30 × 0.0167 ≈ 0.5 seconds were recorded.
                Assert.True(replaying.duration > 0.4f);
                // Loading while a replay is running is refused.
                Assert.Throws<InvalidOperationException>(() => { replaying.Start(); replaying.Load(new byte[0]); });
            }
        }

        [Fact]
        public void ASimpleCollectorTouchedByThePlayerSendsItsEvent()
        {
            using (var play = new Play())
            {
                new GameObject("Ghost", typeof(GhostManager));
                GhostManager.recording.Start();
                play.Do("run 0.05");
                // The carrot is a trigger at x 100; the bunny, tagged Player with a default
                // Rigidbody2D, starts three units above it and falls onto it under gravity.
                var carrot = new GameObject("Carrot", typeof(BoxCollider2D), typeof(SimpleCollector));
                carrot.transform.position = new Vector3(100f, 0f, 0f);
                carrot.GetComponent<BoxCollider2D>().isTrigger = true;
                SimpleCollector collector = carrot.GetComponent<SimpleCollector>();
                collector.eventName = "carrot";
                collector.value = 2;
                string collected = null;
                collector.Collected.AddListener((name, value) => collected = name + " " + value);
                var bunny = new GameObject("Bunny", typeof(Rigidbody2D), typeof(BoxCollider2D));
                bunny.tag = "Player";
                bunny.transform.position = new Vector3(100f, 3f, 0f);

                string log = play.Do("run 1");
                Assert.Equal("carrot 2", collected);
                Assert.Contains("social: play session event carrot = 2", log);
                // Unity's overloaded equality reports a destroyed object as null.
                Assert.True(carrot == null);
                GhostManager.recording.Stop();
                play.Do("run 0.05");
                EventEntry carrotEvent = Array.Find(EventEntry.FromByteArray(GhostManager.recording.GetRecordedData()), e => e.eventName == "carrot");
                // The int value 2 is stored in the recording as the double 2.0.
                Assert.Equal(2.0, carrotEvent.valueDouble);

                // Touched with no session, it is still collected once and goes (before the splash's scene load).
                var late = new GameObject("Late", typeof(BoxCollider2D), typeof(SimpleCollector));
                late.GetComponent<BoxCollider2D>().isTrigger = true;
                late.GetComponent<SimpleCollector>().eventName = "carrot";
                int lateCollected = 0;
                late.GetComponent<SimpleCollector>().Collected.AddListener((name, value) => lateCollected++);
                late.transform.position = new Vector3(200f, 0f, 0f);
                bunny.transform.position = new Vector3(200f, 0.5f, 0f);
                // The missing session makes the game log an error, which Dispose would otherwise
                // turn into a failure.
                play.ExpectErrors = true;
                Assert.Contains("session is not active", play.Do("run 0.2"));
                Assert.Equal(1, lateCollected);
                Assert.True(late == null);
            }
        }
    }
}
