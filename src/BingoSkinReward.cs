using UnityEngine;

[System.Serializable]
public class BingoSkinReward : BingoReward
{
    #region Private properties

    private BunniesManager.BunnyId skinId;

    #endregion


    #region Properties

    public BunniesManager.BunnyId SkinId { get { return skinId; } }

    #endregion


    #region Constructor

    public BingoSkinReward(BunniesManager.BunnyId skinId)
    {
        // The skin id comes from a locked bingo bunny at reward time, but may already be owned
        // when claimed.
        this.skinId = skinId;
    }

    #endregion


    #region Public methods

    // Unlocks the bunny skin according to the skinId
    public override void Claim()
    {
        // Unlock the skin from the reward here

        PlayerDataManager.Instance.SetBunnyOwnership(skinId, true);
    }

    #endregion

}
