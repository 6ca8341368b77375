/*
 * Plays a lightning strike: a sound, a particle lightning object at a random position and tilt,
 * and a flash from two full-screen overlays. The particle object is created once per action
 * instance and reused on later calls, being only repositioned and replayed. The overlay alpha
 * changes come from short tweens built by createLightnessTween and played in order by a tween
 * sequence. cameraEffect uses a similar helper to animate the main camera's colour-adjustment
 * filter.
 */
using ni.animation;
using ni.animation.mesh;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace hermes.logic.actions
{
	public class WeatherLightningAction : ActionBase
	{
		public static readonly Str str_blackPixelPath = Str.create("sysblackpixel");
		public static readonly Str str_whitePixelPath = Str.create("syswhitepixel");
		/// <summary>
		/// Created on the first process call and kept for the lifetime of this action instance.
		/// </summary>
		private ParticlesObject myAutoLightning;

		public override ActionBase createInstance()
		{
			return new WeatherLightningAction();
		}
		
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
		}

		public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
		{
			ProjectContext.soundPlayer.playSound("lighting", false, 0);
			// Created lazily and attached to the level's grid-ground layer only once.
			if (myAutoLightning == null) {
				myAutoLightning = ParticlesEffects.autoLightning(Str.create("partsnow"), Str.create("idle0"));
				LevelObject.getLevelObject().GridgroundLayer.addChild(
					myAutoLightning,
					Vector3.zero,
					false
				);
			}
			myAutoLightning.transform.localRotation = Quaternion.Euler(-90, 0, 0);
			// x comes from NIMathUtils.randomNormal with arguments -6 and 6; y is fixed at 9 and z
			// at -150.
			myAutoLightning.transform.localPosition = new Vector3(NIMathUtils.randomNormal(-6, 6), 9, -150);
			float angle = NIMathUtils.randomNormal(-45, 45);
			// Negative and positive tilts get mirrored Euler angles; for exactly 0 neither branch
			// runs, and the rotation set just above is kept.
			if (angle < 0) {
				myAutoLightning.transform.eulerAngles = new Vector3(-90 + angle, 90, 90);
			} else if ((angle > 0)) {
				myAutoLightning.transform.eulerAngles = new Vector3(-90 - angle, 270, 270);
			}
			myAutoLightning.play();
			pixelEffect(entity);
			complete();
		}

		/// <summary>
		/// Builds four camera lightness steps that raise and lower the third colour-adjustment
		/// component, and removes the camera filter once they finish unless a load window is
		/// showing.
		/// </summary>
		private void cameraEffect(Entity entity)
		{
			ni.tween.Tween lightnessIncrease1 = createCameraLightnessTween(
				0.25f,
				0.75f,
				-0.25f
			);
			
			ni.tween.Tween lightnessDecrease1 = createCameraLightnessTween(
				0.2f,
				-0.25f,
				0.9f
			);
			
			ni.tween.Tween lightnessIncrease2 = createCameraLightnessTween(
				0.25f,
				0.9f,
				-0.5f
			);
			
			ni.tween.Tween lightnessDecrease2 = createCameraLightnessTween(
				0.2f,
				-0.5f,
				0f
			);
			
			ni.tween.TweenSequence motionTween = new ni.tween.TweenSequence(false);
			motionTween.addTween(lightnessIncrease1);
			motionTween.addTween(lightnessDecrease1);
			motionTween.addTween(lightnessIncrease2);
			motionTween.addTween(lightnessDecrease2);
			entity.getComponent<TweenComponent>(TweenComponent.ID).addTween(Str.create("lightning"), motionTween);
			ni.tween.TweenManager.addTween(motionTween);
			if (!ProjectContext.isLoadWindow()) {
				motionTween.setTweenFinishedHandler(new TweenFinishedHandler(delegate () {
					CameraFilter cameraCT = ProjectContext.getMainCamera().GetComponent<CameraFilter>();
					if (cameraCT != null) {
						cameraCT.destroy();
					}
				}));
			}
		}

		/// <summary>
		/// Two full-screen overlays play a flicker lasting about 0.96 s in total, then are
		/// destroyed on completion when ProjectContext.isLoadWindow() is false.
		/// </summary>
		private void pixelEffect(Entity entity)
		{
			MeshAnimator blackscreen = (MeshAnimator) AnimatorRegistry.createFromResource(str_blackPixelPath, false, false, false);
			blackscreen.setSequence(0, SequenceSwitchType.Normal);
			// Both overlays are scaled and placed identically, so they cover the same area.
			blackscreen.TransformDataComponent.setScale(2560f, 1080f);
			blackscreen.TransformDataComponent.setPosition(12.8f, 5.4f);
			blackscreen.TransformDataComponent.applyTransform();
			RendererHolder holderBlackscreen = blackscreen.rendererHolder;
			
			MeshAnimator whitescreen = (MeshAnimator) AnimatorRegistry.createFromResource(str_whitePixelPath, false, false, false);
			whitescreen.setSequence(0, SequenceSwitchType.Normal);
			whitescreen.TransformDataComponent.setScale(2560f, 1080f);
			whitescreen.TransformDataComponent.setPosition(12.8f, 5.4f);
			whitescreen.TransformDataComponent.applyTransform();
			RendererHolder holderWhitescreen = whitescreen.rendererHolder;

			holderBlackscreen.setAlpha(1);
			holderBlackscreen.IsBlending = true;
			// With these blend factors the output is source colour × source colour plus
			// destination × source alpha. The scene behind is therefore scaled by this overlay's
			// alpha, e.g. by 0.8 at alpha 0.8, with the overlay's squared colour added on top.
			holderBlackscreen.SrcMode = UnityEngine.Rendering.BlendMode.SrcColor;
			holderBlackscreen.DstMode = UnityEngine.Rendering.BlendMode.SrcAlpha;
			holderBlackscreen.updateShader();

			// The white overlay starts invisible and only appears during the flashes.
			holderWhitescreen.setAlpha(0);
			holderWhitescreen.IsBlending = true;
			holderWhitescreen.updateShader();

			ni.tween.Tween whitescreenIncrease1 = createLightnessTween(
				0.25f,
				0.25f,
				0,
				holderWhitescreen
			);

			ni.tween.Tween blackscreenIncrease1 = createLightnessTween(
				0.0625f,
				1,
				0.8f,
				holderBlackscreen
			);

			ni.tween.Tween blackscreenDecrease1 = createLightnessTween(
				0.04347826f,
				0.8f,
				1,
				holderBlackscreen
			);

			ni.tween.Tween whitescreenDecrease1 = createLightnessTween(
				0.15652174f,
				0,
				0.3f,
				holderWhitescreen
			);

			ni.tween.Tween whitescreenDecrease2 = createLightnessTween(
				0.08928572f,
				0.3f,
				0,
				holderWhitescreen
			);

			ni.tween.Tween blackscreenIncrease2 = createLightnessTween(
				0.16071428f,
				1,
				0.6f,
				holderBlackscreen
			);
			
			ni.tween.Tween blackscreenDecrease2 = createLightnessTween(
				0.2f,
				0.6f,
				1,
				holderBlackscreen
			);
			
			// Order of the steps: white fades from 0.25 to 0, black dips from 1 to 0.8 and back,
			// white rises to 0.3 and falls to 0, and black dips to 0.6 and back.
			ni.tween.TweenSequence motionTween = new ni.tween.TweenSequence(false);

			motionTween.addTween(whitescreenIncrease1);
			motionTween.addTween(blackscreenIncrease1);
			motionTween.addTween(blackscreenDecrease1);
			motionTween.addTween(whitescreenDecrease1);
			motionTween.addTween(whitescreenDecrease2);
			motionTween.addTween(blackscreenIncrease2);
			motionTween.addTween(blackscreenDecrease2);

			entity.getComponent<TweenComponent>(TweenComponent.ID).addTween(Str.create("lightning"), motionTween);
			ni.tween.TweenManager.addTween(motionTween);
			if (!ProjectContext.isLoadWindow()) {
				motionTween.setTweenFinishedHandler(new TweenFinishedHandler(delegate () {
					blackscreen.destroy();
					whitescreen.destroy();
				}));
			}
		}

		/// <summary>
		/// Each setter call fetches or adds the CameraFilter on the main camera and replaces only
		/// the z component of its colour adjustment, leaving x, y and w unchanged.
		/// </summary>
		private ni.tween.Tween createCameraLightnessTween(float duration, float startValue, float finishValue) {
			
			return new Vector1Tween(
				duration, startValue, finishValue,
				new EasingFunction(Easing.quadInOut),
				new ValueSetter(delegate (object value)
				{
					float paramValue = (float)value;
					CameraFilter cameraCT = ComponentUtils.getOrAddComponent<CameraFilter>(ProjectContext.getMainCamera());
					Vector4 currentBCLGB = cameraCT.colorAdjustment;
					cameraCT.colorAdjustment = new Vector4(currentBCLGB.x, currentBCLGB.y, paramValue, currentBCLGB.w);
					cameraCT.updateShader();
				}),
				false
			);
		}

		/// <summary>
		/// The setter writes each eased value as the renderer holder's alpha and refreshes its
		/// shader on every step.
		/// </summary>
		private ni.tween.Tween createLightnessTween(float duration, float startValue, float finishValue, RendererHolder rh) {
			return new Vector1Tween(
				duration, startValue, finishValue,
				new EasingFunction(Easing.quadInOut),
				new ValueSetter(delegate (object value)
				{
					float paramValue = (float) value;
					rh.setAlpha(paramValue);
					rh.updateShader();
				}),
				false
			);
		}
	}
}
