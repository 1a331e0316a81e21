/*
 * Pressing the up or down arrow, or calling ToggleBunny, switches the bunny through
 * BunniesManager.
 */
using UnityEngine;

public class BunnyChanger : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            ToggleBunny();
        }
    }

    public void ToggleBunny()
    {
        BunniesManager.Instance.ToggleBunny();
    }
}
