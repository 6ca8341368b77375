using System.Collections.Generic;
using ni.utils.str;
using UnityEngine;

namespace hermes.ui
{
	public partial class LevelBoosterProgressPanel
	{
		// Removes every row, as when the level goes.
		void reset()
		{
			foreach (Str boosterName in new List<Str>(myBoosterProgressComponentsMap.Keys))
			{
				removeBoosterProgressComponent(boosterName);
			}
		}

		// Puts the first five rows into their slots and shows them; the rest stay hidden.
		void updateSpecialResourceComponentsPosition()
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
