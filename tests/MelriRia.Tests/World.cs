// Test helper: each test gets a fresh world (engine reset, a player's build unless asked for a development build, its own empty
// PlayerPrefs and its own record of the devices given the special gift); the game server stand-in runs once for all.
using System;
using System.IO;
using GameServerStandIn;
using MelriRiaHost;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelriRia.Tests
{
	public static class World
	{
		/// <summary>
		/// Started on first use and then kept for the whole run.
		/// </summary>
		static GameServer _server;

		public static GameServer Server
		{
			get
			{
				if (_server == null)
				{
					_server = GameServer.Start();
					// Set right after the start, so every scene built later reaches this server.
					Environment.SetEnvironmentVariable("MELRIRIA_SERVER_HOST", _server.Host);
				}
				return _server;
			}
		}

		public static void Fresh(bool development = false)
		{
			Engine.Reset();
			UnityEngine.Debug.isDebugBuild = development;
			// A new folder per test, so no test sees files left by another.
			UnityEngine.Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "MelriRiaTests", Guid.NewGuid().ToString("N"));
			Server.GiftedFile = Path.Combine(UnityEngine.Application.persistentDataPath, "GameServerGifted.txt");
			// A fixed seed gives every test the same random sequence.
			UnityEngine.Random.InitState(1);
		}

		public static string Text(string path)
		{
			return UnityEngine.GameObject.Find(path).GetComponent<ITextComponent>().text;
		}

		// The app goes to the background and comes back 5 minutes later: the game measures time away with DateTime.Now,
		// so the pause time is moved 5 minutes back.
		public static void ResumeAfterFiveMinutes()
		{
			Commands.Pause(true);
			// Set after pausing, since the pause itself records the pause time and would overwrite
			// the value.
			typeof(AppEnvironment).GetField("lastAppPauseTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.SetValue(AppEnvironment.instance, DateTime.Now.AddMinutes(-5));
			Commands.Pause(false);
			Engine.Run(1);
		}

		// The host's first scene with the given first stage, after its first second.
		public static void Start(string firstStage, bool development = false)
		{
			Fresh(development);
			FirstScene.Build(firstStage);
			Engine.Run(1);
		}
	}
}
