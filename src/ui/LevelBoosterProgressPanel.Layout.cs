using System.Collections.Generic;
using ni.utils.str;
using UnityEngine;

namespace hermes.ui
{
    public partial class LevelBoosterProgressPanel
    {
        /// <summary>
        /// Removes every row, as when the level goes.
        /// </summary>
        void reset()
        {
            foreach (Str boosterName in new List<Str>(myBoosterProgressComponentsMap.Keys))
            {
                removeBoosterProgressComponent(boosterName);
            }
        }

        /// <summary>
        /// Puts the first five rows into their slots and shows them; the rest stay hidden.
        /// </summary>
        void updateBoosterProgressComponentsPosition()
        {
            currentlyDisplayed = 0;
            foreach (BoosterProgressComponent component in myBoosterProgressComponentsMap.Values)
            {
                if (currentlyDisplayed >= maxDisplayed)
                {
                    break;
                }
                component.setActive(true);
                component.transform.localPosition = new Vector3(topX, getY(currentlyDisplayed));
                currentlyDisplayed++;
            }
        }
    }
}
