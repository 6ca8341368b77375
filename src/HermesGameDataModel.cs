/*
 * Builds the game's data model: after the base load it registers progress counters in
 * ProjectContext.globalData and ProjectContext.gameData, then reads the index at
 * Config/olympicDescriptors and loads each descriptor file it lists. For each "roles" entry in
 * those files, applyShopItemData edits the raw JSON with the ShopManager entry for that building
 * and its level, and only then is the entry unserialized into a GameObjectDescriptor and
 * registered. Prices, work times and unlock conditions from the shop therefore end up in the
 * descriptors without being written in their files. The small get* helpers find features inside a
 * role's JSON, and the other helpers build condition objects to append there.
 */
namespace hermes {
	using System.Collections.Generic;
	using ni.utils.str;
	using ni.serialization;
	using ni.game.logic;
	using ni.core;

	public class HermesGameDataModel : DataModel {
		override public void loadFromFiles() {
			base.loadFromFiles();

			// Some progress variables go to ProjectContext.globalData and others to ProjectContext.gameData; each starts at 0 with
			// an empty second argument.
			ProjectContext.globalData.addVariableInt(SystemStrings.str_lastLevelNum, Str.Empty, 0);
			ProjectContext.gameData.addVariableInt(SystemStrings.str_lastLevelStars, Str.Empty, 0);
			ProjectContext.gameData.addVariableInt(SystemStrings.str_lastLevelTime, Str.Empty, 0);
			ProjectContext.gameData.addVariableInt(SystemStrings.str_lastLevelBestTime, Str.Empty, 0);
			ProjectContext.globalData.addVariableInt(SystemStrings.str_gameplayModeIndex, Str.Empty, 0);
			ProjectContext.globalData.addVariableInt(SystemStrings.str_extraModeFlag, Str.Empty, 0);
			ProjectContext.gameData.addVariableInt(HermesStrings.str_lastShopPoints, Str.Empty, 0);

			// A null serializer means the index was not loaded, and then no role is loaded at all.
			JsonSerializer o_SerializerOlympDescripts = JsonSerializer.createFromTextFile(str_pathToOlympicDescriptors, false);
			if(o_SerializerOlympDescripts != null) {
				JsonSerializer.Array o_SerializerOlympDescriptsArr = o_SerializerOlympDescripts.getArray("gameObjectsDescriptors");
				if(o_SerializerOlympDescriptsArr != null) {
					for(int ii = 0; ii < o_SerializerOlympDescriptsArr.size(); ++ii) {
						JsonSerializer o_OlympDescript = o_SerializerOlympDescriptsArr.getItem(ii);
						// An entry with no "file" key yields "", which loadOlympicDescriptor
						// ignores.
						loadOlympicDescriptor(o_OlympDescript.getString("file", ""));
					}
				}
			}
		}

		void loadOlympicDescriptor(string file) {
			if(string.IsNullOrEmpty(file)) {
				return;
			}
			// The file is read from descriptorsPath plus the name, while the map below records
			// descriptorsFullPath plus the same name.
			JsonSerializer o_Serializer = JsonSerializer.createFromTextFile(Str.create(descriptorsPath + file));
			JsonSerializer.Array o_ArrayRoles = o_Serializer.getArray("roles");
			if(o_ArrayRoles != null) {
				for(int ii = 0; ii < o_ArrayRoles.size(); ++ii) {
					JsonSerializer o_Child = o_ArrayRoles.getItem(ii);
					// The JSON must be patched before unSerialize runs, because the descriptor is
					// built from the values present at that moment.
					applyShopItemData(o_Child);
					GameObjectDescriptor o_GameObjectDescriptor = new GameObjectDescriptor();
					o_GameObjectDescriptor.unSerialize(o_Child);
					ProjectContext.descriptorManager.registerDescriptor(o_GameObjectDescriptor);
					myGameObjectDescriptorFileMap.put(o_GameObjectDescriptor, descriptorsFullPath + file);
				}
			}
		}

		void applyShopItemData(JsonSerializer child) {
			// The key is the building name, an underscore, and the level plus one: name
			// "questbuilding3" with sequence equal to SystemStrings.str_work1 gives level 1 and
			// key "questbuilding3_2".
			int i_BuildingLevel = getBuildingLevel(child.getStr("sequence"));
			Str o_BuildPlaceName = child.getStr("name");
			// Build-place roles all share one name, so their real building name is taken from
			// "objName".
			if(o_BuildPlaceName == HermesStrings.str_buildplace) {
				o_BuildPlaceName = child.getStr("objName");
			}
			Str o_ShopItemKey = Str.create(o_BuildPlaceName.String + '_' + (i_BuildingLevel + 1).ToString());
			if(!ConfigurationContext.isSpecialEdition() && mySEOlympBuildingNames.Contains(o_BuildPlaceName)) {
				// For the listed special-edition names outside the ConfigurationContext.isSpecialEdition() case, the last four
				// characters are dropped and the descriptor's "nextLevelValue" is appended, so
				// "questbuilding3_0_se" with nextLevelValue 1 becomes "questbuilding3_1".
				o_ShopItemKey = Str.create(o_BuildPlaceName.String.Remove(o_BuildPlaceName.String.Length - 4) + child.getInt("nextLevelValue", 0).ToString());
			}
			// With no shop item for the key, the role is registered exactly as its file defines
			// it.
			ShopItem shopItem = ShopManager.getShopItem(o_ShopItemKey);
			if(shopItem != null) {
				JsonSerializer o_ActorWorkFeature = getActorWorkFeature(child);
				if(o_ActorWorkFeature != null) {
					// Cost is written as "faithingods=" plus the price, and workTime is the shop
					// time times 1000, so myTime 30 becomes 30000.
					o_ActorWorkFeature.add("cost", "faithingods=" + shopItem.myCost.ToString());
					o_ActorWorkFeature.add("workTime", shopItem.myTime * 1000);
				}
				// The same profile condition is added to the featuresMenu feature and the
				// descriptionUpdate feature, each of which must already hold a "conditions" array.
				if(!Str.isNullOrEmpty(shopItem.myConditions)) {
					JsonSerializer o_FeaturesMenuFeature = getFeaturesMenuFeature(child);
					if(o_FeaturesMenuFeature != null) {
						o_FeaturesMenuFeature.getArray("conditions").addItem(getCheckProfileCondition(shopItem.myConditions));
					}
					JsonSerializer o_DescriptionUpdateFeature = getDescriptionUpdateFeature(child);
					if(o_DescriptionUpdateFeature != null) {
						o_DescriptionUpdateFeature.getArray("conditions").addItem(getCheckProfileCondition(shopItem.myConditions));
					}
				}
				// This test uses the built key, not the raw name, so only those exact building
				// levels are limited to extra mode.
				if(myCEExclusiveOlympBuildingNames.Contains(o_ShopItemKey)) {
					JsonSerializer o_FeaturesMenuFeature = getFeaturesMenuFeature(child);
					if(o_FeaturesMenuFeature != null) {
						JsonSerializer.Array o_ConditionsArray =  o_FeaturesMenuFeature.getArray("conditions");
						o_FeaturesMenuFeature.add("onlyInExtraMode", true);
						o_ConditionsArray.addItem(getExtraModeAvailableCondition());
					}
				}
			}
		}

