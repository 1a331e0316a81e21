using UnityEngine;

[System.Serializable]
public class BingoCarrotReward : BingoReward 
{
	#region Private properties

	private int value;

	#endregion


	#region Properties

	public int Value{ get{ return value; } }

	#endregion


	#region Constructor

	public BingoCarrotReward(int value)
	{
		this.value = value;
	}

	#endregion


	#region Public methods

	// Grants the player carrots based on the value of this reward
	public override void Claim()
	{
		// Reward player with carrots

		PlayerDataManager.Instance.Carrots += value;
		// Saved at once so the granted carrots persist even if the game exits before the next
		// save.
		PlayerDataManager.Instance.SaveData();
	}

	#endregion

}
