using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Reflection.Emit;
using System.Net.Sockets;
using ApiServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh player on the Unity stand-in, fresh static state, a fresh prefs file and its
/// own stand-in platform server on a free loopback port, with the Player's scenes registered.
/// </summary>
public abstract class PlayerTest : IDisposable
{
	protected readonly PlatformServer server;

	protected PlayerTest() : this(RuntimePlatform.WindowsPlayer, string.Empty)
	{
	}

	protected PlayerTest(RuntimePlatform platform, string srcValue)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new PlatformServer(port, Path.Combine(AppContext.BaseDirectory, "seed.json"));
		server.Start();
		Settings.urlMap = Settings.ParseUrlMap("https://api.example/=http://127.0.0.1:" + port + "/");
		Settings.prefsFile = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N") + ".prefs");
		Settings.platform = platform;
		Settings.srcValue = srcValue;
		ResetStatics();
		PlayerLoop.Reset();
		UnityEngine.Random.InitState(7);
		Scenes.Register(false);
	}

	/// <summary>A new run of the game, as a new process would start: every static set anew.</summary>
	protected static void ResetStatics()
	{
		foreach (Type type in typeof(drClient).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
			{
				field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			}
			if (type.TypeInitializer != null)
			{
				// Reflection no longer runs a type initializer twice; a call from IL does.
				DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, type.TypeInitializer);
				il.Emit(OpCodes.Ret);
				rerun.Invoke(null, null);
			}
		}
	}

	/// <summary>Loads scene 0, with drClient, and runs it until its start-up fetches are over.</summary>
	protected void StartClient()
	{
		PlayerLoop.LoadFirstLevel();
		Settle();
	}

	protected static void Settle()
	{
		PlayerLoop.RunUntilIdle();
	}

	/// <summary>Runs an SDK routine on the client, as a game's script would, until it ends.</summary>
	protected static void Run(IEnumerator routine)
	{
		drClient.client.StartCoroutine(routine);
		Settle();
	}

	protected static void Click(string text, int index = 0)
	{
		GUI.Click(text, index);
		Settle();
		Assert.True(GUI.clickTaken, "No button " + text);
	}

	protected static string Screen
	{
		get { return string.Join("\n", GUI.screen.Select(c => c.ToString())); }
	}

	public void Dispose()
	{
		server.Dispose();
		File.Delete(Settings.prefsFile);
	}
}
