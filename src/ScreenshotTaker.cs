/*
 * Saves a PNG into a Screenshots folder on every frame the C key is held, named by the local time
 * to the second.
 */
using UnityEngine;

public class ScreenshotTaker : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKey(KeyCode.C))
        {
            CaptureScreenshot();
        }
    }

    private void CaptureScreenshot()
    {
        ScreenCapture.CaptureScreenshot("Screenshots/Screenshot_" + System.DateTime.Now.ToString("yyyy-MM-dd_hh-mm-sstt") + ".png");
    }
}
