// A stand-in for Unity's WWW and WWWForm, not Unity itself: a real HTTP request (GET, or POST with a
// form), started at construction and yieldable from a coroutine until it is done. Settings.urlMap maps
// URL bases, so the project's own URLs reach a local server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
	}

	public class WWW
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private static int _inFlight;
		private static readonly SemaphoreSlim finished = new SemaphoreSlim(0);
		private readonly Task task;
		private byte[] bytes = new byte[0];

		public readonly string url;
		public string error;

		/// <summary>Requests still running.</summary>
		public static int inFlight
		{
			get { return _inFlight; }
		}

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Interlocked.Increment(ref _inFlight);
			task = Send(Settings.MapUrl(url), form);
		}

		private async Task Send(string target, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = form == null
					? await client.GetAsync(target)
					: await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
				bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				Interlocked.Decrement(ref _inFlight);
				finished.Release();
			}
		}

		public bool isDone
		{
			get { return task.IsCompleted; }
		}

		public string text
		{
			get { return isDone ? System.Text.Encoding.UTF8.GetString(bytes) : string.Empty; }
		}

		/// <summary>The downloaded image, as a texture named after its URL.</summary>
		public Texture2D texture
		{
			get { return new Texture2D(1, 1) { name = url, data = bytes }; }
		}

		/// <summary>Blocks the player for up to this many milliseconds, or until a request ends.</summary>
		internal static void WaitForAny(int milliseconds)
		{
			if (_inFlight > 0) finished.Wait(milliseconds);
		}
	}
}
