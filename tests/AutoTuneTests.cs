using UnityEngine;
using Xunit;

namespace Tests
{
    public class AutoTuneTests
    {
        [Fact]
        public void TheFetchedSettingsAreAppliedAndTheExperimentsMeasured()
        {
            using (var play = new Play())
            {
                Assert.Contains("perf: experiment MountainGenFPS", play.Launched());
                UnityAutoTuneManager tune = UnityAutoTuneManager.Instance;

                // Each inner corner of a terrain layer is an arc of that many vertices, plus its two
                // tangent points and two points at the bottom.
                Mountain hill = WorldManager.Instance.Mountains[1];
                int corners = 4;
                Assert.Equal(3 + corners * (tune.NumVertsOnCorners + 4) + 2, hill.Meshes[0].vertexCount);

                Assert.Equal(tune.WaterfallFoamParticleSystemRate, WorldManager.Instance.Waterfall.GetComponentInChildren<ParticleSystem>().emission.rateOverTime.constant);
                BigCarrotController bigCarrot = hill.BigCarrot.GetComponentInChildren<BigCarrotController>();
                Assert.Equal(tune.CarrotParticleSystemRate, bigCarrot.ConfettiParticleSystem.emission.rateOverTime.constant);
            }
        }
    }
}
