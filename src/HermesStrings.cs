/*
 * Holds shared Str constants for this game, each created once with Str.create and exposed as a
 * static readonly field. Game code compares and looks up values through these fields rather than
 * repeating the text. HermesGameDataModel uses two of them: str_buildplace when choosing a role's
 * name and str_lastShopPoints when registering a game-data variable.
 */
namespace hermes {
	using ni.utils.str;

	/// <summary>
	/// Every field is static readonly, so each value is fixed once the class is initialized. In
	/// most fields the name repeats the text it holds, with exceptions such as str_mainbase
	/// ("workerbase") and str_hiddenObjectVar ("hiddenObjectsCount"). Code should use the field
	/// rather than a literal so that both sides always carry the same value.
	/// </summary>
	public static class HermesStrings {
		public static readonly Str str_kera = Str.create("kera");

		/// <summary>
		/// HermesGameDataModel.applyShopItemData compares a role's "name" with this value, and on a
		/// match it uses "objName" for the shop key.
		/// </summary>
		public static readonly Str str_buildplace = Str.create("buildplace");
		public static readonly Str str_faithingods = Str.create("faithingods");
		public static readonly Str str_killPower = Str.create("killPower");
		public static readonly Str str_deltafaithingods = Str.create("deltafaithingods");
		public static readonly Str str_removeBlockersBoosterItem = Str.create("removeBlockersBoosterItem");
		/// <summary>
		/// These two values are paths under Data/Windows, unlike the plain key words around them.
		/// </summary>
		public static readonly Str str_LevelFaithInGodsPanelPath = Str.create("Data/Windows/LevelFaithInGodsPanel");
		public static readonly Str str_KillModePanelPath = Str.create("Data/Windows/KillModePanel");
		public static readonly Str str_herobase = Str.create("herobase");
		public static readonly Str str_newbie = Str.create("newbie");
		public static readonly Str str_expert = Str.create("expert");
		public static readonly Str str_relax = Str.create("relax");
		public static readonly Str str_boosterUpgradeProduction = Str.create("boosterUpgradeProduction");
		/// <summary>
		/// The field name and its value differ, and callers receive "workerbase".
		/// </summary>
		public static readonly Str str_mainbase = Str.create("workerbase");
		public static readonly Str str_item = Str.create("item");
		public static readonly Str str_building = Str.create("building");
		public static readonly Str str_sculpture = Str.create("sculpture");

		/// <summary>
		/// HermesGameDataModel.loadFromFiles registers this name in ProjectContext.gameData as an
		/// int that starts at 0.
		/// </summary>
		public static readonly Str str_lastShopPoints = Str.create("lastShopPoints");

