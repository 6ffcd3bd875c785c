using UnityEngine;
using System.Collections;

/// <summary>
/// Moves an alpha value between min and max over a duration, frame by frame.
/// </summary>
public class drFader
{
	private float _duration;
	private float _min;
	private float _max;
	private float _alpha;
	/// <summary>
	/// Counts fades, so a newer fade stops the one running before it.
	/// </summary>
	private int fadeCount = 0;

	//---------------------
	// Public Get Properties
	//---------------------

	public float alpha
	{
		get { return _alpha; }
		private set { _alpha = value; }
	}

	public bool fadedIn
	{
		get { return alpha >= _max; }
	}

	//---------------------
	// Constructors
	//---------------------

	public drFader(float duration, float min, float max)
	{
		_duration = duration;
		_min = min;
		_max = max;
		alpha = min;
	}

	//---------------------
	// Methods - Public
	//---------------------

	public Coroutine FadeIn()
	{
		return drClient.client.StartCoroutine(FadeCoroutine(_max, ++fadeCount));
	}

	public Coroutine FadeOut()
	{
		return drClient.client.StartCoroutine(FadeCoroutine(_min, ++fadeCount));
	}

	//---------------------
	// Coroutines
	//---------------------

	private IEnumerator FadeCoroutine(float target, int fade)
	{
		float step = (_max - _min) / _duration;
		while (alpha != target && fade == fadeCount)
		{
			yield return null;
			if (fade != fadeCount)
				yield break;
			alpha = target > alpha ? Mathf.Min(target, alpha + step * Time.deltaTime) : Mathf.Max(target, alpha - step * Time.deltaTime);
		}
	}
}
