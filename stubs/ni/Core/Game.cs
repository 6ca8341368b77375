// Stand-in for the framework: the data model, level progress, achievements, the shop and gameplay coefficients.
using System.IO;
using System.Linq;

namespace ni.game.logic
{
	// Loads the shop and the descriptors (Config/descriptors).
	public class DataModel
	{
		public string descriptorsPath = "Config/Descriptors/";
		public string descriptorsFullPath => ResourcePaths.root + descriptorsPath;
		public readonly HashMap<GameObjectDescriptor, string> myGameObjectDescriptorFileMap = new HashMap<GameObjectDescriptor, string>();

		public virtual void loadFromFiles()
		{
			ShopManager.load();
			foreach (var entry in JsonSerializer.createFromTextFile(Str.create("Config/descriptors")).getList("gameObjectsDescriptors", f => f))
			{
				string file = entry.getString("file");
				foreach (var role in JsonSerializer.createFromTextFile(Str.create(descriptorsPath + file)).getList("roles", r => r))
				{
					var d = new GameObjectDescriptor();
					d.unSerialize(role);
					ProjectContext.descriptorManager.registerDescriptor(d);
					myGameObjectDescriptorFileMap.put(d, descriptorsFullPath + file);
				}
			}
		}
	}

	// Level progress per gameplay mode: a level with stars is passed; levels are Data/Levels/level1..N.
	public static class LogicHelper
	{
		static UserProfileManager profile => ProjectContext.userProfileManager;

		public static int getLevelsCount()
		{
			int n = 0;
			while (File.Exists(ResourcePaths.getResourcePath("Data/Levels/level" + (n + 1))))
			{
				n++;
			}
			return n;
		}

		public static int getLevelsCountForChoseLevelWindow() => getLevelsCount();
		public static bool isLevelPassed(int level) => profile.getInt(PrefixData.getCurrent() + "_STARS_LEVEL_" + level) > 0;
		public static int getPassedLevelsCount() => Enumerable.Range(1, getLevelsCount()).Count(isLevelPassed);

		public static int getFirstNotPassedLevel()
		{
			int n = 1;
			while (isLevelPassed(n))
			{
				n++;
			}
			return n;
		}

		public static int getLevelToPlay() => Math.Max(1, Math.Min(getFirstNotPassedLevel(), getLevelsCount()));
		public static bool isExtraMode() => ProjectContext.globalData.getVariableValueAsInt(SystemStrings.str_extraModeFlag) != 0;
		public static void setExtraMode(bool isExtra) => ProjectContext.globalData.setVariableValue(SystemStrings.str_extraModeFlag, isExtra ? 1 : 0);
		// Extra mode opens when every level of the mode is passed, or in a collector's build.
		public static bool isExtraModeAvailable() => ConfigurationContext.isCollectorsBuild() || getFirstNotPassedLevel() > Math.Max(1, getLevelsCount());
		public static void setTutorialsPermissions() => ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, true);
		public static Str getIcon2Name(Str resource) => Str.create(resource + "Icon");

