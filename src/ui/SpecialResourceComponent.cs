/*
 * onCreated finds the icon and text and wires the click and hover handlers. setIcon, setVarName
 * and setValue fill the row afterwards. A click fires SpecialResourceIconClickEvent with the icon
 * and the variable name, and the tooltip text is that name wrapped in percent signs.
 */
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
				// myVarName is read when the click happens, so a later setVarName is picked up;
				// before setVarName is called, the event carries null.
				ProjectContext.eventHandler.fireEvent(new SpecialResourceIconClickEvent(myIcon, myVarName));
			});
			// A hoverable icon names its resource in a tooltip.
			InfoTooltip tooltip = null;
			myIcon.addOnHoverEnterDelegate(delegate
			{
				if (myIcon.isEnabled())
				{
					tooltip = createObject<InfoTooltip>();
					tooltip.initialize("%" + myVarName + "%", myIcon);
				}
			});
			myIcon.addOnHoverLeaveDelegate(delegate
			{
				// The null-conditional covers a leave that had no tooltip, as when the icon was
				// disabled on enter.
				tooltip?.destroy();
				tooltip = null;
			});
		}

		public void setIcon(Str iconName, bool isHoverable)
		{
			myIcon.setMesh(iconName);
			myIcon.name = iconName.String;
			// The hover-enter handler checks isEnabled, so this flag decides whether a tooltip
			// appears.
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
