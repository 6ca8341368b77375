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
namespace ni.game.logic
{
	public partial class LevelObject
	{
		public virtual void prepareForEditor(int xSize, int ySize) { }
	}
}
