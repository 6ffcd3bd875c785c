using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The SDK's log. drClient.Awake adds it to the client object; messages go to Debug.Log when
/// drClient.verboseOutputInDebugLog is on, and to an on-screen console when
/// drClient.verboseOutputInConsole is on.
/// </summary>
public class drConsole : MonoBehaviour
{
	private const int maxLines = 10;
	private static List<string> _lines = new List<string>();

	public static void Log(object message)
	{
		Log(message, LogType.Log);
	}

	public static void Log(object message, LogType type)
	{
		string line = (type == LogType.Log ? string.Empty : type + ": ") + message;
		if (drClient.verboseOutputInDebugLog)
		{
			Debug.Log(line);
		}
		if (drClient.verboseOutputInConsole)
		{
			_lines.Add(line);
			if (_lines.Count > maxLines)
			{
				_lines.RemoveAt(0);
			}
		}
	}

	private void OnGUI()
	{
		if (!drClient.verboseOutputInConsole)
		{
			return;
		}
		GUILayout.BeginArea(new Rect(0, Screen.height * 0.75f, Screen.width, Screen.height * 0.25f));
		foreach (string line in _lines)
		{
			GUILayout.Label(line);
		}
		GUILayout.EndArea();
	}
}
