/*
 * Holds one tile's goal (a condition, an optional target value and an optional bunny) and checks a
 * run's results against it. Verify latches completion: a completed tile stays completed, and later
 * calls return false, so a caller sees each tile as newly met only once. The equality operators
 * compare condition, value and bunny but ignore completion.
 */
using UnityEngine;

#region BingoTile class

[System.Serializable]
public class BingoTile
{
    #region Private properties

    private BingoCondition condition;
    private int? value;
    private BunniesManager.BunnyId? bunny;
    private bool isCompleted;

    #endregion


    #region Properties

    public BingoCondition Condition { get { return condition; } set { condition = value; }  }
    public int? Value { get { return value; } set { this.value = value; } }
    public BunniesManager.BunnyId? Bunny { get { return bunny; } }
    public bool IsCompleted { get { return isCompleted; } }

    #endregion


    #region Constructor

    public BingoTile(BunniesManager.BunnyId? bunny, BingoCondition condition, int? value)
    {
        this.bunny = bunny;
        this.condition = condition;
        this.value = value;
    }

    #endregion


    #region Public methods

    // Verifies if a certain game element meets the conditions to complete this tile
    public bool Verify(
        BunniesManager.BunnyId bunny,
        int score,
        int mountainReached,
        int numCarrots,
        int numHops,
        int numSuperHops
    )
    {
        // Already completed tiles report false so the same tile is not returned as a new match
        // again.
        if (isCompleted)
        {
            return false;
        }

        switch (condition)
        {
            case BingoCondition.Carrots:
                if (value != null && numCarrots >= value)
                {
                    // With no bunny on the tile, the coalesce yields the played bunny and the test
                    // passes; with a bunny set, only that bunny passes. Example: tile bunny null,
                    // played POOBUNNY gives POOBUNNY == POOBUNNY, true.
                    isCompleted = (this.bunny ?? bunny) == bunny;
                }
                break;
            case BingoCondition.Mountain:
                if (value != null && mountainReached >= value)
                {
                    isCompleted = (this.bunny ?? bunny) == bunny;
                }
                break;
            case BingoCondition.Buy:
                // Buy tiles ignore the run's results and depend only on ownership; they must carry
                // a bunny, since Value throws on an empty nullable.
                if (BunniesManager.Instance.GetBunny(this.bunny.Value).IsOwned)
                {
                    isCompleted = true;
                }
                break;
            case BingoCondition.Points:
                if (value != null && score >= value)
                {
                    isCompleted = (this.bunny ?? bunny) == bunny;
                }
                break;
            case BingoCondition.Hops:
                if (value != null && numHops >= value)
                {
                    isCompleted = (this.bunny ?? bunny) == bunny;
                }
                break;
            case BingoCondition.SuperHops:
                if (value != null && numSuperHops >= value)
                {
                    isCompleted = (this.bunny ?? bunny) == bunny;
                }
                break;
        }

        return isCompleted;
    }   

    #endregion

    #region Operator Overloads

    // Equality operator. Two tiles are equal when their condition, value and bunny match
    public static bool operator ==(BingoTile firstTile, BingoTile secondTile)
    {
        // Nullable fields compare as lifted equality, so two null values or two null bunnies count
        // as equal.
        return firstTile.Condition == secondTile.Condition && firstTile.Value == secondTile.Value && firstTile.Bunny == secondTile.Bunny;
    }

    // Inequality operator. Negation of the equality operator
    public static bool operator !=(BingoTile firstTile, BingoTile secondTile)
    {
        return !(firstTile == secondTile);
    }

    #endregion

}

#endregion
