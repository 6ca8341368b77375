// Stand-in for the framework: the virtual members that the game overrides.
namespace ni.game.based.text
{
	public partial class BaseTutorialWindow
	{
		protected virtual void resizeBox() { }
	}
}
namespace ni.ui
{
	public partial class InfoPopupBase
	{
		protected virtual void createControls() { }
		public virtual void initialize(int showTimeout, int hideTimeout, float showTweenDuration) { }
		public virtual void layout() { }
		public virtual void setPosition(Vector3 position, float minX, float maxX) { }
	}
}
namespace ni.ui
{
	public partial class MapWindow
	{
		protected virtual ni.utils.str.Str mapIconOpen { get { return default; } }
		protected virtual ni.utils.str.Str mapIconLocked { get { return default; } }
		protected virtual string mapIconName { get { return default; } }
		protected virtual void setLevelButtonState(NIButtonMesh b) { }
		protected virtual void setStars(NIButtonBaseMesh button, int levelNum) { }
	}
}
namespace ni.ui
{
	public partial class TextTooltip
	{
		protected virtual BaseObject getContent() { return default; }
		protected virtual void resizeTooltip() { }
	}
}
namespace ni.ui
{
	public partial class UIWindowBase
	{
		protected virtual void setLogoPosition() { }
		protected virtual void onChangeScreenSize(ChangeScreenSizeEvent evt) { }
		protected virtual void processBackButtonPress(string buttonAction) { }
	}
}
namespace ni.ui
{
	public partial class UIWindowBaseObject
	{
		protected virtual void onCreated() { }
		protected virtual void onShow() { }
		protected virtual void onHide() { }
	}
}
namespace ni.ui
{
	public partial class LevelInfoPopup
	{
		protected virtual bool fillBasicResourceProvidesLine(FeatureComponent gameObjectDescriptorComponent, int filledLines) { return default; }
	}
}
