/*
 * Checks the 2D math helpers, the angle and range helpers, and that the debug log wrapper prints
 * through the engine.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HelperTests
    {
        [Fact]
        public void MathUtilsRotatesAndMeasuresIn2D()
        {
            // A quarter turn takes (1,0) to (0,1); the input z of 5 comes back as 0.
            Vector3 rotated = MathUtils.RotateVectorIn2D(new Vector3(1f, 0f, 5f), Mathf.PI / 2f);
            Assert.Equal(0f, rotated.x, 5);
            Assert.Equal(1f, rotated.y, 5);
            Assert.Equal(0f, rotated.z);
            // z is ignored: 3² + 4² = 25 despite the z values of 9 and 0.
            Assert.Equal(25f, MathUtils.GetSquaredDistance(new Vector3(1f, 1f, 9f), new Vector3(4f, 5f, 0f)));
            Assert.Equal(5f, MathUtils.GetDistance(new Vector2(1f, 1f), new Vector2(4f, 5f)), 5);
            // The default tolerance treats 0.005 apart as equal and 0.02 apart as not; with
            // tolerance 5, (3,4) lies exactly 5 away and (3,4.1) about 5.1 away.
            Assert.True(MathUtils.ArePointsAlmostEqual(Vector3.zero, new Vector3(0.005f, 0f, 0f)));
            Assert.False(MathUtils.Are2DPointsAlmostEqual(Vector2.zero, new Vector2(0.02f, 0f)));
            Assert.True(MathUtils.Are2DPointsAlmostEqual(Vector2.zero, new Vector2(3f, 4f), 5f, true));
            Assert.False(MathUtils.Are2DPointsAlmostEqual(Vector2.zero, new Vector2(3f, 4.1f), 5f, false));
        }

        [Fact]
        public void AnglesNormalizeIntoAFullTurnAndRangesMapLinearly()
        {
            // 750 − 2 × 360 = 30, and −90 + 360 = 270.
            Assert.Equal(30f, VelveZo.Angle.Normalize(750f));
            Assert.Equal(270f, VelveZo.Angle.Normalize(-90f));
            // −90 counts as 270, which lies inside 180 to 300.
            Assert.True(VelveZo.Angle.InRange(-90f, 180f, 300f));
            Assert.False(VelveZo.Angle.InRange(10f, 180f, 300f));
            Assert.Equal(150f, VelveZo.Range.Convert(5f, 0f, 10f, 100f, 200f));
            // 15 maps to 250, past the target's end, so values are not clamped.
            Assert.Equal(250f, VelveZo.Range.Convert(15f, 0f, 10f, 100f, 200f));
        }

        [Fact]
        public void DebugPassesLogsToTheEngineInADebugCompile()
        {
            using (var play = new Play())
            {
                int start = play.Output.Length;
                VelveZo.Debug.LogFormat("{0} hops", 3);
                VelveZo.Debug.LogWarning("careful");
                // The expected output leaves out this failed assertion's message.
                VelveZo.Debug.Assert(false, "ignored");
                Assert.Equal("3 hops\nwarning: careful\n", play.Output.Substring(start).Replace("\r", ""));
            }
        }
    }
}
