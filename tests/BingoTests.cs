/*
 * Exercises the bingo card: single tiles against run results, line detection on the nine tiles,
 * the save file, the stamping sequence after a game over, and how a new card's difficulty follows
 * cards completed. Verify and CheckForNewMatches take the bunny, then points, mountain, carrots,
 * hops and super hops, as the thresholds below show, and a tile with a null bunny accepts any
 * bunny. Each test starts its own Play, and two of them restart it to read the saved card back.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Common;
using Xunit;
using BunnyId = BunniesManager.BunnyId;

namespace Tests
{
    public class BingoTests
    {
        /// <summary>
        /// Builds an easy card and overwrites all nine tiles, so passing fewer than nine tiles
        /// throws.
        /// </summary>
        static BingoCard Card(params BingoTile[] tiles)
        {
            var card = new BingoCard(BingoDifficulty.Easy);
            for (int i = 0; i < 9; i++) card.Tiles[i] = tiles[i];
            return card;
        }

        static BingoTile Points(int value, BunnyId? bunny = null) { return new BingoTile(bunny, BingoCondition.Points, value); }

        [Fact]
        public void TilesAreMetByTheirThresholdAndTheirBunnyAndReportedOnce()
        {
            using (var play = new Play())
            {
                play.Launched();
                var anyBunny = new BingoTile(null, BingoCondition.Carrots, 20);
                // 19 carrots is one short of the threshold of 20. Exactly 20 meets the tile for
                // any bunny, and the repeated call gives false because a tile that is already met
                // is not reported again.
                Assert.False(anyBunny.Verify(BunnyId.FATBUNNY, 0, 0, 19, 0, 0));
                Assert.True(anyBunny.Verify(BunnyId.POOBUNNY, 0, 0, 20, 0, 0));
                Assert.False(anyBunny.Verify(BunnyId.POOBUNNY, 0, 0, 20, 0, 0));

                var spookyHops = new BingoTile(BunnyId.SPOOKYBUNNY, BingoCondition.Hops, 10);
                // 50 hops with the wrong bunny don't count; 10 hops with the spooky bunny do.
                Assert.False(spookyHops.Verify(BunnyId.FATBUNNY, 0, 0, 0, 50, 0));
                Assert.True(spookyHops.Verify(BunnyId.SPOOKYBUNNY, 0, 0, 0, 10, 0));

                Assert.True(new BingoTile(null, BingoCondition.Mountain, 2).Verify(BunnyId.FATBUNNY, 0, 2, 0, 0, 0));
                Assert.True(new BingoTile(BunnyId.SHINYBUNNY, BingoCondition.SuperHops, 3).Verify(BunnyId.SHINYBUNNY, 0, 0, 0, 0, 3));

                var buy = new BingoTile(BunnyId.POOBUNNY, BingoCondition.Buy, -1);
                // A Buy tile ignores every run value, even 999s, and is met once its bunny is
                // owned, whatever bunny was played.
                Assert.False(buy.Verify(BunnyId.FATBUNNY, 999, 9, 999, 999, 999));
                PlayerDataManager.Instance.SetBunnyOwnership(BunnyId.POOBUNNY, true);
                Assert.True(buy.Verify(BunnyId.FATBUNNY, 0, 0, 0, 0, 0));
            }
        }

        [Fact]
        public void AFullRowColumnOrDiagonalCompletesTheCardAndAnythingLessDoesNot()
        {
            using (var play = new Play())
            {
                play.Launched();
                // Four lines through tile 4: two straight lines and both diagonals.
                var lines = new[] { new[] { 3, 4, 5 }, new[] { 1, 4, 7 }, new[] { 2, 4, 6 }, new[] { 0, 4, 8 } };
                foreach (int[] line in lines)
                {
                    var tiles = new BingoTile[9];
                    // Tiles on the line need 10 points and the rest need 1000, so a run scoring 10
                    // meets exactly the line's three tiles.
                    for (int i = 0; i < 9; i++) tiles[i] = Points(System.Array.IndexOf(line, i) >= 0 ? 10 : 1000);
                    BingoCard card = Card(tiles);
                    Assert.Equal(line, card.CheckForNewMatches(BunnyId.FATBUNNY, 10, 0, 0, 0, 0));
                    Assert.True(card.IsCompleted);
                    Assert.Equal(line, card.WinningCombination);
                    Assert.NotNull(card.Reward);
                }

                // The four corner tiles are met together but share no line, so the card stays
                // incomplete and has no reward.
                BingoCard corners = Card(Points(1), Points(1000), Points(1), Points(1000), Points(1000), Points(1000), Points(1), Points(1000), Points(1));
                Assert.Equal(new[] { 0, 2, 6, 8 }, corners.CheckForNewMatches(BunnyId.FATBUNNY, 10, 0, 0, 0, 0));
                Assert.False(corners.IsCompleted);
                Assert.Null(corners.Reward);
            }
        }

        [Fact]
        public void ASaveHoldingAnyOtherTypeIsRefused()
        {
            using (var play = new Play())
            {
                play.Launched();
                play.PassTutorial();
                play.Do("quit");
                // Replaces bingo.txt in the play's data folder with a serialized ArrayList, a type
                // the loader must reject with the logged message.
                using (var file = File.Create(Path.Combine(play.Data, "bingo.txt")))
                    new BinaryFormatter().Serialize(file, new System.Collections.ArrayList { "not a card" });
                play.Restart();
                Assert.Contains("Unexpected type in bingo save: System.Collections.ArrayList", play.Launched());

                // A refused or corrupt save gives way to a new card, which the next launch reads back.
                File.WriteAllText(Path.Combine(play.Data, "bingo.txt"), "corrupt");
                play.Restart();
                Assert.Contains("End of Stream", play.Launched());
                // card keeps the card created after the corrupt save, so the loop below compares
                // it tile by tile with the card the next launch reads back.
                BingoCard card = BingoSystemController.instance.CurrentCard;
                Assert.All(card.Tiles, Assert.NotNull);
                play.Restart();
                play.Launched();
                for (int i = 0; i < 9; i++) Assert.True(card.Tiles[i] == BingoSystemController.instance.CurrentCard.Tiles[i]);
            }
        }

        [Fact]
        public void AtGameOverMetTilesAreStampedOneByOneAndAFullLineWinsItsRewardAndANewCard()
        {
            using (Play play = Play.AtMenu())
            {
                BingoCard card = BingoSystemController.instance.CurrentCard;
                // Tiles 0, 1 and 2 are met by reaching mountain 1 and form the expected winning
                // line; the other six need 100000 points and stay unmet.
                for (int i = 0; i < 9; i++) card.Tiles[i] = i < 3 ? new BingoTile(null, BingoCondition.Mountain, 1) : Points(100000);

                play.Do("click PlayButton", "run 2");
                play.Do(Hops.HoldIntoWaterfall());
                BingoUIController bingo = UIManager.Instance.bingoUI;
                // Polls up to 40 times at 0.05 s, two seconds in all, for the bingo screen to
                // appear after the fall.
                for (int i = 0; i < 40 && !bingo.gameObject.activeSelf; i++) play.Do("run 0.05");
                Assert.True(bingo.gameObject.activeSelf);
                Assert.False(bingo.backButton.activeSelf);
                int carrots = PlayerDataManager.Instance.Carrots;

                System.Func<int, bool> stamped = tile => bingo.tiles[tile].transform.Find("StampRing").gameObject.activeSelf;
                // Stamps follow a fixed schedule: the first lands within 1.8 s and then one lands
                // each second, each checked before the next appears.
                play.Do("run 1.8");
                Assert.True(stamped(0) && !stamped(1));
                play.Do("run 1");
                Assert.True(stamped(1) && !stamped(2));
                play.Do("run 1");
                Assert.True(stamped(2));
                Assert.True(card.IsCompleted);
                Assert.Equal(new[] { 0, 1, 2 }, card.WinningCombination);

                play.Do("run 1.2");
                // The reward is either carrots, added to the balance recorded before stamping, or
                // a bunny skin, which becomes owned.
                if (card.Reward is BingoCarrotReward carrotReward)
                    Assert.Equal(carrots + carrotReward.Value, PlayerDataManager.Instance.Carrots);
                else
                    Assert.True(PlayerDataManager.Instance.GetBunnyOwnership(((BingoSkinReward)card.Reward).SkinId));

                // Three more seconds bring a fresh card with no met tile, the back button shown
                // again and every stamp ring cleared.
                play.Do("run 3");
                BingoCard next = BingoSystemController.instance.CurrentCard;
                Assert.NotSame(card, next);
                Assert.DoesNotContain(next.Tiles, tile => tile.IsCompleted);
                Assert.True(bingo.backButton.activeSelf);
                Assert.All(bingo.tiles, tile => Assert.False(tile.transform.Find("StampRing").gameObject.activeSelf));
                play.Do("click BingoBackButton", "run 1");
                Assert.True(UIManager.Instance.gameOverUI.gameObject.activeSelf);

                play.Restart();
                play.Launched();
                // next is the card created after the win; a relaunch must read the same tiles
                // back.
                for (int i = 0; i < 9; i++) Assert.True(next.Tiles[i] == BingoSystemController.instance.CurrentCard.Tiles[i]);
            }
        }

        [Fact]
        public void TheNewCardsDifficultyFollowsTheSkinCardsCompleted()
        {
            using (var play = new Play())
            {
                play.Launched();
                var values = new System.Collections.Generic.Dictionary<BingoDifficulty, int[][]>
                {
                    // Carrots, Hops, Mountain and Points values of each difficulty.
                    { BingoDifficulty.Easy, new[] { new[] { 20, 30, 40 }, new[] { 10, 20, 30 }, new[] { 1, 2 }, new[] { 20, 30, 40 } } },
                    { BingoDifficulty.Medium, new[] { new[] { 50, 60, 70 }, new[] { 40, 50 }, new[] { 3, 4, 5 }, new[] { 100, 200, 300 } } },
                    { BingoDifficulty.Hard, new[] { new[] { 90, 100, 110 }, new[] { 70, 80 }, new[] { 6, 7, 8, 9 }, new[] { 700, 800, 900 } } },
                };
                var expected = new[] { BingoDifficulty.Easy, BingoDifficulty.Easy, BingoDifficulty.Medium, BingoDifficulty.Medium, BingoDifficulty.Medium, BingoDifficulty.Hard, BingoDifficulty.Hard };
                var conditions = new[] { BingoCondition.Carrots, BingoCondition.Hops, BingoCondition.Mountain, BingoCondition.Points };
                for (int completed = 0; completed < expected.Length; completed++)
                {
                    // Only a card won for a bunny counts: a skin reward moves the count on by one.
                    PlayerDataManager.Instance.NumBingoCardsCompleted = completed - 1;
                    BingoCard card = BingoSystemController.instance.CurrentCard;
                    // Regenerates the reward until it is a skin reward and gives up after 200
                    // tries; if no skin comes up, the count check below fails.
                    for (int tries = 0; tries < 200 && !(card.Reward is BingoSkinReward); tries++) card.GenerateReward();
                    BingoSystemController.instance.OnOldBingoCardHidden();
                    Assert.Equal(completed, PlayerDataManager.Instance.NumBingoCardsCompleted);
                    // Each tile's value must lie in its difficulty's set for its condition, and
                    // Buy tiles are skipped because the table has no row for them. For example,
                    // with 2 cards completed the expected difficulty is Medium, so a Hops tile
                    // must be 40 or 50.
                    foreach (BingoTile tile in BingoSystemController.instance.CurrentCard.Tiles)
                        if (tile.Condition != BingoCondition.Buy)
                            Assert.Contains(tile.Value.Value, values[expected[completed]][System.Array.IndexOf(conditions, tile.Condition)]);
                }
            }
        }
    }
}
