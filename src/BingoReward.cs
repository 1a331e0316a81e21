/*
 * Base type for a bingo card's reward, which Claim grants to the player.
 */
using UnityEngine;

[System.Serializable]
public abstract class BingoReward
{
    public abstract void Claim();
}
