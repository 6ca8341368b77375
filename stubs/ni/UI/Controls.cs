// Stand-in for the framework: buttons, texts, multilines, slide areas and grids.
using System.Linq;
using System.Text.RegularExpressions;

namespace ni.ui
{
	public enum NIButtonStates { Normal, Hover, Pressed, Disabled }
	public enum NITextAlignmentOptions { Left, Center, Right }
	public delegate void ButtonStateDelegate(NIButtonStates previousState, NIButtonStates currentState);

	public class NIButtonBaseMesh : MeshAnimatorObject
	{
		public string text = "", action;
		internal UIWindowBase actionTarget;
		bool myEnabled = true;
		NIButtonStates myState;
		readonly List<Action<NIButtonBaseMesh>> myListeners = new List<Action<NIButtonBaseMesh>>();
		ButtonStateDelegate myOnSetState;

		public void addListener(Action<NIButtonBaseMesh> listener) { myListeners.Add(listener); }
		public bool isEnabled() { return myEnabled; }
		public void setText(string value) { text = TextObjectTMP.localize(value); }
		public void setClickSound(Str sound) { }
		public void clearHoverCollider() { }
		public void addOnSetStateDelegate(ButtonStateDelegate d) { myOnSetState += d; }
		public int getFrame() { return frame; }

		public void setEnabled(bool enabled)
		{
			myEnabled = enabled;
			setState(enabled ? NIButtonStates.Normal : NIButtonStates.Disabled);
		}

		public void setState(NIButtonStates state)
		{
			var previous = myState;
			myState = state;
			setFrame((int)state);
			if (previous != state)
			{
				myOnSetState?.Invoke(previous, state);
			}
		}

		// A button's click takes the animator's place and tells whether the button took it.
		public new bool click()
		{
			if (!myEnabled)
			{
				return false;
			}
			setState(NIButtonStates.Pressed);
			foreach (var l in myListeners.ToArray())
			{
				l(this);
			}
			if (action != null)
			{
				actionTarget?.processButtonAction(action);
			}
			if (myEnabled)
			{
				setState(NIButtonStates.Normal);
			}
			return true;
		}

		public override void hover(bool enter)
		{
			if (myEnabled)
			{
				setState(enter ? NIButtonStates.Hover : NIButtonStates.Normal);
			}
			base.hover(enter);
		}
	}

	public class NIButtonMesh : NIButtonBaseMesh { }

	public class TextObjectTMP : BaseObject
	{
		public delegate void onUpdateText();
		string myText = "";
		public float myFitToWidth;
		public NITextAlignmentOptions alignment;
		TMPro.TextMeshPro myTextMesh;

		// Every "%KEY%" in the text is looked up in the locale table.
		public static string localize(string text)
		{
			return text == null ? "" : Regex.Replace(text, "%[^%\\s]+%", m => ProjectContext.localeTable.getLocaleValue(Str.create(m.Value)));
		}

		public void setText(string text, string style = null) { myText = localize(text); }
		public void setText(Str text) { setText(text?.String); }
		public void setTextAsIs(string text) { myText = text ?? ""; }
		public string getText() { return myText; }
		public void setFontStyle(Str style) { }
		public void setAlignment(NITextAlignmentOptions value) { alignment = value; }
		public TMPro.TextMeshPro getTextMesh() { return myTextMesh ?? (myTextMesh = new TMPro.TextMeshPro()); }
		public float getTextWidth() { return myText.Split('\n').Max(l => l.Length) * 0.15f; }
		public float getTextHeight() { return myText.Split('\n').Length * 0.3f; }
	}

	public class NITextContainer : BaseObject
	{
		TextObjectTMP myText;
		public TextObjectTMP Text
		{
			get
			{
				if (myText == null)
				{
					myText = getChildByName<TextObjectTMP>("Text");
					if (myText == null)
					{
						myText = BaseObject.createObject<TextObjectTMP>("Text");
						addChild(myText);
					}
				}
				return myText;
			}
		}
		public void applyAlignment() { }
	}

	// Parts are stretched by width and height; the size counts once applyModifications runs.
	public class Multiline : BaseObject
	{
		readonly float[] myWidths = new float[9], myHeights = new float[9];
		float myWidth, myHeight;
		public void setPartWidth(int part, float width) { myWidths[part] = width; }
		public void setPartHeight(int part, float height) { myHeights[part] = height; }
		public float getPartWidth(int part) { return myWidths[part]; }
		public float getWindowWidth() { return myWidth; }
		public float getWindowHeight() { return myHeight; }

		public void applyModifications()
		{
			myWidth = myWidths.Sum();
			myHeight = myHeights.Max();
		}
	}

	public class NISlideAreaNew : BaseObject
	{
		GridLayout myGrid;
		public float contentPosition;
		public void setContentPosition(float position) { contentPosition = position; }

		public ni.game.based.ui.IGridLayout getContentContainer()
		{
			if (myGrid == null)
			{
				myGrid = BaseObject.createObject<GridLayout>("Content");
				addChild(myGrid);
			}
			return myGrid;
		}
	}

	// Items are built from the template layout, in rows of the set number of columns.
	public class GridLayout : BaseObject, ni.game.based.ui.IGridLayout
	{
		string myTemplate;
		int myColumns = 1;
		float mySpacingX, mySpacingY;

		public void setGridItemTemplate(string path) { myTemplate = path; }

		public void setParameters(int columns, float spacingX, float spacingY, float padding)
		{
			myColumns = Math.Max(1, columns);
			mySpacingX = spacingX;
			mySpacingY = spacingY;
		}

		public void setup(uint count, Action<int, object> fill)
		{
			for (int i = 0; i < count; i++)
			{
				var item = ProjectContext.windowManager.createAsControl<UIWindowBaseObject>(name + i);
				item.loadFromFile(Str.create(myTemplate));
				var size = item.getWindowSize();
				addChild(item, new Vector3(i % myColumns * (size.x + mySpacingX), -(i / myColumns) * (size.y + mySpacingY), 0));
				fill(i, item);
			}
		}
	}

	public static class ScreenSizeHelper
	{
		public static int sizeX = 1920, sizeY = 1080;
		public static int getSizeX() { return sizeX; }
		public static int getSizeY() { return sizeY; }
	}
}

namespace ni.game.based.ui
{
	public interface IGridLayout
	{
		void setGridItemTemplate(string path);
		void setParameters(int columns, float spacingX, float spacingY, float padding);
		void setup(uint count, Action<int, object> fill);
	}
}

namespace ni.game.logic
{
	// A line of icons and texts, shown as text: "gold 5 faithingods 30".
	public class FormattedLine : TextObjectTMP
	{
		public void addIcon(ni.utils.calc.CalcVarBase var) { setTextAsIs((getText() + " " + var.getName()).Trim()); }
		public void addText(string text, Str color) { setTextAsIs((getText() + " " + text).Trim()); }
	}
}
