using ni.game.logic;
using ni.utils.str;

namespace hermes.logic
{
	public static class HermesLogicHelper
	{
		// Stars from the level's times (seconds, best first): one star, plus one for each time not exceeded.
		public static int getLevelStarsAmount(int gameTimeInSeconds, LevelObject levelObject)
		{
			int stars = 1;
			foreach (Str time in levelObject.getStarTimes())
			{
				if (gameTimeInSeconds <= int.Parse(time.String))
				{
					stars++;
				}
			}
			return stars;
		}

		// Faith in gods is kept per gameplay mode in the profile; null means the current mode.
		static string getFaithInGodsKey(string gameplayMode)
		{
			return (gameplayMode ?? ProjectContext.getGameplayMode().String) + "_GLOBAL_FAITH_IN_GODS";
		}

		public static int getFaithInGodsAmount(string gameplayMode = null)
		{
			return ProjectContext.userProfileManager.getInt(getFaithInGodsKey(gameplayMode));
		}

		public static void setFaithInGodsAmount(int amount, string gameplayMode = null)
		{
			ProjectContext.userProfileManager.setInt(getFaithInGodsKey(gameplayMode), amount);
		}
	}
}
