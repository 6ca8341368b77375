using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.game.based.text;
using ni.game.tutorial;
using ni.game.logic.levels;
using ni.game.logic.levels.classes;
using ni.ui.address;
using UnityEngine;

namespace hermes.ui {
public class HermesTutorialWindow : BaseTutorialWindow {
	private const float LineSpace = 0.2f;

	protected override void resizeBox() {
		if (myTooltipMainWindowAsMeshAnimator != null && myTutorialText != null) {
			// Width fits the longer of the tutorial text or the hide and continue labels with 0.4
			// between them, plus the widths of the checkbox and mouse icon that the box has.
			var textWidth = Mathf.Max(myTutorialText.getTextWidth(), myHideTutorialsText.getTextWidth() + myClickToContinueText.getTextWidth() + 0.4f) + (myHideTutorialsCheckbox != null ? myHideTutorialsCheckbox.myMeshAnimator.calculateMaxAABB().size.x : 0f) + (myMouseIcon != null ? myMouseIcon.myMeshAnimator.calculateMaxAABB().size.x : 0f);
			// Part 2 stretches to fill what part 1 leaves, so the total matches the text width.
			myTooltipMainWindowAsMeshAnimator.setPartWidth(2, textWidth - myTooltipMainWindowAsMeshAnimator.getPartWidth(1));
			// Part 2 height follows the text less 0.9, never below zero for short texts.
			myTooltipMainWindowAsMeshAnimator.setPartHeight(2, Mathf.Max(myTutorialText.getTextHeight() - 0.9f, 0f));
			myTooltipMainWindowAsMeshAnimator.applyModifications();
			var windowSize = getWindowSize();
			myTutorialText.transform.localPosition = new Vector3(windowSize.x / 2, -windowSize.y / 2 + LineSpace, myOriginalTutorialTextPosition.z);
			if (myHideTutorialsCheckbox != null) {
				// The checkbox sits to the left of the text block, 0.4 below the text's lower
				// edge.
				myHideTutorialsCheckbox.transform.localPosition = new Vector3((windowSize.x - textWidth) / 2 - myHideTutorialsCheckbox.myMeshAnimator.calculateMaxAABB().size.x / 2, myTutorialText.transform.localPosition.y - myTutorialText.getTextHeight() / 2 - 0.4f, myHideTutorialsCheckbox.transform.localPosition.z);
			}
			if (myMouseIcon != null && myHideTutorialsCheckbox != null) {
				// The mouse icon mirrors the checkbox horizontally; it reads the checkbox
				// position, so the checkbox must be set first. Without a checkbox it stays put.
				myMouseIcon.transform.localPosition = new Vector3(windowSize.x - myHideTutorialsCheckbox.transform.localPosition.x, myHideTutorialsCheckbox.transform.localPosition.y, myMouseIcon.transform.localPosition.z);
			}
		}
	}
}

}
