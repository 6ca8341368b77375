/*
 * Handles a failed level: it plays a sound, pauses the game, shows a confirmation window and
 * records the failure in the user profile. The action button destroys the window and fires a
 * replay event; closing the window fires a go-to-map event. Profile keys are prefixed with the
 * current gameplay mode's name, and the profile is saved before complete() is called.
 */
using hermes;
using ni.events;
using ni.game.based;
using ni.game.gameresources;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.ui;
using ni.utils;
using ni.utils.calc;
using ni.utils.math;
using System;
using UnityEngine;

namespace hermes.logic.actions
{
	public class OpenFailedMenuAction : ActionBase
	{
		/// <summary>
		/// Text shown as the window's first line; read from "description".
		/// </summary>
		private string myDescription;

		public override ActionBase createInstance()
		{
			return new OpenFailedMenuAction();
		}

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myDescription = json.getString("description", "");
		}

		/// <summary>
		/// Plays the failure sound, pauses via GeneralUtils.setGamePaused(true), opens the failed dialog with restart
		/// and map choices, marks the last level as not completed, and adds one to this level's
		/// play counter.
		/// </summary>
		public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
		{
			base.process(feature, entity, complete);
			ProjectContext.soundPlayer.playSound("level_failed", false, 8, false);
			GeneralUtils.setGamePaused(true);
			ConfirmationWindowMesh levelFailedWindow = ProjectContext.windowManager.openWindowWithFog<ConfirmationWindowMesh>(BootManagerFactory.getLevelFailedWindowPath(), WindowType.System, null);
			levelFailedWindow.setFirstText(myDescription);
			levelFailedWindow.setActionButtonText("%restart_btn%");
			levelFailedWindow.setCancelButtonText("%map_btn%");
			levelFailedWindow.setActionDelegate(delegate ()
			{
				if (levelFailedWindow != null)
				{
					levelFailedWindow.destroy();
				}

				// Replay is requested through an event after the window is destroyed.
				ProjectContext.eventHandler.fireEvent(new ActionEvent("REPLAY_LEVEL"));
			});
			levelFailedWindow.setClosedDelegate(delegate ()
			{
				ProjectContext.eventHandler.fireEvent(new ActionEvent("GOTO_MAP"));
			});

			int levelNum = LevelObject.getLevelObject().getLevelNum();
			string saveGroupName = ProjectContext.getGameplayMode().String;
			// Extra mode and normal mode keep separate completion flags under the same prefix.
			if (LogicHelper.isExtraMode())
			{
				ProjectContext.userProfileManager.setBool(saveGroupName + "_WAS_LAST_PLAYED_EXTRA_LEVEL_COMPLETED", false);
			}
			else
			{
				ProjectContext.userProfileManager.setBool(saveGroupName + "_WAS_LAST_PLAYED_LEVEL_COMPLETED", false);
			}

			// Example: for level 5 the counter key is the mode name followed by
			// "_PLAY_TIMES_LEVEL_5", and its stored value goes up by one.
			int playTimes = ProjectContext.userProfileManager.getInt(saveGroupName + "_PLAY_TIMES_LEVEL_" + levelNum.ToString());
			ProjectContext.userProfileManager.setInt(saveGroupName + "_PLAY_TIMES_LEVEL_" + levelNum.ToString(), playTimes + 1);
			// One save after both writes stores the flag and the counter together.
			ProjectContext.userProfileManager.save(false);
			complete();
		}
	}
}
