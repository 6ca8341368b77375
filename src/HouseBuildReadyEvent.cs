namespace hermes {
	using ni.events;

	/// <summary>
	/// Carries no data; its type alone is the signal that a house build is ready.
	/// </summary>
	public class HouseBuildReadyEvent : AbstractEvent {
		public HouseBuildReadyEvent() {
		}
	} // class HouseBuildReadyEvent
} // namespace hermes