		/// <summary>
		/// The fields from here down to str_soul are plain keys, with no path separators.
		/// </summary>
		public static readonly Str str_gold = Str.create("gold");
		public static readonly Str str_food = Str.create("food");
		public static readonly Str str_weapon = Str.create("weapon");
		public static readonly Str str_wood = Str.create("wood");
		public static readonly Str str_money = Str.create("money");
		public static readonly Str str_bone = Str.create("bone");
		public static readonly Str str_fuel = Str.create("fuel");
		public static readonly Str str_stone = Str.create("stone");
		public static readonly Str str_people = Str.create("people");
		public static readonly Str str_favor = Str.create("favor");
		/// <summary>
		/// This value and str_taskTemplateKey are the only ones wrapped in percent signs. Code that
		/// looks for them in text must include the signs.
		/// </summary>
		public static readonly Str str_secondsKey = Str.create("%seconds%");
		public static readonly Str str_sourcesico4 = Str.create("sourcesico4");
		public static readonly Str str_buildingplace = Str.create("buildingplace");
		public static readonly Str str_arrivedActorsCount = Str.create("arrivedActorsCount");
		public static readonly Str str_achievementslights = Str.create("achievementslights");
		/// <summary>
		/// Each of these production keys is a resource name from the group above with "Production"
		/// appended, such as "bone" and "boneProduction".
		/// </summary>
		public static readonly Str str_boneProduction = Str.create("boneProduction");
		public static readonly Str str_fuelProduction = Str.create("fuelProduction");
		public static readonly Str str_moneyProduction = Str.create("moneyProduction");
		public static readonly Str str_woodProduction = Str.create("woodProduction");
		public static readonly Str str_foodProduction = Str.create("foodProduction");
		public static readonly Str str_gatherItem = Str.create("gatherItem");
		public static readonly Str str_luggage = Str.create("luggage");
		public static readonly Str str_canGoHome = Str.create("canGoHome");
		public static readonly Str str_work8 = Str.create("work8");
		public static readonly Str str_sandwirl = Str.create("sandwirl");
		public static readonly Str str_taskTemplateKey = Str.create("%taskTemplate%");
		/// <summary>
		/// The quest-building keys follow the same name-underscore-number form as the shop keys
		/// that HermesGameDataModel builds. That method builds its keys itself and does not read
		/// these fields.
		/// </summary>
		public static readonly Str str_questbuilding1_1 = Str.create("questbuilding1_1");
		public static readonly Str str_questbuilding1_2 = Str.create("questbuilding1_2");
		public static readonly Str str_questbuilding1_3 = Str.create("questbuilding1_3");
		public static readonly Str str_questbuilding2_1 = Str.create("questbuilding2_1");
		public static readonly Str str_questbuilding2_2 = Str.create("questbuilding2_2");
		public static readonly Str str_questbuilding2_3 = Str.create("questbuilding2_3");
		public static readonly Str str_questbuilding3_1 = Str.create("questbuilding3_1");
		public static readonly Str str_questbuilding3_2 = Str.create("questbuilding3_2");
		public static readonly Str str_questbuilding4_1 = Str.create("questbuilding4_1");
		public static readonly Str str_questbuilding4_2 = Str.create("questbuilding4_2");
		public static readonly Str str_questbuilding5_1 = Str.create("questbuilding5_1");
		/// <summary>
		/// This holds the same text as one entry of
		/// HermesGameDataModel.myCEExclusiveOlympBuildingNames, which builds its own Str rather
		/// than using this field.
		/// </summary>
		public static readonly Str str_questbuilding5_2 = Str.create("questbuilding5_2");
		public static readonly Str str_questbuilding5_3 = Str.create("questbuilding5_3");
		public static readonly Str str_questbuilding6_1 = Str.create("questbuilding6_1");
		public static readonly Str str_questbuilding6_2 = Str.create("questbuilding6_2");
		public static readonly Str str_questbuilding7_1 = Str.create("questbuilding7_1");
		public static readonly Str str_questbuilding7_2 = Str.create("questbuilding7_2");
		public static readonly Str str_questbuilding7_3 = Str.create("questbuilding7_3");
		public static readonly Str str_questbuilding7_4 = Str.create("questbuilding7_4");
		public static readonly Str str_questbuilding8_1 = Str.create("questbuilding8_1");
		/// <summary>
		/// The four altar values each end in "0".
		/// </summary>
		public static readonly Str str_altarzevs0 = Str.create("altarzevs0");
		public static readonly Str str_altardemetra0 = Str.create("altardemetra0");
		public static readonly Str str_altareol0 = Str.create("altareol0");
		public static readonly Str str_altarposeidon0 = Str.create("altarposeidon0");
		public static readonly Str str_goodtemple = Str.create("goodtemple");
		public static readonly Str str_ares = Str.create("ares");
		public static readonly Str str_aresbase1 = Str.create("aresbase1");
		public static readonly Str str_shoolartemida1 = Str.create("shoolartemida1");
		public static readonly Str str_shoolappolo1 = Str.create("shoolappolo1");
		public static readonly Str str_olivegrove1 = Str.create("olivegrove1");
		public static readonly Str str_olivegrove2 = Str.create("olivegrove2");
		public static readonly Str str_particlestar = Str.create("particlestar");
		public static readonly Str str_armageddonfire = Str.create("armageddonfire");
		public static readonly Str str_hailfall = Str.create("hailfall");
		public static readonly Str str_hailfallboom = Str.create("hailfallboom");
		public static readonly Str str_armageddon = Str.create("armageddon");
		public static readonly Str str_armageddonboom = Str.create("armageddonboom");
		public static readonly Str str_armageddonTween = Str.create("armageddonTween");
		public static readonly Str str_thickfog = Str.create("thickfog");
		public static readonly Str str_zeus = Str.create("zeus");
		public static readonly Str str_nioba = Str.create("nioba");
		public static readonly Str str_hermes = Str.create("hermes");

		public static readonly Str str_hiddenObjectVar = Str.create("hiddenObjectsCount");

		/// <summary>
		/// The booster keys are dotted and lower-case, unlike the camel-case
		/// str_removeBlockersBoosterItem and str_boosterUpgradeProduction defined above. The two
		/// styles are separate strings and are never equal to each other.
		/// </summary>
		public static readonly Str str_booster_gather = Str.create("booster.gather");
		public static readonly Str str_booster_remove_blockers = Str.create("booster.remove.blockers");
		public static readonly Str str_booster_upgrade_production = Str.create("booster.upgrade.production");
		public static readonly Str str_booster_runspeed = Str.create("booster.runspeed");
		public static readonly Str str_booster_jobspeed = Str.create("booster.jobspeed");  
		public static readonly Str str_booster_produce = Str.create("booster.produce");
		public static readonly Str str_booster_productionspeed = Str.create("booster.productionspeed");
		public static readonly Str str_booster_worker_runspeed = Str.create("booster.worker.runspeed");
		public static readonly Str str_booster_worker_jobspeed = Str.create("booster.worker.jobspeed");
		public static readonly Str str_booster_worker_add = Str.create("booster.worker.add");

		public static readonly Str str_soul = Str.create("soul");
	} // class HermesStrings
} // namespace hermes
