/*
 * Checks carrot collection in a round: first the big carrot on the first hill, then carrots
 * planted ahead on later platforms. Along the way it checks that the saved balance and the in-game
 * counter keep up with what is collected.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CarrotTests
    {
        [Fact]
        public void TheBigCarrotBurstsAndCarrotsPlantedAheadAreCollected()
        {
            using (Play play = Play.AtMenu())
            {
                int saved = PlayerDataManager.Instance.Carrots;
                GameObject bigCarrot = WorldManager.Instance.Mountains[0].BigCarrot;
                play.Do("click PlayButton", "run 1.5");

                // The first hop lands on the hill's peak, on its big carrot, worth the five of its burst.
                Assert.Equal(saved + 5, PlayerDataManager.Instance.Carrots);
                Assert.Equal(5, GameManager.Instance.carrotsCollected);
                Assert.False(bigCarrot.transform.Find("Carrot").GetComponent<SpriteRenderer>().enabled);
                play.Do("run 3");
                // Once 3 s have passed, the counter shows the whole balance, not just the round's
                // count.
                Assert.Equal((saved + 5).ToString(), UIManager.Instance.inGameUI.carrotsText.text);

                // Every platform credited plants carrots three platforms ahead; hops collect them.
                play.Do(Hops.HoldOntoNextMountain(), "run 2.5");
                int collected = GameManager.Instance.carrotsCollected;
                // Hops onto the next flat platform, up to 12 times, until the round's count rises.
                for (int hop = 0; hop < 12 && GameManager.Instance.carrotsCollected == collected; hop++)
                    play.Do(Hops.HoldOnto(Hops.FlatAhead()[0]), "run 2.5");
                Assert.True(GameManager.Instance.carrotsCollected > collected);
                // The saved balance already includes every carrot collected in the round.
                Assert.Equal(saved + GameManager.Instance.carrotsCollected, PlayerDataManager.Instance.Carrots);
                play.Do("run 3");
                Assert.Equal(PlayerDataManager.Instance.Carrots.ToString(), UIManager.Instance.inGameUI.carrotsText.text);
            }
        }
    }
}
