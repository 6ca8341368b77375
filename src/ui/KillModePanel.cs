/*
 * Panel with a button that toggles the enemy kill sight, a dark copy shown instead when power is
 * short, an effect visible while the sight is on, and a count of the killPower variable. onCreated
 * wires the children and button handlers; initListeners then ties the count to the variable for
 * each loaded level. Power changes refresh the count and which button shows, and button state
 * changes copy the active button's frame onto the mana icon.
 */
using hermes;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;
using ni.camera;
using ni.utils;
using ni.utils.calc;
using ni.utils.math;
using UnityEngine;

namespace hermes.ui
{
    public class KillModePanel :UIWindowBase
    {
        TextObjectTMP myKillPowerCount;

        NIButtonMesh myKillButton;
        NIButtonMesh myKillButtonDark;
        MeshAnimatorObject myActiveEffect;
        MeshAnimatorObject myManaIcon;

        protected override void onCreated()
        {
            base.onCreated();

            myKillPowerCount = getChildByName<TextObjectTMP>("KillPowerCount");
            myKillButtonDark = getChildByName<NIButtonMesh>("KillButtonDark");
            myActiveEffect = getChildByName<MeshAnimatorObject>("ActiveEffect");
            myManaIcon = getChildByName<MeshAnimatorObject>("ManaIcon");

            // Hidden at start; only a click that turns the sight on shows it.
            myActiveEffect.setActive(false);

            myKillButton = getChildByName<NIButtonMesh>("KillButton");
            myKillButton.setClickSound(Str.create("erinii"));

            myKillButton.addListener(delegate (NIButtonBaseMesh btn)
            {
                // Each click flips the kill system and the effect together, so they stay in step.
                if (EnemyKillSystem.isActive)
                {
                    myActiveEffect.setActive(false);
                    EnemyKillSystem.turnKillSightOff();
                }
                else
                {
                    myActiveEffect.setActive(true);
                    EnemyKillSystem.turnKillSightOn();
                }
            });

            // Sets the initial button choice before any power change arrives.
            updateButtonState();

            // Both buttons report state changes, since either may be the one showing; each change
            // recopies the frame to the icon.
            myKillButton.addOnSetStateDelegate(delegate (NIButtonStates previousState, NIButtonStates currentState)
            {
                updateBonusIconFrameAndSequence();
            }
            );

            myKillButtonDark.addOnSetStateDelegate(delegate (NIButtonStates previousState, NIButtonStates currentState)
            {
                updateBonusIconFrameAndSequence();
            }
            );

            // Hides the effect when the kill system reports switching off, which need not come
            // from this button.
            listenEvents <KillSystemSwitchOffEvent>(delegate(KillSystemSwitchOffEvent evt)
            {
                myActiveEffect.setActive(false);
            });
        }

        private void updateBonusIconFrameAndSequence()
        {
            if (myKillButton.isActive())
            {
                myManaIcon.setFrame(myKillButton.getFrame());
            }
            else
            {
                myManaIcon.setFrame(myKillButtonDark.getFrame());
            }
        }

        public void initListeners()
        {
            if (myKillButton != null)
            {
                myKillButton.setEnabled(false);
            }

            // Shared by both delegates: set on each level load, used on unload to remove that
            // level's listener.
            ulong killPowerListenerId = 0;
            listenEvents <LevelLoadedEvent>(delegate(LevelLoadedEvent evt)
            {
                // Shows 0 until the variable reports a change.
                myKillPowerCount.setTextAsIs(StringUtils.formatAsInt(0));
                killPowerListenerId =
                    Manager.variables.getVariable(HermesStrings.str_killPower).addValueListener(killPowerListenerHolder);
            });

            listenEvents<LevelUnLoadedEvent>(delegate(LevelUnLoadedEvent evt)
            {
                Manager.variables.getVariable(HermesStrings.str_killPower).removeValueListener(killPowerListenerId);
            });
        }

        public void setKillPowerValue(string value)
        {
            if (myKillPowerCount != null)
            {
                myKillPowerCount.setTextAsIs(value);
            }
        }

        public void killPowerListenerHolder(CalcVarBase calcVar, float oldValue, float newValue)
        {
            // Converted to int and clamped to 0..999, so 1500 shows 999 and -3 shows 0.
            int value = Mathf.Clamp(TypeConvert.asInt(newValue), 0, 999);
            setKillPowerValue(StringUtils.formatInt(value));
            updateButtonState();
        }

        /// <summary>
        /// Exactly one of the two buttons is active; the real one is enabled only when
        /// EnemyKillSystem reports enough power.
        /// </summary>
        private void updateButtonState()
        {
            if (myKillButton != null)
            {
                if (EnemyKillSystem.isEnoughPowerToActivate())
                {
                    myKillButtonDark.setActive(false);
                    myKillButton.setActive(true);
                    myKillButton.setEnabled(true);
                }
                else
                {
                    myKillButtonDark.setActive(true);
                    myKillButton.setActive(false);
                    myKillButton.setEnabled(false);
                }
            }
        }

        /// <summary>
        /// x is 1.3 right of the camera's left edge; y puts the window half its height below the
        /// top edge, e.g. maxY 5 and height 2 give 4. Both are truncated to two digits and written
        /// to the transform and the TransformDataComponent.
        /// </summary>
        public void setPosition()
        {
            Vector3 pos = transform.localPosition;

            float x = NIMathUtils.truncate2digits(CameraUtils.getMinX() + 1.3f);
            float y = NIMathUtils.truncate2digits(CameraUtils.getMaxY() - (getWindowSize().y / 2));

            Vector3 resultPos = new Vector3(
                x,
                y,
                pos.z);
            transform.localPosition = resultPos;
            TransformDataComponent.setLocalPosition(resultPos);
        }
    }
}
