namespace hermes.manuscript
{
	public class OpenFaceTutorialBox { }
}
