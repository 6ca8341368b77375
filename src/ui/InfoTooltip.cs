/*
 * Tooltip whose body is a window loaded from the InfoTooltip data file and whose middle part is
 * resized to fit its text.
 */
using ni.game.based;
using ni.ui.tooltip;
using ni.utils.str;
using ni.ui;
using ni.utils.math;
using UnityEngine;

namespace hermes.ui
{
    public class InfoTooltip : TextTooltip
    {
        static readonly Str strInfoTooltipPath = Str.create("Data/Windows/InfoTooltip");
        protected override BaseObject getContent()
        {
            var window = Manager.objectsFactory.createAsControl<UIWindowBaseObject>(strInfoTooltipPath.String);
            window.loadFromFile(strInfoTooltipPath);
            return window;
        }

        protected override void resizeTooltip()
        {
            // Skipped when there is no text or no text object; part 2 takes the text size less
            // fixed margins, never below 0, so text 3.0 wide gives width 2.32.
            if (!string.IsNullOrEmpty(myText) && myTextObject != null)
            {
                getTooltipMainWindow().setPartWidth(2, Mathf.Max(0f, myTextObject.getTextWidth() - 0.68f));
                getTooltipMainWindow().setPartHeight(2, Mathf.Max(0f, myTextObject.getTextHeight() - 0.2f));
                applyModifications();
            }
        }

        /// <summary>
        /// Attaches to the owner when one is given, and sets myText before onSetup so the setup
        /// sees the text.
        /// </summary>
        public void initialize(string text, BaseObject owner)
        {
            if (owner != null)
            {
                owner.addChild(this);
            }

            myText = text;
            onSetup(owner);
        }
    }
}
