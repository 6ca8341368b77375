using System;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;
using start;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
	// Boots the game the way start/ does, with a profile folder of its own, and acts through the same typed lines.
	public class GameSession : IDisposable
	{
		public readonly Host host;
		readonly string myFolder = Path.Combine(Path.GetTempPath(), "hermes-test-" + Guid.NewGuid().ToString("N"));

		static string buildFile => ni.utils.ResourcePaths.getResourcePath("Config/build");
		string myBuild;
		DateTime myBuildTime;

		// The build settings file may have values changed first ("key=value"), as a player edits it before a start.
		public GameSession(params string[] buildSettings)
		{
			if (buildSettings.Length > 0)
			{
				myBuild = File.ReadAllText(buildFile);
				myBuildTime = File.GetLastWriteTimeUtc(buildFile);
				JsonObject build = JsonNode.Parse(myBuild).AsObject();
				foreach (string pair in buildSettings)
				{
					build[pair.Split('=')[0]] = JsonNode.Parse(pair.Split('=')[1]);
				}
				File.WriteAllText(buildFile, build.ToJsonString());
			}
			host = new Host(myFolder);
			host.boot();
		}

		public string run(params string[] lines)
		{
			StringBuilder output = new StringBuilder();
			foreach (string line in lines)
			{
				output.Append(host.run(line));
			}
			return output.ToString();
		}

		public string show() { return host.run("show"); }

		// From the main menu to the map, through its briefing the first time; returns what the map shows.
		public string toMap() { return run("click PlayButton", "click ContinueButton", "show"); }

		// From the main menu through the map into the level, its goal box (if any) clicked away.
		public void playLevel(int level) { toMap(); run("click PlayLevelButton" + level, "wait 400", "click anywhere"); }

		// Levels 1..count won with the given stars in the current mode, as the profile holds them after play.
		public void passLevels(int count, int stars = 1)
		{
			for (int i = 1; i <= count; i++)
			{
				ni.game.logic.ProjectContext.userProfileManager.setInt(ni.game.logic.ProjectContext.getGameplayMode().String + "_STARS_LEVEL_" + i, stars);
			}
		}

		public void Dispose()
		{
			// The game ends: the level goes, so level systems held in statics start clean in the next one.
			ni.game.logic.ProjectContext.levelManager.unload();
			if (myBuild != null)
			{
				File.WriteAllText(buildFile, myBuild);
				File.SetLastWriteTimeUtc(buildFile, myBuildTime);
			}
			if (Directory.Exists(myFolder))
			{
				Directory.Delete(myFolder, true);
			}
		}
	}
}
