/*
 * Shows the collectibles for the current gameplay mode in a scrolling grid. Each item has its
 * name, an icon in its found or unfound state, and the subtitle shows how many are found.
 * onCreated finds the slider and subtitle and tints the background. setup then fills the grid from
 * HermesBootManager.collectibleNames and the profile's per-mode "found" counters. Pressing back
 * also fires an event saying the window closed.
 */
using System;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.ui;
using ni.utils.str;
using UnityEngine;
using UnityEngine.Rendering;
using Object = UnityEngine.Object;

namespace hermes.ui {
    
    public class MapCollectiblesWindow : UIWindowBase {

        private const float lineSpacing = 0.5f;
        private NISlideAreaNew mySlider;
        
        private TextObjectTMP myCollectedText;
        
        private static readonly Str strKoLocalekey = Str.create("ko");
        private static readonly Str strDeLocalekey = Str.create("de");

        private static readonly Str str_achievementsico0 = Str.create("achievementsico0");

        
        /// <summary>
        /// Maps each collectible name to the mesh used for its icon in the grid.
        /// </summary>
        public static Cmap<Str, Str> myCollectibleToIconNameMap = new Cmap<Str, Str>
        {
            {Str.create("cornucopia"), Str.create("extracollection7")},
            {Str.create("corinthianhelmet"), Str.create("extracollection9")},
            {Str.create("goldenapple"), Str.create("extracollection11")},
            {Str.create("goldfeather"), Str.create("extracollection5")},
            {Str.create("eyecyclops"), Str.create("extracollection2")},
            {Str.create("brotherlystaff"), Str.create("extracollection4")},
            {Str.create("treasurefiv"), Str.create("extracollection1")},
            {Str.create("kanfarcup"), Str.create("extracollection10")},
            {Str.create("flutemarsyas"), Str.create("extracollection8")},
            {Str.create("knowledgepriests"), Str.create("extracollection6")},
            {Str.create("sirenamulet"), Str.create("extracollection3")},
            {Str.create("caduceus"), Str.create("extracollection0")},
        };

        protected override void onCreated() {
            base.onCreated();

            mySlider = getChildByName<NISlideAreaNew>("NISlideAreaNew");
            myCollectedText = getChildByName<TextObjectTMP>("subTitle");
            
            MeshAnimatorObject background = getChildByName<MeshAnimatorObject>("backgroundFill");
            if (background != null) {
                // The background is turned 45 degrees and drawn with the white pixel texture, so
                // its colour comes only from the RGBT tint.
                background.myMeshAnimator.transform.rotation = Quaternion.Euler(0, 0, 45);
                var textureResource = BootManager.resourceManager.provideResource<Texture>(SystemStrings.str_whitePixelPath);
                background.myMeshAnimator.rendererHolder.setTexture(textureResource.getResource());
                background.myMeshAnimator.rendererHolder.setRGBT(new Vector4(0.2706f, 0.2627f, 0.4784f, 1f));
                background.myMeshAnimator.rendererHolder.updateShader();
            }
                

            setup();
        }

        private void setup() {
           IGridLayout gridLayout = mySlider.getContentContainer();
           gridLayout.setGridItemTemplate("Data/Windows/CollectibleBoxItem");
           gridLayout.setParameters(1, 0, 0.1f, 0); 

           
           string gameplayMode = BootManager.getGameplayMode().String;

           // The item callback receives an index into collectibleNames. Each item's label is the
           // locale key "%<name>%".
           gridLayout.setup((uint)HermesBootManager.collectibleNames.Count, (id, item) => {
                                   Str collectibleName = HermesBootManager.collectibleNames[id];
                                   BaseObject currentItem = (BaseObject) item;
                                   currentItem.getChildByName<TextObjectTMP>("item_name").setText("%" + collectibleName.String + "%", "");

                                   // A collectible counts as found when the profile key
                                   // "<mode>_found_<name>" is above zero.
                                   bool isFound = BootManager.userProfile.getKeyCountValue(gameplayMode + "_found_" + collectibleName.String) > 0;
                                   
                                   MeshAnimatorObject itemIcon = currentItem.getChildByName<MeshAnimatorObject>("icon");
                                   
                                   if (itemIcon != null) {
                                       itemIcon.setMesh(myCollectibleToIconNameMap.provideValue(collectibleName));
                                     
                                       
                                       // Sequence 0 is used for a found item and sequence 1 for
                                       // one not yet found.
                                       if (isFound) {
                                           itemIcon.setSequence(0);
                                       } else {
                                           itemIcon.setSequence(1);
                                       }

                                       itemIcon.myMeshAnimator.rendererHolder.StencilMask = 255;
                                       itemIcon.myMeshAnimator.rendererHolder.StencilComp = (int)CompareFunction.Equal;
                                       itemIcon.myMeshAnimator.rendererHolder.updateShader();
                                   }

                               }
                              );

              // Counts the found items with the same key rule the grid uses.
              int collectedCount = 0;
              for (int i = 0; i < HermesBootManager.collectibleNames.Count; i++) {
                  if (BootManager.userProfile.getKeyCountValue(gameplayMode + "_found_" + HermesBootManager.collectibleNames[i].String) > 0) {
                      collectedCount++;
                  }
              }
              
              // The subtitle's current text serves as the format string. With 5 of 12 found, its
              // placeholder becomes "5/12".
              myCollectedText.setText(string.Format(myCollectedText.getText(), collectedCount + "/" +  HermesBootManager.collectibleNames.Count), "");
              // Scrolls the list back to its start.
              mySlider.setContentPosition(0); 
        }
        
        protected override void setLogoPosition() {
            HermesUIHelper.setSmallLogoPosition(myLogo);
        }

        /// <summary>
        /// Runs the base back-button handling first, then fires AdditionalMapWindowClosedEvent.
        /// </summary>
        protected override void processBackButtonPress(string buttonAction) {
            base.processBackButtonPress(buttonAction);
            BootManager.eventManager.fireEvent(new AdditionalMapWindowClosedEvent());
        }
    }

 


    
}
