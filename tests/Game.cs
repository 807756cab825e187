// Test helper: starts a scene through the host's builders in its own save folder and plays input lines as the player types them.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public static class Game
	{
		// A fresh start in a new save folder; with keep, the game starts again on the saves left by the last run.
		public static void Start(bool keep = false, string scene = "Game")
		{
			Player.Reset();
			if (!keep)
				Player.SaveFolder = Path.Combine(Path.GetTempPath(), "raft-tests", Guid.NewGuid().ToString("N"));
			Scenes.Register();
			Player.LoadScene(scene);
		}

		// Plays the lines through the host and returns what it printed.
		public static string Play(params string[] lines)
		{
			var output = new StringWriter();
			var standard = Console.Out;
			Console.SetOut(output);
			try
			{
				foreach (var line in lines)
					Program.Run(line);
			}
			finally
			{
				// Restored in finally so a throwing line does not leave the console redirected.
				Console.SetOut(standard);
			}
			return output.ToString();
		}

		public static string Screen() => Play("screen");

		/// <summary>
		/// Resolves from the first SceneContext's container.
		/// </summary>
		public static T Get<T>() => Object.FindObjectsOfType<SceneContext>().First().Container.Resolve<T>();
	}
}
