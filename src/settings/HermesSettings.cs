/*
 * Reads Config/HermesSettings once, when the class is first used, and answers every getter by key
 * from that one parsed object. The named getters cover fixed keys, and the getXSourceConstant
 * methods accept any key.
 */
using ni.serialization;
using ni.utils.str;

namespace hermes.settings
{
	// Game settings and source constants, read once from Config/HermesSettings.json.
	public static class HermesSettings
	{
		/// <summary>
		/// The static initializer reads this field on first use of the class. If that read throws,
		/// this call and every later getter call fail with TypeInitializationException. The class
		/// never rereads the file, so later edits to it are not seen.
		/// </summary>
		static readonly JsonSerializer settings = JsonSerializer.createFromTextFile(Str.create("Config/HermesSettings"));

		public static int getMaxWorkerIconsInCarousel() { return settings.getInt("maxWorkerIconsInCarousel"); }
		public static float getAchieveTooltipYOffset() { return settings.getFloat("achieveTooltipYOffset"); }
		public static bool isCollectorSkin() { return settings.getBool("collectorSkin"); }
		public static float getWorkerSpeed() { return settings.getFloat("workerSpeed"); }
		public static float getZeusSpeed() { return settings.getFloat("zeusSpeed"); }
		public static float getNiobaSpeed() { return settings.getFloat("niobaSpeed"); }
		public static float getMovingCharSpeed() { return settings.getFloat("movingCharSpeed"); }
		public static int getOlympicVillageUnlockLevel() { return settings.getInt("olympicVillageUnlockLevel"); }
		// A source constant the settings do not hold reads as 0, false or empty.
		public static int getIntSourceConstant(string key) { return settings.getInt(key); }
		public static float getFloatSourceConstant(string key) { return settings.getFloat(key); }
		public static bool getBoolSourceConstant(string key) { return settings.getBool(key); }
		public static Str getStrSourceConstant(string key) { return settings.getStr(key); }
	}
}
