/*
 * Polls each frame until the splash screen finishes, then shows the loading graphic and loads
 * MainScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class SplashManager : MonoBehaviour
{
	public GameObject loadingGraphic;

	void Update()
	{
		if (SplashScreen.isFinished)
		{
			loadingGraphic.SetActive(true);
			SceneManager.LoadScene("MainScene");
		}
	}
}
