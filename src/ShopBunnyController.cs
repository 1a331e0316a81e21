/*
 * Drives one bunny tile in the shop. ShowState sets the tile's name, price and sprite from
 * ownership in PlayerDataManager and from its category. A click either selects an owned bunny or
 * hands the tile to the shop UI's popup. Selection is read from the saved SelectedBunnyId, while
 * the IsSelected setter only deselects the other tiles and tints this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBunnyController : MonoBehaviour
{
    public enum Category
    {
        FREE,
        SHOP,
        MOUNTAIN,
        BINGO,
        PREMIUM1,
        PREMIUM2
    }
    [Header ("References")]
    public Image bunnySprite;
    public Image background;
    public Text nameText;
    public RectTransform priceBox;
    public Text priceText;
    public Image carrotIcon;
    public RectTransform platformBox;
    public Category category;

    [Header ("Parameters")]
    public BunniesManager.BunnyId bunnyId;
    public bool locked;
    public bool secret;
    public int carrotPrice;
    public int mountainUnlockedAt;
    public Color selectionTint;

    private bool _isSelected;
    private string bunnyName;



    /// <summary>
    /// The getter reads the stored selection, not the tint. Setting true first asks shopUI to
    /// deselect the tiles, then tints this one.
    /// </summary>
    [HideInInspector]
    public bool IsSelected
    {
        get
        {
            return PlayerDataManager.Instance.SelectedBunnyId == bunnyId;
        }
        set
        {
            if (value)
            {
                UIManager.Instance.shopUI.DeselectShopBunnies();
            }
            background.color = value ? selectionTint : Color.white;
        }
    }
    public bool IsOwned {
        get {
            return PlayerDataManager.Instance.GetBunnyOwnership (bunnyId);
        }
    }
    public string BunnyName {
        get {
            // Looked up from BunniesManager once, then cached for later reads.
            if (bunnyName == null)
            {
                bunnyName = BunniesManager.Instance.GetBunny (bunnyId).bunnyName;
            }
            return bunnyName;
        }
    }



    void Start () {
        // Runs only once here; later changes to ownership or selection show only after another
        // ShowState call.
        ShowState ();
    }



    public void OnClick () {
        // Ownership comes from PlayerDataManager, so a FATBUNNY tile always selects.
        if (IsOwned)
        {
            SelectBunny ();
        }
        else
        {
            UIManager.Instance.shopUI.ShowPopup (this);
        }
    }




    public void ShowState () {
        platformBox.gameObject.SetActive (IsOwned);
        priceBox.gameObject.SetActive (!IsOwned);
        background.color = IsSelected ? selectionTint : Color.white;

        if (!IsOwned)
        {
            // Secret and locked bunnies hide their name, price and sprite until they are owned.
            if (secret || locked)
            {
                nameText.text = "???";
                priceText.text = "???";
                bunnySprite.sprite = UIManager.Instance.shopUI.hiddenSprite;
            }
            else
            {
                nameText.text = BunnyName;

                switch (category)
                {
                    case Category.FREE:
                        priceText.text = "FREE";
                        break;
                    case Category.SHOP:
                        priceText.text = carrotPrice.ToString ();
                        break;
                    case Category.MOUNTAIN:
                        // Mountain tiles show mountainUnlockedAt where other tiles show a price.
                        priceText.text = mountainUnlockedAt.ToString ();
                        break;
                    case Category.BINGO:
                        priceText.text = "BINGO";
                        break;
                    // The premium categories leave priceText as it was.
                    case Category.PREMIUM1:
                        break;
                    case Category.PREMIUM2:
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            nameText.text = BunnyName;
        }
    }



    public void SelectBunny () 
    {
        UIManager.Instance.shopUI.DeselectShopBunnies ();
        IsSelected = true;
        BunniesManager.Instance.SelectBunny (bunnyId);
        ThemeManager.Instance.ChooseNewColorScheme (true, true);
    }
}
