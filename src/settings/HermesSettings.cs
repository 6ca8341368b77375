using ni.serialization;
using ni.utils.str;

namespace hermes.settings
{
	// Game settings and source constants, read once from Config/HermesSettings.json.
	public static class HermesSettings
	{
		static JsonSerializer mySettings;

		static JsonSerializer settings
		{
			get
			{
				if (mySettings == null)
				{
					mySettings = JsonSerializer.createFromTextFile(Str.create("Config/HermesSettings"), false) ?? new JsonSerializer();
				}
				return mySettings;
			}
		}

		public static int getMaxWorkerIconsInCarousel() { return settings.getInt("maxWorkerIconsInCarousel", 5); }
		public static float getAchieveTooltipYOffset() { return settings.getFloat("achieveTooltipYOffset", 3f); }
		public static bool isCollectorSkin() { return settings.getBool("collectorSkin", false); }
		public static float getWorkerSpeed() { return settings.getFloat("workerSpeed", 2f); }
		public static float getZeusSpeed() { return settings.getFloat("zeusSpeed", 2f); }
		public static float getNiobaSpeed() { return settings.getFloat("niobaSpeed", 2f); }
		public static float getMovingCharSpeed() { return settings.getFloat("movingCharSpeed", 1.5f); }
		public static int getOlympicVillageUnlockLevel() { return settings.getInt("olympicVillageUnlockLevel", 5); }
		public static int getIntSourceConstant(string key) { return settings.getInt(key, 0); }
		public static float getFloatSourceConstant(string key) { return settings.getFloat(key, 0f); }
		public static bool getBoolSourceConstant(string key) { return settings.getBool(key, false); }
		public static Str getStrSourceConstant(string key) { return settings.getStr(key, Str.Empty); }
	}
}
