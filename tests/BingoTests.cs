using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Common;
using Xunit;
using BunnyId = BunniesManager.BunnyId;

namespace Tests
{
    public class BingoTests
    {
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
                Assert.False(anyBunny.Verify(BunnyId.FATBUNNY, 0, 0, 19, 0, 0));
                Assert.True(anyBunny.Verify(BunnyId.POOBUNNY, 0, 0, 20, 0, 0));
                Assert.False(anyBunny.Verify(BunnyId.POOBUNNY, 0, 0, 20, 0, 0));

                var spookyHops = new BingoTile(BunnyId.SPOOKYBUNNY, BingoCondition.Hops, 10);
                Assert.False(spookyHops.Verify(BunnyId.FATBUNNY, 0, 0, 0, 50, 0));
                Assert.True(spookyHops.Verify(BunnyId.SPOOKYBUNNY, 0, 0, 0, 10, 0));

                Assert.True(new BingoTile(null, BingoCondition.Mountain, 2).Verify(BunnyId.FATBUNNY, 0, 2, 0, 0, 0));
                Assert.True(new BingoTile(BunnyId.SHINYBUNNY, BingoCondition.SuperHops, 3).Verify(BunnyId.SHINYBUNNY, 0, 0, 0, 0, 3));

                var buy = new BingoTile(BunnyId.POOBUNNY, BingoCondition.Buy, -1);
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
                var lines = new[] { new[] { 3, 4, 5 }, new[] { 1, 4, 7 }, new[] { 2, 4, 6 }, new[] { 0, 4, 8 } };
                foreach (int[] line in lines)
                {
                    var tiles = new BingoTile[9];
                    for (int i = 0; i < 9; i++) tiles[i] = Points(System.Array.IndexOf(line, i) >= 0 ? 10 : 1000);
                    BingoCard card = Card(tiles);
                    Assert.Equal(line, card.CheckForNewMatches(BunnyId.FATBUNNY, 10, 0, 0, 0, 0));
                    Assert.True(card.IsCompleted);
                    Assert.Equal(line, card.WinningCombination);
                    Assert.NotNull(card.Reward);
                }

                BingoCard corners = Card(Points(1), Points(1000), Points(1), Points(1000), Points(1000), Points(1000), Points(1), Points(1000), Points(1));
                Assert.Equal(new[] { 0, 2, 6, 8 }, corners.CheckForNewMatches(BunnyId.FATBUNNY, 10, 0, 0, 0, 0));
                Assert.False(corners.IsCompleted);
                Assert.Null(corners.Reward);
            }
        }

        [Fact]
        public void TheCardIsSavedAndReadBackOnTheNextLaunch()
        {
            using (var play = new Play())
            {
                play.Launched();
                play.PassTutorial();
                BingoTile[] saved = BingoSystemController.instance.CurrentCard.Tiles;
                play.Restart();
                play.Launched();
                BingoTile[] loaded = BingoSystemController.instance.CurrentCard.Tiles;
                for (int i = 0; i < 9; i++) Assert.True(saved[i] == loaded[i]);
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
                using (var file = File.Create(Path.Combine(play.Data, "bingo.txt")))
                    new BinaryFormatter().Serialize(file, new System.Collections.ArrayList { "not a card" });
                play.Restart();
                play.ExpectErrors = true;
                Assert.Contains("Unexpected type in bingo save: System.Collections.ArrayList", play.Launched());
            }
        }
    }
}
