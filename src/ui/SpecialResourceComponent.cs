using ni.game.based;
using ni.game.logic;
using ni.ui;
using ni.utils;
using ni.utils.str;

namespace hermes.ui
{
	// One special resource row: its icon (hoverable and clickable when asked) and amount.
	public class SpecialResourceComponent : UIWindowBase
	{
		NIButtonMesh myIcon;
		TextObjectTMP myValueText;
		Str myVarName;

		protected override void onCreated()
		{
			base.onCreated();
			myIcon = getChildByName<NIButtonMesh>("Icon");
			myValueText = getChildByName<TextObjectTMP>("ValueText");
			myIcon.addListener(delegate(NIButtonBaseMesh btn)
			{
				ProjectContext.eventHandler.fireEvent(new SpecialResourceIconClickEvent(myIcon, myVarName));
			});
		}

		public void setIcon(Str iconName, bool isHoverable)
		{
			myIcon.setMesh(iconName);
			myIcon.setEnabled(isHoverable);
		}

		public void setVarName(Str varName)
		{
			myVarName = varName;
		}

		public void setValue(int value)
		{
			myValueText.setTextAsIs(StringUtils.formatInt(value));
		}
	}
}
