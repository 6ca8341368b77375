/*
 * setTime seeds the count and redraws at once. Each update then subtracts Time.deltaTime while
 * time is left and the game is not paused, clamping at zero so the text settles at 0:00.
 */
using ni.game.based;
using ni.ui;
using ni.utils;
using ni.utils.str;
using UnityEngine;

namespace hermes.ui
{
	// One booster row: its icon and the seconds left, counted down on gameplay time.
	public class BoosterProgressComponent : UIWindowBase
	{
		MeshAnimatorObject myIcon;
		TextObjectTMP myTimeText;
		float myTimeLeft;

		protected override void onCreated()
		{
			base.onCreated();
			myIcon = getChildByName<MeshAnimatorObject>("Icon");
			myTimeText = getChildByName<TextObjectTMP>("TimeText");
		}

		public void setIcon(Str iconName)
		{
			myIcon.setMesh(iconName);
		}

		public void setTime(int seconds)
		{
			myTimeLeft = seconds;
			updateTimeText();
		}

		protected override void onUpdateEvent()
		{
			base.onUpdateEvent();
			if (myTimeLeft > 0 && !GeneralUtils.isGamePaused())
			{
				myTimeLeft = Mathf.Max(0, myTimeLeft - Time.deltaTime);
				updateTimeText();
			}
		}

		void updateTimeText()
		{
			// Rounding up keeps a partial second visible: 61.2 gives 62, shown as 1:02.
			int seconds = Mathf.CeilToInt(myTimeLeft);
			myTimeText.setTextAsIs(string.Format("{0}:{1:00}", seconds / 60, seconds % 60));
		}
	}
}
