namespace hermes.ui
{
	public class FaithInGodsPanel { }
}
