/*
 * Shows a message with a fading "click to continue" label and destroys itself on the first mouse
 * click. Clicks are only listened for after a short delay. On destroy it removes the tween, calls
 * myClosedDelegate if one is set and drops the click listener.
 */
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.jobexecutor;
using ni.math;
using ni.parsing;
using ni.tween;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace hermes.ui
{
    public class AnyClickWindow : UIWindowBase
    {
        TextObjectTMP myClickToContinueText;
        TextObjectTMP myText;

        ni.tween.Tween myClickToContinueTextTween;

        private IListenerHolder myClickEventListener;

        /// <summary>
        /// A click within the first 100 ms after creation is not heard, so it cannot close the
        /// window.
        /// </summary>
        private const int clickListenerDelayInMilliseconds = 100;

        protected override void onCreated()
        {
            base.onCreated();

            myText = getChildByName<TextObjectTMP>("TutorialText");
            myClickToContinueText = getChildByName<TextObjectTMP>("ClickToContinueText");            

            myClickToContinueTextTween = new TweenSequence(VarTweenHelper.alphaTween(myClickToContinueText, false, 1f, 0f, 1f)).start(true);
            TweenManager.addTween(myClickToContinueTextTween);
            
            myApplication.myJobExecutor.execute(clickListenerDelayInMilliseconds, new R(() => {
                myClickEventListener = listenEvents<MouseClickEvent>((evt) =>
                {
                    destroy();
                });
            }), "ClickEventListenerDelayJob", false);

            addDestroyHandler(new HookHandler(() =>
            {                
                if (myClickToContinueTextTween != null)
                {
                    TweenManager.removeTween(myClickToContinueTextTween);
                    myClickToContinueTextTween.destroy();
                }
                if (myClosedDelegate != null)
                    myClosedDelegate();
                if (myClickEventListener != null)
                    myClickEventListener.unlisten();
            }), null);
        }

        /// <summary>
        /// Called with no arguments from the destroy handler, after the tween is removed and before
        /// the click listener is dropped.
        /// </summary>
        public TextObjectTMP.onUpdateText myClosedDelegate;

        /// <summary>
        /// Does nothing if the layout has no TutorialText child.
        /// </summary>
        public void setText(string text)
        {
            if (myText != null)
                myText.setText(text);
        }
    }
}
