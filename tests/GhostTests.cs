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
            Assert.Equal(3, read[1].valueInt);
            Assert.Equal(2.5, read[2].valueDouble);
            Assert.Equal("bunny", read[3].valueString);
            Assert.Equal(new Vector3(1f, 2f, 3f), read[4].valueVector3);
            Assert.True(read[4].valueStream);
            Assert.False(read[1].valueStream);
            Assert.Throws<InvalidOperationException>(() => read[1].valueDouble);
            Assert.Throws<InvalidOperationException>(() => read[0].valueInt);
        }

        [Fact]
        public void BadDataIsRefusedWhole()
        {
            byte[] data = Recording();

            byte[] wrongMagic = (byte[])data.Clone();
            wrongMagic[0] ^= 0xFF;
            Assert.Empty(EventEntry.FromByteArray(wrongMagic));

            byte[] hugeNameCount = (byte[])data.Clone();
            BitConverter.GetBytes(int.MaxValue).CopyTo(hugeNameCount, 4);
            Assert.Empty(EventEntry.FromByteArray(hugeNameCount));

            byte[] negativeNameCount = (byte[])data.Clone();
            BitConverter.GetBytes(-1).CopyTo(negativeNameCount, 4);
            Assert.Empty(EventEntry.FromByteArray(negativeNameCount));

            // Names: magic, count, then six length-prefixed names; the event count follows them.
            int eventCount = 8 + 6 + "begin".Length + "coins".Length + "speed".Length + "name".Length + "position".Length + "end".Length;
            byte[] hugeEventCount = (byte[])data.Clone();
            BitConverter.GetBytes(1000).CopyTo(hugeEventCount, eventCount);
            Assert.Empty(EventEntry.FromByteArray(hugeEventCount));

            // The first event's name index sits after its four byte time.
            byte[] badIndex = (byte[])data.Clone();
            badIndex[eventCount + 4 + 4] = 200;
            Assert.Empty(EventEntry.FromByteArray(badIndex));
        }

        [Fact]
        public void LerpBlendsStreamValuesAndRefusesWhatCannotBeBlended()
        {
            var a = EventEntry.Create(1f, "position", new Vector2(0f, 0f), true);
            var b = EventEntry.Create(3f, "position", new Vector2(4f, 8f), true);
            EventEntry middle = EventEntry.Lerp(a, b, 1.5f);
            Assert.Equal(new Vector2(1f, 2f), middle.valueVector2);
            Assert.Equal(1.5f, middle.time);
            Assert.True(middle.valueStream);

            Assert.Equal(a.time, EventEntry.Lerp(b, a, 2f).time);
            Assert.Throws<ArgumentException>(() => EventEntry.Lerp(a, b, 4f));
            Assert.Throws<ArgumentException>(() => EventEntry.Lerp(a, EventEntry.Create(3f, "other", Vector2.one, true), 2f));
            Assert.Throws<ArgumentException>(() => EventEntry.Lerp(a, EventEntry.Create(3f, "position", Vector3.one, true), 2f));
            Assert.Throws<NotSupportedException>(() => EventEntry.Lerp(EventEntry.Create(1f, "n", 1), EventEntry.Create(2f, "n", 2), 1.5f));
        }
    }
}
