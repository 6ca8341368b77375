// Stand-in for the framework: the virtual members that the game overrides.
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
namespace ni.game.logic
{
	public partial class DataModel
	{
		public virtual void loadFromFiles() { }
	}
}
