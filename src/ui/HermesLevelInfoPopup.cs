/*
 * Builds the resources line of a level info popup, showing what a game object provides. Resource
 * variables come from the change-variables action of a return-to-base feature, found on the entity
 * or through its actor-work feature. At most one faith-in-gods variable is added from the
 * work-completed feature. The label and line at index filledLines are filled only when something
 * was collected, and the result tells the caller whether that line was used.
 */
using System.Collections.Generic;
using ni.game.logic;
using ni.game.logic.actions;
using ni.ui;
using ni.game.logic.features;
using ni.game.based.ui;
using hermes.ui;
using ni.ui.controls;
using ni.utils.str;
using ni.utils.math;

namespace hermes.ui {

public class HermesLevelInfoPopup : LevelInfoPopup {
protected override bool fillBasicResourceProvidesLine(FeatureComponent gameObjectDescriptorComponent, int filledLines) {
	bool hasResources = false;
	// The return-to-base feature is looked up on the entity first and, failing that, taken from
	// the actor-work feature.
	var returnToBaseFeature = (ReturnToBaseFeature)gameObjectDescriptorComponent.entityFeatures.getFeature(SystemStrings.str_returnedToBase);
	if (returnToBaseFeature == null) {
		var actorWorkFeature = gameObjectDescriptorComponent.entityFeatures.getFeature(SystemStrings.str_actorWork) as ActorWorkFeature;
		if (actorWorkFeature != null) {
			returnToBaseFeature = (ReturnToBaseFeature)actorWorkFeature.getReturnedToBaseFeature();
		}
	}
	var returnToBaseResourcesVars = new List<ni.utils.calc.CalcVarBase>();
	// A feature marked HideInPopup contributes neither its variables nor its presentation name.
	if (returnToBaseFeature != null && returnToBaseFeature.HideInPopup == false) {
		ActionBase returnToBaseAction = returnToBaseFeature.getActionByType(SystemStrings.str_changeVariables);
		if (returnToBaseAction != null) {
			List<ni.utils.calc.CalcVarBase> resVars = ((ChangeVariablesAction)returnToBaseAction).myVariables;
			if (resVars.Count > 0) {
				for (int i = 0; i < resVars.Count; i++) {
					// Variables tagged as level logic resources are left out, and only the others
					// count as provided resources.
					if (ProjectContext.gameData.isVariableTagged(resVars[i].getName(), SystemStrings.str_levelLogicResource) == false) {
                       hasResources = true;
                       returnToBaseResourcesVars.Add(resVars[i]);
                   }
				}
			}
		}
	}
	FeatureBase workCompletedFeature = gameObjectDescriptorComponent.entityFeatures.getFeature(SystemStrings.str_workCompleted);
	if (workCompletedFeature != null) {
		List<ActionBase> workCompletedActions = workCompletedFeature.getActionsByType(SystemStrings.str_changeVariables);
		// Only the first faith-in-gods variable across all change-variables actions is added, and
		// both loops stop once it is found.
		bool foundFaithInGods = false;
		for (int i = 0; i < workCompletedActions.Count; i++) {
			List<ni.utils.calc.CalcVarBase> resVars = (workCompletedActions[i] as ChangeVariablesAction).myVariables;
			for (int a = 0; a < resVars.Count; a++) {
				if (resVars[a].getName() == HermesStrings.str_faithingods) {
					returnToBaseResourcesVars.Add(resVars[a]);
					hasResources = true;
					foundFaithInGods = true;
					break;
				}
			}
			if (foundFaithInGods) {
				break;
			}
		}
	}
	if (hasResources) {
		NITextContainer providesText = getLabel(filledLines);
		// The feature's presentation name is the label when there is one, otherwise the generic
		// resources-provides text key.
		if (returnToBaseFeature != null && returnToBaseFeature.HideInPopup == false && !string.IsNullOrEmpty(returnToBaseFeature.getPresentationName())) {
			providesText.Text.setText(returnToBaseFeature.getPresentationName(), "");
		} else {
			providesText.Text.setText("%resources_provides%", "");
		}
		providesText.applyAlignment();
		FormattedLine line = getLine(filledLines);
       // Each variable adds its icon followed by its value in green, so two variables give icon,
       // value, icon, value.
       for (int i = 0; i < returnToBaseResourcesVars.Count; i++) {
           ni.utils.calc.CalcVarBase calcVar = returnToBaseResourcesVars[i];
           line.addIcon(calcVar);
           float value = TypeConvert.asFloat(calcVar.getValue());
           line.addText(value.ToString(), str_Green);
       }
		return true;
	}
	return false;
}
}
}
