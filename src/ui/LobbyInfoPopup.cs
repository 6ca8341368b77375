/*
 * Lobby info popup with its own background, fixed indents and a centred title, fitted to a width
 * of 200. It is laid out unrotated and then tilted 6 degrees, and is placed at a position clamped
 * to the camera bounds using its background size.
 */
using ni.utils.str;
using ni.camera;
using UnityEngine;
using ni.game.based.text;
using ni.game.based;
using ni.ui;

namespace hermes.ui
{	
	public class LobbyInfoPopup : InfoPopupBase
	{
        private Str myBackTexture = Str.create("Textures/ui/lobby/tip3");

		protected override void createControls()
		{
			base.createControls();
			myTitleHolder.Text.setFontStyle(str_TitleTextStyle);
		}
		
		public override void initialize(int showTimeout, int hideTimeout, float showTweenDuration)
		{
			initBackInfo(myBackTexture);
			setHorizontalIndent(0.36f);
			setVerticalIndent(0.4f);

			base.initialize(showTimeout, hideTimeout, showTweenDuration);
		}
		
		public void setTexts(string text)
		{
			myTitleHolder.Text.myFitToWidth = 200;
            myTitleHolder.Text.setText(text);
			myTitleHolder.Text.setAlignment(NITextAlignmentOptions.Center);
			myTitleHolder.applyAlignment();

			// Layout is redone after the text and alignment change, so the background fits the new
			// text.
			layout();			
		}
		
		public override void layout()
		{
			// The size is computed with zero rotation, and the 6 degree tilt around z is applied
			// only afterwards.
			transform.localRotation = Quaternion.Euler(0,0,0);
			base.layout();
			transform.localRotation = Quaternion.Euler(0, 0, 6);
		}

		public override void setPosition(Vector3 position, float minX, float maxX)
		{
			// Clamping uses the background's width and height, so the whole popup stays within the
			// horizontal limits and the camera's vertical range.
			float clampedX = CameraUtils.getClampedX(position.x, myMultilineBack.getWindowWidth(), minX, maxX);
			float clampedY = CameraUtils.getClampedY(position.y, myMultilineBack.getWindowHeight());

			Vector3 newPosition = new Vector3(clampedX, clampedY, position.z);
			transform.position = newPosition;
			// World transform use is switched off and the same clamped values are written into
			// TransformDataComponent, so it matches transform.position.
			TransformDataComponent.useWorldTransform = false;
			TransformDataComponent.setPosition(newPosition.x, newPosition.y, newPosition.z);
		}

        private static readonly Str str_TitleTextStyle = Str.create("BrushtypeSemiboldNormalDarkRed32");
    }
}
