using UnityEngine;
using UnityEngine.UI;

public class BingoUITileSetter : MonoBehaviour 
{
    #region SerializeField Fields

    // References to Text and Image on the tile
    [SerializeField] private Text text;
    [SerializeField] private Image image;

    #endregion

    #region Public methods
    // Sets the message text on the tile
    public void SetText(string text)
    {
        // Either reference may be left unassigned in the inspector; a missing one skips the update
        // instead of throwing.
        if (this.text != null)
        {
            this.text.text = text;
        }
    }

    // Sets the image on the tile
    public void SetImage(Sprite sprite)
    {
        if (image != null)
        {
            image.sprite = sprite;
        }
    }
    #endregion
}