		/// <summary>
		/// Splits conditionStr on '=': "a=b" gives variable "a" and value "b", so at least one '='
		/// is needed, and any text after a second '=' is dropped. The callers here never pass
		/// isRevert, so it stays false.
		/// </summary>
		JsonSerializer getCheckProfileCondition(Str conditionStr, bool isRevert = false) {
			JsonSerializer serializer = new JsonSerializer();
			serializer.add("type", "checkProfile");
			serializer.add("gameModePrefix", true);
			Str[] oarr_variableValue = conditionStr.split('=');
			serializer.add("variable", oarr_variableValue[0]);
			serializer.add("value", oarr_variableValue[1]);
			serializer.add("revert", isRevert);
			return serializer;
		}

		JsonSerializer getExtraModeAvailableCondition() {
			JsonSerializer serializer = new JsonSerializer();
			serializer.add("type", SystemStrings.str_extraModeAvailable);
			return serializer;
		}

		/// <summary>
		/// Returns the first entry in "features" whose name equals str_descriptionUpdate, or null
		/// if there is none or the array is missing.
		/// </summary>
		JsonSerializer getDescriptionUpdateFeature(JsonSerializer child) {
			JsonSerializer.Array o_FeaturesArray = child.getArray("features");
			if(o_FeaturesArray != null) {
				for(int ii = 0; ii < o_FeaturesArray.size(); ++ii) {
					JsonSerializer o_Child = o_FeaturesArray.getItem(ii);
					if(o_Child.getStr("name") == str_descriptionUpdate) {
						return o_Child;
					}
				}
			}
			return null;
		}

		JsonSerializer getFeaturesMenuFeature(JsonSerializer child) {
			JsonSerializer.Array o_FeaturesArray = child.getArray("features");
			if(o_FeaturesArray != null) {
				for(int ii = 0; ii < o_FeaturesArray.size(); ++ii) {
					JsonSerializer o_Child = o_FeaturesArray.getItem(ii);
					if(o_Child.getStr("name") == SystemStrings.str_featuresMenu) {
						return o_Child;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Searches the "featuresInMenu" array inside the featuresMenu feature and returns the
		/// first actorWork entry, or null.
		/// </summary>
		JsonSerializer getActorWorkFeature(JsonSerializer child) {
			JsonSerializer o_FeaturesMenuFeature = getFeaturesMenuFeature(child);
			if(o_FeaturesMenuFeature != null) {
				JsonSerializer.Array o_FeaturesInMenu = o_FeaturesMenuFeature.getArray("featuresInMenu");
				for(int ii = 0; ii < o_FeaturesInMenu.size(); ++ii) {
					JsonSerializer o_Child = o_FeaturesInMenu.getItem(ii);
					if(o_Child.getStr("name") == SystemStrings.str_actorWork) {
						return o_Child;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Maps the four work sequences to levels 0 through 3, and any other value gives 4.
		/// </summary>
		int getBuildingLevel(Str sequence) {
			if(sequence == SystemStrings.str_work0) {
				return 0;
			}
			if(sequence == SystemStrings.str_work1) {
				return 1;
			}
			if(sequence == SystemStrings.str_work2) {
				return 2;
			}
			if(sequence == SystemStrings.str_work3) {
				return 3;
			}
			return 4;
		}

		static readonly Str str_pathToOlympicDescriptors = Str.create("Config/olympicDescriptors");
		public static List<Str> mySEOlympBuildingNames = new List<Str>() { Str.create("questbuilding3_0_se"), Str.create("questbuilding3_1_se"), Str.create("questbuilding3_2_se"),
			Str.create("questbuilding4_0_se"), Str.create("questbuilding4_1_se"), Str.create("questbuilding4_2_se"), Str.create("questbuilding5_0_se") };
		/// <summary>
		/// Full shop keys, name and level, to be compared with the built key.
		/// </summary>
		public static List<Str> myCEExclusiveOlympBuildingNames = new List<Str>() { Str.create("questbuilding3_4"), Str.create("questbuilding4_4"), Str.create("questbuilding5_2") };

		public static readonly Str str_descriptionUpdate = Str.create("descriptionUpdate");
	} // class HermesGameDataModel
} // namespace hermes
