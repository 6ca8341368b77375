// Stand-in for the framework: the virtual members that the game overrides.
namespace ni.game.logic.actions
{
	public partial class ActionBase
	{
		public virtual ActionBase createInstance() { return default; }
		public virtual void loadFromJson(JsonSerializer json) { }
		public virtual void process(FeatureBase feature, Entity entity, OnEventAction complete) { }
	}
}
namespace ni.game.logic
{
	public partial class BaseBootManager
	{
		public virtual Str particleTexture { get { return default; } }
		public virtual int maxWorkerIconsToShow { get { return default; } }
		protected virtual void onProcessDataModel(DataModel model) { }
		protected virtual DataModel createDataModel() { return default; }
		public virtual void toggleShowUI() { }
		public virtual void showUI(bool isShow) { }
		protected virtual void onStartBeginProcess() { }
		public virtual Type getTutorialWindowClass() { return default; }
		protected virtual Type getLevelType() { return default; }
		protected virtual void onStartEndProcess() { }
		public virtual bool openPauseMenu() { return default; }
		public virtual void addGlobalResource() { }
		public virtual void onSetupEnumerations() { }
		public virtual void Update() { }
		protected virtual void onChangePlayerHandler(ChangeProfileEvent evt) { }
		protected virtual void onLevelLoadedHandler(LevelLoadedEvent anEvent) { }
		protected virtual void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent) { }
		public virtual int getIntSourceConstant(string key) { return default; }
		public virtual float getFloatSourceConstant(string key) { return default; }
		public virtual bool getBoolSourceConstant(string key) { return default; }
		public virtual Str getStrSourceConstant(string key) { return default; }
		public virtual BaseDialogWindow createDialogWindow() { return default; }
		protected virtual void onSetGameplayModeHandler(GameplayModeEvent evt) { }
		public virtual LevelInfoPopup createLevelInfoPopup() { return default; }
		public virtual void addGameplayResources() { }
	}
}
namespace ni.game.based
{
	public partial class BaseObject
	{
		protected virtual void onUpdateEvent() { }
	}
}
namespace ni.game.based.text
{
	public partial class BaseTutorialWindow
	{
		protected virtual void resizeBox() { }
	}
}
namespace ni.game.logic
{
	public partial class DataModel
	{
		public virtual void loadFromFiles() { }
	}
}
namespace ni.game.logic
{
	public partial class EELevelObject
	{
		protected virtual bool openPauseOnFocusLost { get { return default; } }
		protected virtual void onEntityLoaded(int layer, ni.game.logic.Entity entity) { }
		public virtual void onLoaded() { }
	}
}
namespace ni.game.logic.features
{
	public partial class FeatureBase
	{
		public virtual void loadFromJson(JsonSerializer json) { }
		public virtual void bind(Entity entity) { }
		public virtual void unbind(Entity entity) { }
		public virtual void doActions(Entity entity, OnEventAction completed = null) { }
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
namespace ni.game.logic
{
	public partial class LevelObject
	{
		public virtual void prepareForEditor(int xSize, int ySize) { }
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
