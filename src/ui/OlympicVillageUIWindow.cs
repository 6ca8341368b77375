using ni.game.based;
using ni.ui;
using ni.utils;
using ni.utils.str;

namespace hermes.ui
{
	// Olympic village HUD: faith in gods, the village level (sum of the shop building levels) and the way back to the map.
	public class OlympicVillageUIWindow : UIWindowBase
	{
		TextObjectTMP myFaithInGodsCount;
		TextObjectTMP myVillageLevelCount;
		int myVillageLevel;

		protected override void onCreated()
		{
			base.onCreated();
			myFaithInGodsCount = getChildByName<TextObjectTMP>("FaithInGodsCount");
			myVillageLevelCount = getChildByName<TextObjectTMP>("VillageLevelCount");
		}

		public void initialize()
		{
			myVillageLevel = 0;
			foreach (Str building in HermesBootManager.myShopBuildingNames)
			{
				myVillageLevel += HermesBootManager.getShopBuildingLevel(building);
			}
			updateVillageLevel();
		}

		public void showUI(bool isShow)
		{
			setActive(isShow);
		}

		public void setFaithInGodsValue(int value)
		{
			myFaithInGodsCount.setTextAsIs(StringUtils.formatInt(value));
		}

		public void increaseByOne()
		{
			myVillageLevel++;
			updateVillageLevel();
		}

		void updateVillageLevel()
		{
			myVillageLevelCount.setTextAsIs(StringUtils.formatInt(myVillageLevel));
		}
	}
}
