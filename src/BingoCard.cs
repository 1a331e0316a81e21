using UnityEngine;
using System.Collections.Generic;
using Common;

#region BingoCard class

[System.Serializable]
public class BingoCard
{
    #region Private properties

    private BingoTile[] tiles;
    private BingoDifficulty difficulty;
    private bool isCompleted;
    private int[] winningCombination;
    private BingoReward reward;

    #endregion

    #region Properties

    public BingoTile[] Tiles { get { return tiles; } }
    public bool IsCompleted { get { return isCompleted; } }
    public int[] WinningCombination { get { return winningCombination; } }
    public BingoReward Reward { get { return reward; } }

    #endregion


    #region Constructors

    /// <summary>
    /// The card always has nine tiles, indexed row by row, so tile (row r, column c) sits at 3 * r
    /// + c.
    /// </summary>
    public BingoCard(BingoDifficulty difficulty)
    {
        this.difficulty = difficulty;
        tiles = new BingoTile[9];
    }

    #endregion


    #region Public methods

    // Generates the bingo card. Should be called only once
    public void Generate()
    {
        // Generate draws from fresh pools each time, so calling it again replaces every tile with
        // a new random set.
        GenerateTiles();
    }

    // Checks the current list of conditions and flags all condition that has been fulfilled
    public int[] CheckForNewMatches(
        BunniesManager.BunnyId bunny,
        int score,
        int mountainReached,
        int numCarrots,
        int numHops,
        int numSuperHops
    )
    {
        // Holds only tiles that flipped to completed on this run; tiles already completed return
        // false from Verify and are left out.
        List<int> indexOfTilesToStamp = new List<int>();

        // Verify all non-completed tiles for possible conditions
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i].Verify(bunny, score, mountainReached, numCarrots, numHops, numSuperHops))
            {
                indexOfTilesToStamp.Add(i);
            }
        }


        // Now, let's verify if there's any vertical or horizontal matches
        List<int> potentialWinningCombination = new List<int>();
        bool allTilesCompleted = true;

        // Check for rows
        for (int i = 0; i < 3; i++)
        {
            potentialWinningCombination.Clear();
            // Reset per row so a failed earlier row doesn't carry its false into the next one; the
            // loop stops at the first full row.
            allTilesCompleted = true;

            for (int j = 0; j < 3; j++)
            {
                potentialWinningCombination.Add(3 * i + j);

                if (tiles[3 * i + j].IsCompleted == false)
                {
                    allTilesCompleted = false;
                }
            }

            if (allTilesCompleted)
            {
                break;
            }
        }

        // After the row loop this flag reflects only the last row checked, which is the full one
        // when the loop broke early.
        if (allTilesCompleted)
        {
            isCompleted = true;
            winningCombination = potentialWinningCombination.ToArray();
        }

        // Check for columns
        for (int i = 0; i < 3; i++)
        {
            // Clearing reuses the same list, so a row result must already be copied out with
            // ToArray before this point.
            potentialWinningCombination.Clear();
            allTilesCompleted = true;

            for (int j = 0; j < 3; j++)
            {
                potentialWinningCombination.Add(3 * j + i);

                if (tiles[3 * j + i].IsCompleted == false)
                {
                    allTilesCompleted = false;
                }
            }

            if (allTilesCompleted)
            {
                break;
            }
        }

        // Checks run rows, columns, then diagonals, and each match overwrites winningCombination,
        // so the last matching line wins.
        if (allTilesCompleted)
        {
            isCompleted = true;
            winningCombination = potentialWinningCombination.ToArray();
        }

        // Check diagonal from top left to bottom right
        if (tiles[0].IsCompleted && tiles[4].IsCompleted && tiles[8].IsCompleted)
        {
            isCompleted = true;
            winningCombination = new int[] { 0, 4, 8 };
        }

        // Check diagonal from top right to bottom left
        if (tiles[2].IsCompleted && tiles[4].IsCompleted && tiles[6].IsCompleted)
        {
            isCompleted = true;
            winningCombination = new int[] { 2, 4, 6 };
        }

        // Once isCompleted is set it is never cleared, so every later call on a finished card
        // draws a new reward again.
        if (isCompleted)
        {
            GenerateReward();
            BingoUIController.instance.SetReward(reward);
        }

        return indexOfTilesToStamp.ToArray();
    }

    #endregion


    #region Private methods

    // Generates the tiles of the bingo card
    private void GenerateTiles()
    {
        // The conditions were design carefully.
        // Note that for every reward (which are displayed at the left), there's
        // a different set of number used for each difficulty, so that a victory
        // needs higher scores on harder difficulties

        // Create the list of bunnies available for random selection.
        List<BunniesManager.BunnyId> listOfBunnies = GetListOfBunnies(difficulty);

        // Create the list of conditions available for random selection
        List<BingoCondition> listOfConditions = GetListOfConditions(difficulty);

        // Create the "bunny buy" list of available bunnies
        List<BunniesManager.BunnyId> listOfBunniesLeftToBuy = GetListOfBunniesLeftToBuy();

        // Create a dictionary of conditions with it's associated available values
        Dictionary<BingoCondition, List<int>> dictionaryOfConditions = new Dictionary<BingoCondition, List<int>>();
        dictionaryOfConditions.Add(BingoCondition.Carrots, GetConditionValues(BingoCondition.Carrots, difficulty));
        dictionaryOfConditions.Add(BingoCondition.Hops, GetConditionValues(BingoCondition.Hops, difficulty));
        dictionaryOfConditions.Add(BingoCondition.Points, GetConditionValues(BingoCondition.Points, difficulty));
        dictionaryOfConditions.Add(BingoCondition.Mountain, GetConditionValues(BingoCondition.Mountain, difficulty));

        for (int i = 0; i < tiles.Length; i++)
        {            
            // Each pool (conditions, bunnies, buy bunnies, values) loses its pick when drawn, so
            // one card rarely repeats a tile.
            int newConditionIndex;
            BingoCondition condition;
            int conditionValue;
            BunniesManager.BunnyId? bunny = null;

            // Let's determine the conditions. Make sure it wasn't already used
            newConditionIndex = Random.Range(0, listOfConditions.Count);
            // The condition pool holds ten entries for nine tiles, so it can't run out during one
            // card.
            condition = listOfConditions[newConditionIndex];
            listOfConditions.RemoveAt(newConditionIndex);


            // In the event the selected condition doesn't have any available values
            // left, start a different check, that ignores conditions already used
            while (condition != BingoCondition.Buy && dictionaryOfConditions[condition].Count == 0)
            {
                // Fallback draws ignore the condition pool, so a condition type can appear more
                // times than its two pool entries.
                condition = GetRandomNonBuyBingoCondition();
            }

            // If the selected condition is a buy one, check if it has available left
            // to buy. If none, gets a random buy conditional
            if (condition == BingoCondition.Buy)
            {
                if (listOfBunniesLeftToBuy.Count == 0)
                {
                    // With nothing left to buy, the tile becomes a random non-buy condition that
                    // still has values left.
                    condition = GetRandomNonBuyBingoCondition();

                    while (dictionaryOfConditions[condition].Count == 0)
                    {
                        condition = GetRandomNonBuyBingoCondition();
                    }
                }
                else
                {
                    int newListOfBunniesLeftToBuyIndex = Random.Range(0, listOfBunniesLeftToBuy.Count);
                    bunny = listOfBunniesLeftToBuy[newListOfBunniesLeftToBuyIndex];
                    listOfBunniesLeftToBuy.RemoveAt(newListOfBunniesLeftToBuyIndex);
                }
            }


            // If the condition in question is an Hops one; or a Points one; or even a
            // condition that uses bunnies, get a random bunny from the list of bunnies available
            if (condition == BingoCondition.Hops || condition == BingoCondition.SuperHops || condition == BingoCondition.Points || (condition == BingoCondition.Carrots && Random.value <= 0.5f))
            {
                // The bunny pool holds nine entries, enough for every tile to draw one. Carrots
                // tiles get a bunny half the time; Mountain and Buy tiles never draw from this
                // pool.
                int newListOfBunniesIndex = Random.Range(0, listOfBunnies.Count);
                bunny = listOfBunnies[newListOfBunniesIndex];
                listOfBunnies.RemoveAt(newListOfBunniesIndex);
            }


            // Let's determine the value of this condition
            conditionValue = -1;

            // Buy tiles keep value -1; they are checked only by ownership of their bunny.
            if (condition != BingoCondition.Buy)
            {
                List<int> conditionValues = dictionaryOfConditions[condition];
                int index = Random.Range(0, conditionValues.Count);
                // The stored value is the threshold itself, for example 30 hops on Easy, not a
                // position in the list.
                conditionValue = conditionValues[index];
                conditionValues.RemoveAt(index);
            }

            // Creates the bingo tile
            BingoTile bingoTile = new BingoTile(bunny, condition, conditionValue);

            // Add this tile to the list
            tiles[i] = bingoTile;
        }
    }


    // Generates the reward of this card
    public void GenerateReward()
    {
        // Returns null once every bingo bunny is owned, which forces a carrot reward below.
        Bunny randomLockedBunny = BingoSystemController.instance.GetRandomLockedBingoBunny();

        // Remember, a reward of type skin, given at random, only unlocks a locked bunny
        if (Random.value <= 0.33f && randomLockedBunny != null)
        {
            reward = new BingoSkinReward(randomLockedBunny.bunnyId);
        }
        else
        {
            float randomNumber = Random.value;
            // Carrot amounts split roughly into thirds: up to 0.33 gives 30, up to 0.67 gives 100,
            // otherwise 300.
            int randomValue = randomNumber <= 0.33f ? 30 : randomNumber <= 0.67f ? 100 : 300;
            reward = new BingoCarrotReward(randomValue);
        }
    }

    // Returns this difficulty's available bunnies for reward
    private List<BunniesManager.BunnyId> GetListOfRewardBunnies(BingoDifficulty difficulty)
    {
        List<BunniesManager.BunnyId> listOfRewardBunnies = new List<BunniesManager.BunnyId>();

        listOfRewardBunnies.Add(BunniesManager.Instance.GetRandomUnownedBunny());

        return listOfRewardBunnies;
    }

    // Creates a list of bunnies for random selection
    private List<BunniesManager.BunnyId> GetListOfBunnies(BingoDifficulty difficulty)
    {
        List<BunniesManager.BunnyId> listOfBunnies = new List<BunniesManager.BunnyId>();

        // Three copies of each bunny let the same bunny be required on up to three tiles.
        listOfBunnies.Add(BunniesManager.BunnyId.SPOOKYBUNNY);
        listOfBunnies.Add(BunniesManager.BunnyId.SPOOKYBUNNY);
        listOfBunnies.Add(BunniesManager.BunnyId.SPOOKYBUNNY);
        listOfBunnies.Add(BunniesManager.BunnyId.POOBUNNY);
        listOfBunnies.Add(BunniesManager.BunnyId.POOBUNNY);
        listOfBunnies.Add(BunniesManager.BunnyId.POOBUNNY);
        listOfBunnies.Add(BunniesManager.BunnyId.SHINYBUNNY);
        listOfBunnies.Add(BunniesManager.BunnyId.SHINYBUNNY);
        listOfBunnies.Add(BunniesManager.BunnyId.SHINYBUNNY);

        return listOfBunnies;
    }

    // Creates a list of bingo conditions for random selection
    private List<BingoCondition> GetListOfConditions(BingoDifficulty difficulty)
    {
        List<BingoCondition> listOfConditions = new List<BingoCondition>();

        listOfConditions.Add(BingoCondition.Buy);
        listOfConditions.Add(BingoCondition.Buy);
        listOfConditions.Add(BingoCondition.Carrots);
        listOfConditions.Add(BingoCondition.Carrots);
        listOfConditions.Add(BingoCondition.Hops);
        listOfConditions.Add(BingoCondition.Hops);
        listOfConditions.Add(BingoCondition.Mountain);
        listOfConditions.Add(BingoCondition.Mountain);
        listOfConditions.Add(BingoCondition.Points);
        listOfConditions.Add(BingoCondition.Points);

        return listOfConditions;
    }

    // Gets the initial conditions for each difficulty of the game
    private List<int> GetConditionValues(BingoCondition condition, BingoDifficulty difficulty)
    {
        // Initial values for each condition
        switch (difficulty)
        {
            case BingoDifficulty.Easy:
                switch (condition)
                {
                    case BingoCondition.Carrots:
                        return new List<int>() { 20, 30, 40 };
                    case BingoCondition.Mountain:
                        // Value lists differ in length per difficulty, for example two Mountain
                        // values on Easy against four on Hard; once a list is empty the fallback
                        // loop above picks another condition.
                        return new List<int>() { 1, 2 };
                    case BingoCondition.Hops:
                        return new List<int>() { 10, 20, 30 };
                    case BingoCondition.Points:
                        return new List<int>() { 20, 30, 40 };
                    default:
                        break;
                }
                break;
            case BingoDifficulty.Medium:
                switch (condition)
                {
                    case BingoCondition.Carrots:
                        return new List<int>() { 50, 60, 70 };
                    case BingoCondition.Mountain:
                        return new List<int>() { 3, 4, 5 };
                    case BingoCondition.Hops:
                        return new List<int>() { 40, 50 };
                    case BingoCondition.Points:
                        return new List<int>() { 100, 200, 300 };
                    default:
                        break;
                }
                break;
            case BingoDifficulty.Hard:
                switch (condition)
                {
                    case BingoCondition.Carrots:
                        return new List<int>() { 90, 100, 110 };
                    case BingoCondition.Mountain:
                        return new List<int>() { 6, 7, 8, 9 };
                    case BingoCondition.Hops:
                        return new List<int>() { 70, 80 };
                    case BingoCondition.Points:
                        return new List<int>() { 700, 800, 900 };
                    default:
                        break;
                }
                break;
        }

        // An empty list means no values, which sends the tile generator to a different condition.
        return new List<int>();
    }

    // Gets all bunnies that aren't owned
    private List<BunniesManager.BunnyId> GetListOfBunniesLeftToBuy()
    {
        List<BunniesManager.BunnyId> listOfBunniesLeftToBuy = new List<BunniesManager.BunnyId>();

        // Only these three bunnies can become Buy tiles; owned ones are skipped so a Buy tile
        // can't start already met.
        if (BunniesManager.Instance.GetBunny(BunniesManager.BunnyId.SPOOKYBUNNY).IsOwned == false)
        {
            listOfBunniesLeftToBuy.Add(BunniesManager.BunnyId.SPOOKYBUNNY);
        }

        if (BunniesManager.Instance.GetBunny(BunniesManager.BunnyId.POOBUNNY).IsOwned == false)
        {
            listOfBunniesLeftToBuy.Add(BunniesManager.BunnyId.POOBUNNY);
        }

        if (BunniesManager.Instance.GetBunny(BunniesManager.BunnyId.SHINYBUNNY).IsOwned == false)
        {
            listOfBunniesLeftToBuy.Add(BunniesManager.BunnyId.SHINYBUNNY);
        }

        return listOfBunniesLeftToBuy;
    }

    // Randomizes a different Bingo condition that isn't Buy
    private BingoCondition GetRandomNonBuyBingoCondition()
    {
        float randomValue = Random.value;

        // Each of the four non-buy conditions has an equal one-in-four chance.
        if (randomValue <= 0.25f)
        {
            return BingoCondition.Carrots;
        }
        else if (randomValue <= 0.5f)
        {
            return BingoCondition.Hops;
        }
        else if (randomValue <= 0.75f)
        {
            return BingoCondition.Mountain;
        }
        else
        {
            return BingoCondition.Points;
        }
    }

    #endregion

}

#endregion
