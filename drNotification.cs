using UnityEngine;
using System.Collections;

/// <summary>
/// A notification drawn at the top of the screen; one that does not stay removes itself after a
/// few seconds.
/// </summary>
public class drNotification : MonoBehaviour
{
	public const float displayTime = 4f;
	private string _title = string.Empty;
	private string _message = string.Empty;
	private Texture2D _icon;

	public void SetInfo(string title, string message, Texture2D icon, bool stay)
	{
		_title = title;
		_message = message;
		_icon = icon;
		if (!stay)
			StartCoroutine(RemoveLater());
	}

	public void Remove()
	{
		Destroy(this);
	}

	private IEnumerator RemoveLater()
	{
		yield return new WaitForSeconds(displayTime);
		Remove();
	}

	private void OnGUI()
	{
		GUILayout.BeginArea(new Rect(Screen.width * 0.25f, 0, Screen.width * 0.5f, Screen.height * 0.15f));
		GUILayout.BeginHorizontal();
		if (_icon != null)
			GUILayout.Label(_icon, GUILayout.Width(48), GUILayout.Height(48));
		GUILayout.BeginVertical();
		GUILayout.Label(_title);
		GUILayout.Label(_message);
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
