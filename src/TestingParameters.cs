using UnityEngine;
using UnityEngine.UI;

public class TestingParameters : MonoBehaviour
{
	public GameObject TestingUIPanel;
	public InputField SlopeFrictionField, SlopeBounceField, PlatformFrictionField, PlatformBounceField, MinAngleField, MaxAngleField, GravityField;

	/// <summary>
	/// TestingUIEnabled is the storage on startup for whether or not to display the testing UI
	/// </summary>
	public bool TestingUIEnabled
	{
		get
		{
			// A missing key reads as 0, so an unsaved preference means hidden.
			return PlayerPrefs.GetInt("TestingUIEnabled") == 1;
		}
		set
		{
			PlayerPrefs.SetInt("TestingUIEnabled", value ? 1 : 0);
			// Saving immediately keeps the choice if the game exits without a normal shutdown.
			PlayerPrefs.Save();
			TestingUIPanel.SetActive(value);
		}
	}

	void Start()
	{
		// Writing false through the setter persists the key, so later launches take the HasKey
		// branch and the hidden default is applied only once.
		if (!PlayerPrefs.HasKey("TestingUIEnabled")) {
			TestingUIEnabled = false;
		}
		TestingUIPanel.SetActive(TestingUIEnabled);
	}

	public void ToggleTestingUI()
	{
		TestingUIEnabled = !TestingUIEnabled;
	}
}
