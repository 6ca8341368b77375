using System;
using UnityEngine;
using ni.animation.mesh;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.utils.str;
using ni.utils.math;
using ni.game.logic.workqueue;
using ni.game.logic;
using ni.utils;
using ni.game.gameresources;

namespace hermes.logic.actions
{
	public class HarvestEffectAction: ActionBase
	{
		private static readonly Str str_motionTween = Str.create("motionTween");
		private static readonly Str str_pulseTween = Str.create("pulseTween");
		private static readonly Str str_scaleTween = Str.create("scaleTween");
		private static readonly Str str_alphaTween = Str.create("alphaTween");

		public override ActionBase createInstance()
		{
			return new HarvestEffectAction();
		}

		/// <summary>
		/// Scales the harvested entity down, pulses it, flies it to the matching interface icon and
		/// fades it out; complete() waits for the fade. If no interface element has that name, it
		/// completes at once.
		/// </summary>
		public override void process (FeatureBase feature, D.s entity, b.J complete)
		{
			base.process(feature, entity, complete);
			Str resName = getResourceName(EntityUtils.getRole(entity));
			BaseObject uiTarget = HermesBootManager.myLevelMainUIWindow.getChildByName<BaseObject>(resName.String);
			if (uiTarget != null) {
				e.a targetTDC = entity.a<e.a>(e.a.dsp);

				A.R prepareTween = A.r.A(
					entity,
					1f,
					0.7f,
					true,
					0.2f
				);
				prepareTween.A(new A.Q(delegate {
					A.R pulseTween = A.r.A(
						targetTDC.d().transform,
						true,
						1, 1.2f, 1
					);
					EntityUtils.addTweenToTweenComponent(entity, str_pulseTween, pulseTween, false);
					A.S.A(pulseTween);
				}));
				EntityUtils.addTweenToTweenComponent(entity, str_scaleTween, prepareTween, false);
				A.S.A(prepareTween);

				Vector3 targetPos = uiTarget.transform.position;
				A.R startTween = A.r.A((a.Q) entity);
				A.R moveTween = A.r.A(
					entity,
					new Vector3(targetPos.x, targetPos.y, -260f),
					true,
					1.4f
				);
				A.R motionTween = new c.c(new A.R[]{startTween, moveTween}, true);
				motionTween.A(new A.Q(delegate {
					A.R endMotionTween = A.r.A(
						(IAlphable) entity.a<E.T>(E.T.dqt).C().rendererHolder,
						true,
						1, 0,
						0.13f,
						(A.q) null
					);
					EntityUtils.addTweenToTweenComponent(entity, str_alphaTween, endMotionTween, false);
					endMotionTween.A(new A.Q(delegate() {
						complete();
					}));
					A.S.A(endMotionTween);
				}));
				
				EntityUtils.addTweenToTweenComponent(entity, str_motionTween, motionTween, false);
				A.S.A(motionTween);
				return;
			}
			complete();
		}

		/// <summary>
		/// Maps role text to an interface element name by substring, checked in this order, so a
		/// role with both "gold" and "food" counts as gold. Unmatched roles fly to the craft panel.
		/// </summary>
		private Str getResourceName(Str role) {
			if (role.String.Contains("gold")) {
				return Str.create(HermesStrings.str_gold.String + "Icon");
			}
			if (role.String.Contains("food")) {
				return Str.create(HermesStrings.str_food.String + "Icon");
			}
			if (role.String.Contains("stone")) {
				return Str.create(HermesStrings.str_stone.String + "Icon");
			}
			if (role.String.Contains("weapon")) {
				return Str.create(HermesStrings.str_weapon.String + "Icon");
			}
			if (role.String.Contains("feather")) {
				return Str.create("FaithInGodsIcon");
			}
			if (role.String.Contains("mana")) {
				return Str.create("ManaIcon");
			}
			return Str.create("LevelCraftPanel");
		}
	}
}
