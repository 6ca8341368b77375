// Stand-in for the framework: info popups and text tooltips.
namespace ni.ui
{
	public class InfoPopupBase : BaseObject
	{
		protected NITextContainer myTitleHolder;
		protected Multiline myMultilineBack;
		float myHorizontalIndent = 0.2f, myVerticalIndent = 0.2f;

		protected void initBackInfo(Str texture) { }
		protected void setHorizontalIndent(float indent) { myHorizontalIndent = indent; }
		protected void setVerticalIndent(float indent) { myVerticalIndent = indent; }

		protected virtual void createControls()
		{
			myMultilineBack = BaseObject.createObject<Multiline>("Back");
			addChild(myMultilineBack);
			myTitleHolder = BaseObject.createObject<NITextContainer>("Title");
			addChild(myTitleHolder);
		}

		public void initialize(int showTimeout, int hideTimeout) { initialize(showTimeout, hideTimeout, 0.2f); }

		public virtual void initialize(int showTimeout, int hideTimeout, float showTweenDuration)
		{
			createControls();
			setActive(false);
			ProjectContext.windowManager.raise(this);
		}

		public virtual void layout()
		{
			var text = myTitleHolder.Text;
			myMultilineBack.setPartWidth(0, text.getTextWidth() + 2 * myHorizontalIndent);
			myMultilineBack.setPartHeight(0, text.getTextHeight() + 2 * myVerticalIndent);
			myMultilineBack.applyModifications();
		}

		public virtual void setPosition(Vector3 position, float minX, float maxX)
		{
			float half = myMultilineBack.getWindowWidth() / 2;
			transform.position = new Vector3(Math.Clamp(position.x, minX + half, Math.Max(minX + half, maxX - half)), position.y, position.z);
		}

		public void showPopup(Vector3 position, int delay)
		{
			layout();
			setPosition(position, CameraUtils.getMinX(), CameraUtils.getMaxX());
			setActive(true);
			ProjectContext.windowManager.raise(this);
		}

		public void hidePopup(bool immediately = false) { setActive(false); }
	}

	public class MapInfoPopup : InfoPopupBase
	{
		public void setTexts(int levelNum) { myTitleHolder.Text.setText(EELevelObject.getLevelTitle(levelNum).ToString()); }
	}

	// Shows what an entity provides, on the player's hover over it.
	public class LevelInfoPopup : InfoPopupBase
	{
		protected static readonly Str str_Green = Str.create("green");
		readonly List<NITextContainer> myLabels = new List<NITextContainer>();
		readonly List<FormattedLine> myLines = new List<FormattedLine>();
		Transform myTarget;

		protected virtual bool fillBasicResourceProvidesLine(FeatureComponent gameObjectDescriptorComponent, int filledLines) { return false; }

		protected NITextContainer getLabel(int index) { return getPart(myLabels, "Label", index); }

		protected FormattedLine getLine(int index) { return getPart(myLines, "Line", index); }

		T getPart<T>(List<T> parts, string name, int index) where T : BaseObject, new()
		{
			while (parts.Count <= index)
			{
				var part = BaseObject.createObject<T>(name + parts.Count);
				addChild(part);
				parts.Add(part);
			}
			return parts[index];
		}

		public void showForEntity(Entity entity)
		{
			foreach (var l in myLabels)
			{
				l.Text.setTextAsIs("");
			}
			foreach (var l in myLines)
			{
				l.setTextAsIs("");
			}
			var features = entity.getComponent<FeatureComponent>(FeatureComponent.ID);
			if (features != null && fillBasicResourceProvidesLine(features, 0))
			{
				myTarget = entity.obj.transform;
				showPopup(myTarget.position, 0);
			}
			else
			{
				hidePopup(true);
			}
		}

		public void reposition(bool animated)
		{
			if (myTarget != null)
			{
				setPosition(myTarget.position, CameraUtils.getMinX(), CameraUtils.getMaxX());
			}
		}
	}

	// The content layout holds a Multiline "TooltipMainWindow" and a TextObjectTMP "Text".
	public class TextTooltip : UIWindowBaseObject
	{
		protected string myText;
		protected TextObjectTMP myTextObject;
		BaseObject myContent;

		protected virtual BaseObject getContent() { return null; }
		protected virtual void resizeTooltip() { }
		protected Multiline getTooltipMainWindow() { return myContent.getChildByName<Multiline>("TooltipMainWindow"); }
		protected void applyModifications() { getTooltipMainWindow().applyModifications(); }

		protected void onSetup(BaseObject owner)
		{
			myContent = getContent();
			addChild(myContent);
			myTextObject = myContent.getChildByName<TextObjectTMP>("Text");
			myTextObject?.setText(myText);
			resizeTooltip();
			ProjectContext.windowManager.raise(this);
		}
	}
}
