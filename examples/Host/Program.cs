// The host example: plays Unity's part. It starts the game server stand-in, builds the first scene,
// then runs frames and reads commands, one a line (see README): tap, type, wait, key, language, pause, resume, show, quit.
// The option --development, anywhere among the arguments, makes a development build (Debug.isDebugBuild) instead of a player's.
using System;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.StandIn;

namespace MelriRiaHost
{
	public static class Program
	{
		// The game server stand-in's port at each launch, while it is free, so that the images it hands out keep their addresses.
		const int Port = 48620;

		public static int Main(string[] args)
		{
			// The flag is removed before the positional arguments are read, so it may stand
			// anywhere.
			Debug.isDebugBuild = args.Contains("--development");
			args = args.Where(a => a != "--development").ToArray();
			GameServer server = GameServer.Start(Port);
			// Set before the first scene is built and before any frame runs.
			Environment.SetEnvironmentVariable("MELRIRIA_SERVER_HOST", server.Host);
			Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MelriRia");
			server.GiftedFile = Path.Combine(Application.persistentDataPath, "GameServerGifted.txt");
			// The first two remaining arguments, each null when absent.
			FirstScene.Build(args.Length > 0 ? args[0] : null, args.Length > 1 ? args[1] : null);
			// Runs one second of frames before the first command is read.
			Engine.Run(1);
			Console.WriteLine("MelriRia is running (game server on " + server.Host + "). Commands: tap <object>, type <input> <text>, wait <seconds>, key <KeyCode>, language <culture>, pause, resume, show, quit");
			string line;
			// Stops at end of input or once the game has asked to quit; the server is stopped
			// after the loop.
			while ((line = Console.ReadLine()) != null && !Application.quitRequested)
			{
				// Splits at the first space only, so the argument keeps its inner spaces.
				string[] words = line.Trim().Split(new[] { ' ' }, 2);
				string arg = words.Length > 1 ? words[1].Trim() : "";
				switch (words[0])
				{
					// Each continue skips the half second of frames below, so blank lines,
					// rejected arguments and unknown commands do not advance the game.
					case "":
						continue;
					case "quit":
						server.Stop();
						return 0;
					case "wait":
						float seconds;
						// Invariant culture, so "0.5" parses whatever culture is current.
						if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
						{
							Console.WriteLine("wait takes a number of seconds");
							continue;
						}
						Engine.Run(seconds);
						break;
					case "tap":
						Console.WriteLine(Commands.Tap(arg) ? "tapped " + arg : "nothing to tap at " + arg);
						break;
					case "type":
						// Splits at the first space only: the input's name, then the rest of the
						// line as the text, empty when missing.
						string[] input = arg.Split(new[] { ' ' }, 2);
						Console.WriteLine(Commands.Type(input[0], input.Length > 1 ? input[1] : "") ? "typed into " + input[0] : "no text input at " + input[0]);
						break;
					case "language":
						try
						{
							System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo(arg);
						}
						catch (System.Globalization.CultureNotFoundException)
						{
							Console.WriteLine("unknown culture: " + arg);
							continue;
						}
						break;
					case "key":
						KeyCode key;
						if (!Enum.TryParse(arg, out key))
						{
							Console.WriteLine("unknown key: " + arg);
							continue;
						}
						Input.PressKey(key);
						break;
					case "pause":
					case "resume":
						Commands.Pause(words[0] == "pause");
						break;
					case "show":
						Console.Write(Commands.Show());
						break;
					default:
						Console.WriteLine("unknown command: " + words[0]);
						continue;
				}
				// Every accepted command is followed by half a second of frames, so its effects
				// show before the next line is read.
				Engine.Run(0.5f);
			}
			server.Stop();
			return 0;
		}
	}
}
