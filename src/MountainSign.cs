using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sign at the start of each normal mountain: it shows the mountain's number, and its flag is raised
/// once the mountain's start is a checkpoint.
/// </summary>
public class MountainSign : MonoBehaviour
{
    public Text numberText;
    public GameObject raisedFlag;

    public void SetNumber(int mountainIndex)
    {
        // The number shown is the mountain's multiplier, one more than its index.
        numberText.text = (mountainIndex + 1).ToString();
    }

    public void RaiseFlag(bool animate)
    {
        raisedFlag.SetActive(true);

        if (animate)
        {
            raisedFlag.GetComponent<Animator>().SetTrigger("Raise");
        }
    }
}
