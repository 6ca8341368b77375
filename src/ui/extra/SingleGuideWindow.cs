using ni.game.logic;
using ni.ui;

namespace hermes.ui.extra
{
	// The guide page of the level being played; its layout's back button closes it.
	public class SingleGuideWindow : UIWindowBase
	{
		protected override void onCreated()
		{
			base.onCreated();
			TextObjectTMP guideText = getChildByName<TextObjectTMP>("GuideText");
			LevelObject level = LevelObject.getLevelObject();
			if (level != null)
			{
				guideText.setText("%guide_level_" + level.getLevelNum() + "%");
			}
		}
	}
}
