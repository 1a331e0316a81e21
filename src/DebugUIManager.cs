using UnityEngine;
using UnityEngine.UI;

public class DebugUIManager : MonoBehaviour {

	public Text debugText;

	public static DebugUIManager Instance;

	void Awake () {
		Instance = this;
	}

	public void Print(string text)
	{
		// Replaces the whole log, so each Print discards earlier lines; Append adds to the old
		// text to keep them.
		debugText.text = GetTimeStamp() + text;
	}

	public void Append(string text)
	{
		debugText.text = debugText.text + "\n" + GetTimeStamp() + text;
	}

	public void Clear()
	{
		debugText.text = ">";
	}

	private string GetTimeStamp()
	{
		// Fields are not zero-padded, so 9:05:03 shows as "9:5:3> ".
		return System.DateTime.Now.Hour.ToString() + ":" + System.DateTime.Now.Minute.ToString() + ":" + System.DateTime.Now.Second.ToString() + "> ";
	}
}
