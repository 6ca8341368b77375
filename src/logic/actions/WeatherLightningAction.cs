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
		private ParticlesObject myAutoLightning;

		public override ActionBase createInstance()
		{
			return new WeatherLightningAction();
		}
		
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
		}

		/// <summary>
		/// Reuses one lightning emitter, placing it at a random x in [-6, 6] and tilting it by a
		/// random angle up to 45 degrees either way. An angle of exactly 0 keeps the rotation from
		/// localRotation.
		/// </summary>
		public override void process(FeatureBase feature, D.s entity, b.J complete)
		{
			A.m.ayt.A("lighting", false, 0);
			if (myAutoLightning == null) {
				myAutoLightning = ParticlesEffects.autoLightning(Str.create("partsnow"), Str.create("idle0"));
				LevelObject.getLevelObject().GridgroundLayer.addChild(
					myAutoLightning,
					Vector3.zero,
					false
				);
			}
			myAutoLightning.transform.localRotation = Quaternion.Euler(-90, 0, 0);
			myAutoLightning.transform.localPosition = new Vector3(NIMathUtils.randomNormal(-6, 6), 9, -150);
			float angle = NIMathUtils.randomNormal(-45, 45);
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
		/// Camera flash sequence of two bright pulses that settle back to 0. Nothing in the shown
		/// code calls it.
		/// </summary>
		private void cameraEffect(D.s entity)
		{
			A.R lightnessIncrease1 = createCameraLightnessTween(
				0.25f,
				0.75f,
				-0.25f
			);
			
			A.R lightnessDecrease1 = createCameraLightnessTween(
				0.2f,
				-0.25f,
				0.9f
			);
			
			A.R lightnessIncrease2 = createCameraLightnessTween(
				0.25f,
				0.9f,
				-0.5f
			);
			
			A.R lightnessDecrease2 = createCameraLightnessTween(
				0.2f,
				-0.5f,
				0f
			);
			
			c.c motionTween = new c.c(false);
			motionTween.A(lightnessIncrease1);
			motionTween.A(lightnessDecrease1);
			motionTween.A(lightnessIncrease2);
			motionTween.A(lightnessDecrease2);
			entity.a<e.B>(e.B.dtv).A(Str.create("lightning"), (A.R) motionTween);
			A.S.A((A.R) motionTween);
			if (!A.m.a()) {
				motionTween.A(new A.Q(delegate () {
					e.T cameraCT = A.m.c().GetComponent<e.T>();
					if (cameraCT != null) {
						cameraCT.destroy();
					}
				}));
			}
		}

		/// <summary>
		/// Two full-screen overlays play a flicker lasting about 0.96 s in total, then are
		/// destroyed on completion when A.m.a() is false.
		/// </summary>
		private void pixelEffect(D.s entity)
		{
			MeshAnimator blackscreen = (MeshAnimator) AnimatorRegistry.createFromResource(str_blackPixelPath, false, false, false);
			blackscreen.setSequence(0, SequenceSwitchType.Normal);
			blackscreen.TransformDataComponent.dtp(2560f, 1080f);
			blackscreen.TransformDataComponent.A(12.8f, 5.4f);
			blackscreen.TransformDataComponent.K();
			RendererHolder holderBlackscreen = blackscreen.rendererHolder;
			
			MeshAnimator whitescreen = (MeshAnimator) AnimatorRegistry.createFromResource(str_whitePixelPath, false, false, false);
			whitescreen.setSequence(0, SequenceSwitchType.Normal);
			whitescreen.TransformDataComponent.dtp(2560f, 1080f);
			whitescreen.TransformDataComponent.A(12.8f, 5.4f);
			whitescreen.TransformDataComponent.K();
			RendererHolder holderWhitescreen = whitescreen.rendererHolder;

			holderBlackscreen.setAlpha(1);
			holderBlackscreen.IsBlending = true;
			// SrcColor/SrcAlpha blending makes the black overlay multiply the scene, so it darkens
			// the frame rather than covering it.
			holderBlackscreen.SrcMode = UnityEngine.Rendering.BlendMode.SrcColor;
			holderBlackscreen.DstMode = UnityEngine.Rendering.BlendMode.SrcAlpha;
			holderBlackscreen.updateShader();

			holderWhitescreen.setAlpha(0);
			holderWhitescreen.IsBlending = true;
			holderWhitescreen.updateShader();

			A.R whitescreenIncrease1 = createLightnessTween(
				0.25f,
				0.25f,
				0,
				holderWhitescreen
			);

			A.R blackscreenIncrease1 = createLightnessTween(
				0.0625f,
				1,
				0.8f,
				holderBlackscreen
			);

			A.R blackscreenDecrease1 = createLightnessTween(
				0.04347826f,
				0.8f,
				1,
				holderBlackscreen
			);

			A.R whitescreenDecrease1 = createLightnessTween(
				0.15652174f,
				0,
				0.3f,
				holderWhitescreen
			);

			A.R whitescreenDecrease2 = createLightnessTween(
				0.08928572f,
				0.3f,
				0,
				holderWhitescreen
			);

			A.R blackscreenIncrease2 = createLightnessTween(
				0.16071428f,
				1,
				0.6f,
				holderBlackscreen
			);
			
			A.R blackscreenDecrease2 = createLightnessTween(
				0.2f,
				0.6f,
				1,
				holderBlackscreen
			);
			
			c.c motionTween = new c.c(false);

			motionTween.A(whitescreenIncrease1);
			motionTween.A(blackscreenIncrease1);
			motionTween.A(blackscreenDecrease1);
			motionTween.A(whitescreenDecrease1);
			motionTween.A(whitescreenDecrease2);
			motionTween.A(blackscreenIncrease2);
			motionTween.A(blackscreenDecrease2);

			entity.a<e.B>(e.B.dtv).A(Str.create("lightning"), (A.R) motionTween);
			A.S.A((A.R) motionTween);
			if (!A.m.a()) {
				motionTween.A(new A.Q(delegate () {
					blackscreen.destroy();
					whitescreen.destroy();
				}));
			}
		}

		private A.R createCameraLightnessTween(float duration, float startValue, float finishValue) {
			
			return new c.gv(
				duration, startValue, finishValue,
				new A.q(A.t.B),
				new A.p(delegate (object value)
				{
					float paramValue = (float)value;
					e.T cameraCT = A.a.A<e.T>(A.m.c());
					Vector4 currentBCLGB = cameraCT.tu;
					cameraCT.tu = new Vector4(currentBCLGB.x, currentBCLGB.y, paramValue, currentBCLGB.w);
					cameraCT.updateShader();
				}),
				false
			);
		}

		private A.R createLightnessTween(float duration, float startValue, float finishValue, RendererHolder rh) {
			return new c.gv(
				duration, startValue, finishValue,
				new A.q(A.t.B),
				new A.p(delegate (object value)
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
