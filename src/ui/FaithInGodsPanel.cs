/*
 * Shows the faith in gods count through a text child found once when the window is created, and
 * sets the panel's position from the camera's top right edge.
 */
using ni.camera;
using ni.game.based;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace hermes.ui
{
	// Faith in gods counter with its icon, placed at the top right of the screen.
	public class FaithInGodsPanel : UIWindowBase
	{
		TextObjectTMP myFaithInGodsCount;

		protected override void onCreated()
		{
			base.onCreated();
			myFaithInGodsCount = getChildByName<TextObjectTMP>("FaithInGodsCount");
		}

		public void setFaithInGodsValue(string value)
		{
			myFaithInGodsCount.setTextAsIs(value);
		}

		public void setPosition()
		{
			// X is 1.3 left of the camera's right edge, Y is half the window's height below its
			// top edge, both truncated to two decimals; z is kept.
			Vector3 pos = new Vector3(
				NIMathUtils.truncate2digits(CameraUtils.getMaxX() - 1.3f),
				NIMathUtils.truncate2digits(CameraUtils.getMaxY() - (getWindowSize().y / 2)),
				transform.localPosition.z);
			transform.localPosition = pos;
			// The same position is also stored through TransformDataComponent, besides the
			// transform.
			TransformDataComponent.setLocalPosition(pos);
		}
	}
}
