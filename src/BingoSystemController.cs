using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Common;

public class BingoSystemController : MonoBehaviour
{

    #region Public properties

    public static BingoSystemController instance;

    #endregion


    #region Private properties

    private const string BINGO_CARD_SAVE_PATH = "/bingo.txt";

    /// <summary>
    /// Delays in seconds; the stamping runs a start delay, one gap between stamps and a final pause
    /// before the reward.
    /// </summary>
    private const float DELAY_TO_START_STAMPING = 1.333f;
    private const float DELAY_BETWEEN_EVERY_STAMP = 1f;
    private const float DELAY_AFTER_LAST_STAMP = 1f;
    
    private BingoCard currentCard;

    [SerializeField]
    private Bunny[] bingoBunnies;

    #endregion


    #region Accessors

    public BingoCard CurrentCard { get { return currentCard; } }

    #endregion


    #region Singleton

    void Awake()
    {
        instance = this;

        // Try to load saved bingo card, or generate a new one
        LoadCard();
    }

    // Use this for initialization
    void Start()
    {
        // Sets the current bingo card
        BingoUIController.instance.SetCard(currentCard);
    }

    #endregion


    #region Public methods

    private void LoadCard()
    {
        // A new easy card is made when no save exists or when the debug option forces it.
        if (File.Exists(Application.persistentDataPath + BINGO_CARD_SAVE_PATH) == false || DebugOptions.Instance.ForceNewBingoCard)
        {
            // Generate new bingo card at easy difficulty
            currentCard = new BingoCard(BingoDifficulty.Easy);
            currentCard.Generate();
            SaveCard();
        }
        else
        {
            try
            {
                using (FileStream file = new FileStream(Application.persistentDataPath + BINGO_CARD_SAVE_PATH, FileMode.Open))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    // The binder limits which types the formatter may create while reading the save.
                    formatter.Binder = new BingoCardBinder();
                    currentCard = (BingoCard)formatter.Deserialize(file);
                }
            }
            catch (System.Exception exception)
            {
                // A save that can't be read back is refused and replaced by a new easy card.
                Debug.LogWarning(exception.Message);
                File.Delete(Application.persistentDataPath + BINGO_CARD_SAVE_PATH);
                LoadCard();
            }
        }
    }

    private void SaveCard()
    {
        if (currentCard != null)
        {
            using (FileStream file = new FileStream(Application.persistentDataPath + BINGO_CARD_SAVE_PATH, FileMode.Create))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(file, currentCard);
            }
        }
    }

    // Called when the player's score is reset
    public void OnResetPlayerData()
    {
        // Generates a new easy difficulty bingo card
        currentCard = new BingoCard(BingoDifficulty.Easy);
        currentCard.Generate();

        // Saves card
        SaveCard();

        // Sets the UI elements accordingly
        BingoUIController.instance.SetCard(currentCard);
    }

    public bool CheckForNewMatches(
        BunniesManager.BunnyId bunny,
        int score,
        int mountainReached,
        int numCarrots,
        int numHops,
        int numSuperHops
        )
    {
        int[] indexOfTilesToStamp = currentCard.CheckForNewMatches(bunny, score, mountainReached, numCarrots, numHops, numSuperHops);
        // Saved before stamping so completed tiles and the reward persist even if the animation is
        // cut short.
        SaveCard();

        if (indexOfTilesToStamp.Length > 0)
        {
            // Hide the bingo button until the stamping event is over
			UIManager.Instance.ShowBingoUI(false, false);


            // Stamp all picked tiles
            StartCoroutine(StampCoroutine(indexOfTilesToStamp));           

            return true;
        }

        return false;
    }

    public void OnOldBingoCardHidden()
    {
        // Generate a new bingo card 
        GenerateNewBingoCard();
    }

    public void OnOldRewardHidden()
    {
        BingoUIController.instance.SetCard(currentCard);
    }

    public void OnNewBingoCardShown()
    {
        BingoUIController.instance.HideBackButton(true);
        BingoUIController.instance.ShowBackButton();
    }

    #endregion


    #region Private methods

    private IEnumerator StampCoroutine(int[] indicesOfTilesToStamp)
    {
        // Delay for X seconds until starting the stamping events
        yield return new WaitForSeconds(DELAY_TO_START_STAMPING);

        int numTilesToStamp = indicesOfTilesToStamp.Length;
        for (int i = 0; i < numTilesToStamp; ++i)
        {
            // Stamp tile
            BingoUIController.instance.StampTile(indicesOfTilesToStamp[i]);

            // No gap after the last stamp; DELAY_AFTER_LAST_STAMP covers that pause instead. Three
            // stamps take 1.333 + 1 + 1 + 1 seconds.
            if (i < numTilesToStamp - 1)
            {
                yield return new WaitForSeconds(DELAY_BETWEEN_EVERY_STAMP);
            }
        }

        yield return new WaitForSeconds(DELAY_AFTER_LAST_STAMP);

        if (currentCard.IsCompleted)
        {
            BingoUIController.instance.PlayRewardAnimation();

            // Grant the player the respective reward
            currentCard.Reward.Claim();
        }
        else
        {
            // Shows the back button
            BingoUIController.instance.ShowBackButton();
        }
    }

    private void GenerateNewBingoCard()
    {
        // Check if the current bingo card is a skin reward. This is necessary
        // to check if the game should move on to the next difficulty
        if (currentCard != null && currentCard.Reward is BingoSkinReward)
        {
            // Only skin rewards advance the count, so carrot-reward cards never raise the
            // difficulty.
            PlayerDataManager.Instance.NumBingoCardsCompleted++;
        }


        BingoDifficulty difficulty;
        int numBingoCardsCompleted = PlayerDataManager.Instance.NumBingoCardsCompleted;

        // Counts 0 to 1 give Easy, 2 to 4 Medium, 5 and above Hard.
        if (numBingoCardsCompleted <= 1)
        {
            difficulty = BingoDifficulty.Easy;
        }
        else if (numBingoCardsCompleted <= 4)
        {
            difficulty = BingoDifficulty.Medium;
        }
        else
        {
            difficulty = BingoDifficulty.Hard;
        }


        // Generate new bingo card at the chosen difficulty
        currentCard = new BingoCard(difficulty);
        currentCard.Generate();

        // Save changed card
        SaveCard();
    }

    #endregion


    public Bunny GetRandomLockedBingoBunny()
    {
        List<Bunny> list = new List<Bunny>();
        foreach (var bunny in bingoBunnies)
        {
            if (!bunny.IsOwned)
            {
                list.Add(bunny);
            }
        }

        if (list.Count == 0)
        {
            return null;
        }
        else
        {
            return list[Random.Range(0, list.Count)];
        }
    }


    // Only lets the saved bingo card's own types be read back from disk
    private sealed class BingoCardBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // Types are resolved by name plus assembly, so a renamed or moved class stops an older
            // save from loading.
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);

            if (type != null && IsAllowed(type))
            {
                return type;
            }

            // Throwing aborts the whole load instead of returning an unlisted type.
            throw new SerializationException("Unexpected type in bingo save: " + typeName);
        }

        private static bool IsAllowed(System.Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Nullable<>))
            {
                return IsAllowed(type.GetGenericArguments()[0]);
            }

            // Arrays and nullables are unwrapped first, so a BingoTile[] or int? is judged by its
            // element type.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type.Assembly == typeof(BingoCard).Assembly;
        }
    }
}
