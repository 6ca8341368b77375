/*
 * Info popup with a fixed message-bar background and an InfoTooltipLabel title. The background is
 * set before base initialization, and setTexts only replaces the title text.
 */
using ni.utils.str;
using ni.game.based;
using ni.ui;

namespace hermes.ui
{
    public class BonusButtonInfoPopup : InfoPopupBase
	{
        private Str myBackTexture = Str.create("Textures/ui/level/messagebarbg2");

		protected override void createControls()
		{
			base.createControls();
			myTitleHolder.Text.setFontStyle(str_TitleTextStyle);
		}
		
		public override void initialize(int showTimeout, int hideTimeout, float showTweenDuration)
		{
			initBackInfo(myBackTexture);

			base.initialize(showTimeout, hideTimeout, showTweenDuration);
		}
		
		public void setTexts(string text)
		{
			myTitleHolder.Text.setText(text);
		}

        private static readonly Str str_TitleTextStyle = Str.create("InfoTooltipLabel");
	}
}