		public static void writeLevelInfoToProfile(string mode, int level, int seconds)
		{
			string best = mode + "_BEST_TIME_LEVEL_" + level;
			if (!profile.isContain(best) || seconds < profile.getInt(best))
			{
				profile.setInt(best, seconds);
			}
			profile.setBool(mode + (isExtraMode() ? "_WAS_LAST_PLAYED_EXTRA_LEVEL_COMPLETED" : "_WAS_LAST_PLAYED_LEVEL_COMPLETED"), true);
			ProjectContext.globalData.setVariableValue(SystemStrings.str_lastLevelNum, level);
			ProjectContext.gameData.setVariableValue(SystemStrings.str_lastLevelBestTime, profile.getInt(best));
		}
	}

	// A shop deal "<building>_<level>" from Config/shop: cost in faith, work time in seconds, profile condition, modifiers.
	public class ShopItem
	{
		public Str myName, myConditions;
		public int myCost;
		public float myTime;
		public List<JsonSerializer> myModifiers;

		// Applies the deal's multipliers and records it for the current mode, so that they apply again after a restart.
		public void applyModifiers()
		{
			multiplyCoefficients();
			var profile = ProjectContext.userProfileManager;
			string key = PrefixData.getCurrent() + "_APPLIED_DEALS";
			profile.setString(key, profile.getString(key, "") + myName + ",");
		}

		internal void multiplyCoefficients()
		{
			foreach (var m in myModifiers)
			{
				GameplayCoefficientsManager.multiply(m.getString("kind"), m.getStr("role"), m.getFloat("value", 1));
			}
		}
	}

	public static class ShopManager
	{
		static readonly Dictionary<Str, ShopItem> myItems = new Dictionary<Str, ShopItem>();

		public static void load()
		{
			myItems.Clear();
			foreach (var j in JsonSerializer.createFromTextFile(Str.create("Config/shop")).getList("items", i => i))
			{
				var item = new ShopItem { myName = j.getStr("name"), myCost = j.getInt("cost"), myTime = j.getFloat("time"), myConditions = j.getStr("conditions"), myModifiers = j.getList("modifiers", m => m) };
				myItems[item.myName] = item;
			}
		}

		public static ShopItem getShopItem(Str name) => name != null && myItems.TryGetValue(name, out var i) ? i : null;
	}

	// Multipliers by kind (speed, workTime, cost, productionTime) and role; 1 when none applies.
	public static class GameplayCoefficientsManager
	{
		static readonly Dictionary<string, float> myValues = new Dictionary<string, float>();
		static float get(string kind, Str role) => myValues.TryGetValue(kind + ":" + role, out var v) ? v : 1;
		public static void multiply(string kind, Str role, float factor) => myValues[kind + ":" + role] = get(kind, role) * factor;
		public static float getCharacterSpeedCoefficient(Str role) => get("speed", role);
		public static float getCharacterWorkTimeCoefficient(Str role) => get("workTime", role);
		public static float getCostCoefficient(Str role) => get("cost", role);
		public static float getProductionTimeCoefficient(Str role) => get("productionTime", role);

		// Applies again the deals recorded for the current mode.
		public static void reload()
		{
			myValues.Clear();
			foreach (string name in ProjectContext.userProfileManager.getString(PrefixData.getCurrent() + "_APPLIED_DEALS", "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				ShopManager.getShopItem(Str.create(name)).multiplyCoefficients();
			}
		}
	}
}
namespace ni.game.achievements
{
	public class Achieve
	{
		public int id;
		public string name, description;
		public Str icon;
		public bool completed;
		public string getNameKey() => name;
		public string getDescriptionKey() => description;
		public Str getIcon() => icon;
		public bool getCompleted() => completed;
	}

	// Achievements from Config/<name> ("achieves": name, description, icon); ids are their positions; completion is kept per player.
	public class AchieveManager
	{
		static readonly List<Achieve> myAchieves = new List<Achieve>();
		static readonly Queue<Achieve> myShowQueue = new Queue<Achieve>();

		public void readCursorTextures(string path) { }

		public static void loadConfig(string name)
		{
			myAchieves.Clear();
			foreach (var j in JsonSerializer.createFromTextFile(Str.create("Config/" + name)).getList("achieves", a => a))
			{
				myAchieves.Add(new Achieve { id = myAchieves.Count, name = j.getString("name"), description = j.getString("description"), icon = j.getStr("icon") });
			}
		}

		public static void reset(string name)
		{
			myShowQueue.Clear();
			foreach (var a in myAchieves)
			{
				a.completed = ProjectContext.userProfileManager.getBool("ACHIEVE_" + a.id);
			}
		}

		// A newly completed achievement is saved and queued for the found window.
		public static void setAchieveCompleted(int id, bool completed)
		{
			var a = getAchieve(id);
			if (a != null && a.completed != completed)
			{
				a.completed = completed;
				ProjectContext.userProfileManager.setBool("ACHIEVE_" + id, completed);
				if (completed)
				{
					myShowQueue.Enqueue(a);
					ProjectContext.eventHandler.fireEvent(new ActionEvent("showAchieveWindow"));
				}
			}
		}

		public static Achieve getAchieve(long id) => id >= 0 && id < myAchieves.Count ? myAchieves[(int)id] : null;
		public static int getAchievesCount() => myAchieves.Count;
		public static int getCompletedAchievesCount() => myAchieves.Count(a => a.completed);
		public static bool isShowQueueEmpty() => myShowQueue.Count == 0;
		public static Achieve getAchieveToShow() => myShowQueue.Dequeue();
		public static void stopListen() { }
	}
}
