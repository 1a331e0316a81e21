/*
 * Registers every Bunny from the inspector array in Awake, mapping its id to its array position,
 * and looks bunnies up by id. The selected id is stored in PlayerDataManager. Selecting a bunny
 * deactivates all of them and then activates only the chosen one. Start reapplies the saved
 * selection and mute state once every Awake has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BunniesManager : MonoBehaviour {
    public enum BunnyId {
        FATBUNNY, MANIACBUNNY, BONEBUNNY,
        FROSTYBUNNY, BOSSBUNNY, PRINCESSBUNNY,
        POOBUNNY, CLOWNBUNNY, BADBUNNY,
        GHOSTBUNNY, KUNGFUBUNNY, MIMEBUNNY,
        SHINYBUNNY, ROBOBUNNY, SPOOKYBUNNY,
        ASTROBUNNY, DUMMYBUNNY, SHADOWBUNNY,
        SAUDIGAMERBUNNY, RETROBUNNY, ZOMBIEBUNNY,
        CAVEBUNNY, ALIENBUNNY, GOTHBUNNY,
        GROOVYBUNNY, SIRBUNNY, SAMURAIBUNNY,
        GLADIATORBUNNY, FAKEBUNNY, ELRATIXBUNNY
    }

    public Bunny[] bunnies;
    
    public static BunniesManager Instance;

    /// <summary>
    /// Filled by LoadBunnies; two bunnies with the same bunnyId make Add throw ArgumentException in
    /// Awake.
    /// </summary>
    private Dictionary<BunnyId, int> skinIndices = new Dictionary<BunnyId, int>();

    public BunnyId SelectedBunnyId {
        get { return PlayerDataManager.Instance.SelectedBunnyId; }
    }

    public Bunny SelectedBunny { 
        get { return GetBunny(PlayerDataManager.Instance.SelectedBunnyId); }
    }

    private void Awake() {
        Instance = this;
        LoadBunnies();
    }

    private void Start() {
        SelectBunny(SelectedBunnyId);
        // SfxManager outlives a scene load, so the saved mute is applied here to each scene's bunnies.
        if (SfxManager.Instance.IsMuted) MuteBunnies();
    }

    /// <summary>
    /// The id is stored before SelectedBunny is read, because that property reads the id back. An
    /// id with no registered bunny makes GetBunny return null, and Enable then throws.
    /// </summary>
    public void SelectBunny(BunnyId id) {
        PlayerDataManager.Instance.SelectedBunnyId = id;
        DisableAllBunnies();
        SelectedBunny.Enable();
    }

    public void ToggleBunny() {
        // Steps by enum value, not array order, wrapping at the array length. Example: with 30
        // bunnies, id 29 becomes 0, which is FATBUNNY.
        BunnyId newSkin = (BunnyId)(((int)SelectedBunnyId + 1) % bunnies.Length);
        SelectBunny(newSkin);
    }

    public Bunny GetBunny(BunnyId id) {
        int index;
        bool success = skinIndices.TryGetValue(id, out index);
        // Unregistered ids return null rather than throwing.
        if (success == false) return null;

        Bunny bunny = bunnies[index];
        return bunny;
    }

    public void MuteBunnies() {
        foreach (Bunny bunny in bunnies) {
            bunny.Mute();
        }
    }

    public void UnMuteBunnies() {
        foreach (Bunny bunny in bunnies) {
            bunny.UnMute();
        }
    }

    #region Private

    private void DisableAllBunnies() {
        foreach (Bunny bunny in bunnies) {
            bunny.Disable();
        }
    }

    private void LoadBunnies() {
        for (int i = 0; i < bunnies.Length; i++) {
            Bunny bunny = bunnies[i];
            skinIndices.Add(bunny.bunnyId, i);
        }
    }

    /// <summary>
    /// Enum.GetValues returns values sorted by value, and this enum uses the default values 0, 1, 2
    /// and so on, so each pool entry is both a position and a value. Remove deletes the matching
    /// value from the pool. Each pass either returns or removes one candidate, so the loop ends
    /// after at most as many passes as there are ids. FAKEBUNNY and SHADOWBUNNY are never returned
    /// from the pool.
    /// </summary>
    public BunnyId GetRandomUnownedBunny() {
        System.Array bunnyIdFields = Enum.GetValues(typeof(BunnyId));
        List<int> unusedValues = new List<int>();
        for (int i = 0; i < bunnyIdFields.Length; i++) {
            unusedValues.Add(i);
        }
        
        while (unusedValues.Count != 0) {
            int index = unusedValues[UnityEngine.Random.Range(0, unusedValues.Count)];
            BunnyId idAtIndex = (BunnyId)bunnyIdFields.GetValue(index);
            
            if (!PlayerDataManager.Instance.GetBunnyOwnership(idAtIndex)) {
                if (idAtIndex != BunnyId.FAKEBUNNY && idAtIndex != BunnyId.SHADOWBUNNY) {
                    return idAtIndex;
                } else {
                    unusedValues.Remove(index);
                }
            } else {
                unusedValues.Remove(index);
            }
        }

        // The player already has all the bunnies.
        return BunnyId.FATBUNNY;
    }
    #endregion
}
