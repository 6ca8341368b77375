/*
 * Fills a slide-area grid with one item per achievement from AchieveManager, using the item layout
 * "Data/Windows/AchievesBoxItem". Each item gets its name and description centred vertically from
 * their measured text heights, plus the achievement's icon if it is completed or a placeholder
 * icon if not. A collected count such as "3/10" is then written into the header text, and the list
 * is scrolled to the start.
 */
using ni.events;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.achievements;
using ni.game.languages;
using ni.platform;
using ni.ui;
using ni.utils.str;
using ni.math;
using ni.game.based.ui.gridlayouts;
using ni.game.based;
using UnityEngine.Rendering;

namespace hermes.ui
{
    public class AchievesWindow : UIWindowBase
    {
        private NISlideAreaNew mySlider;
        private TextObjectTMP myCollectedText;

        protected override void onCreated()
        {
            base.onCreated();
            mySlider = getChildByName<NISlideAreaNew>("NISlideAreaNew");
            myCollectedText = getChildByName<TextObjectTMP>("CollectedText");
            setup();
        }

        /// <summary>
        /// Extra gap added to the combined text height before centring.
        /// </summary>
        const float lineSpacing = 0.5f;

        private void setup()
        {
            ni.game.based.ui.IGridLayout gridLayout = mySlider.getContentContainer();
            gridLayout.setGridItemTemplate("Data/Windows/AchievesBoxItem");
            gridLayout.setParameters(1, 0, 0.1f, 0);
            // The filler gets an achievement id and the created item. An id with no achievement
            // gets literal placeholder texts instead of text keys.
            gridLayout.setup((uint)AchieveManager.getAchievesCount(), (id, item) =>
            {
                Achieve achieve = AchieveManager.getAchieve(id);

                BaseObject currentItem = (BaseObject)item;

                MeshAnimatorObject logo = currentItem.getChildByName<MeshAnimatorObject>("achieveLogo");
                TextObjectTMP nameText = currentItem.getChildByName<TextObjectTMP>("achieveName");
                TextObjectTMP descText = currentItem.getChildByName<TextObjectTMP>("achieveDesc");

                if (achieve != null)
                {
                    nameText.setText(achieve.getNameKey());
                    descText.setText(achieve.getDescriptionKey());

                    float nameTextHeight = nameText.getTextHeight();
                    float descTextHeight = descText.getTextHeight();

                    // Example: name height 0.4 and description height 0.6 give a total of 1.5, so
                    // the name sits at 0.75 - 0.4 = 0.35. The description sits at -0.75 + 0.6 =
                    // -0.15, or for ko and de at -0.75 + 0.6/1.4 ≈ -0.32, which moves it lower.
                    float totalHeight = nameTextHeight + descTextHeight +lineSpacing;

                    if (LanguageManager.getCurrentLanguage() == strKoLocalekey || LanguageManager.getCurrentLanguage() == strDeLocalekey)
                    {                   
                        nameText.transform.localPosition = nameText.transform.localPosition.setDY(totalHeight / 2f - nameTextHeight);
                        descText.transform.localPosition = descText.transform.localPosition.setDY(-totalHeight / 2f + descTextHeight/1.4f);

                        // The Unity transform and TransformDataComponent receive the same y, so
                        // both keep the same position.
                        nameText.TransformDataComponent.localY = totalHeight / 2f - nameTextHeight;
                        descText.TransformDataComponent.localY = -totalHeight / 2f + descTextHeight/1.4f;

                    }
                    else
                    {
                        nameText.transform.localPosition = nameText.transform.localPosition.setDY(totalHeight / 2f - nameTextHeight);
                        descText.transform.localPosition = descText.transform.localPosition.setDY(-totalHeight / 2f + descTextHeight);

                        nameText.TransformDataComponent.localY = totalHeight / 2f - nameTextHeight;
                        descText.TransformDataComponent.localY = -totalHeight / 2f + descTextHeight;
                    }

                    if (logo != null)
                    {
                        // The icon only renders where the stencil equals 255, and updateShader is
                        // called after the stencil fields are changed.
                        logo.setMesh(achieve.getCompleted() ? achieve.getIcon() : str_achievementsico0);
                        logo.myMeshAnimator.rendererHolder.StencilMask = 255;
                        logo.myMeshAnimator.rendererHolder.StencilComp = (int)CompareFunction.Equal;
                        logo.myMeshAnimator.rendererHolder.updateShader();
                    }
                }
                else
                {
                    nameText.setTextAsIs("Achieve" + id + " is not defined");
                    descText.setTextAsIs("Achieve" + id + " is not defined");
                }
            });
            // The current header text is used as the format template, with the count inserted as
            // "completed/total". setup runs only from onCreated, so the template is read before it
            // is replaced.
            myCollectedText.setText(string.Format(myCollectedText.getText(), AchieveManager.getCompletedAchievesCount() + "/" + AchieveManager.getAchievesCount()));
            mySlider.setContentPosition(0);
        }

        /// <summary>
        /// Language keys checked for the lower description placement.
        /// </summary>
        static readonly Str strKoLocalekey = Str.create("ko");
        static readonly Str strDeLocalekey = Str.create("de");
        static readonly Str str_achievementsico0 = Str.create("achievementsico0");

        protected override void setLogoPosition()
        {
            HermesUIHelper.setSmallLogoPosition(myLogo);
        }
    }
}
