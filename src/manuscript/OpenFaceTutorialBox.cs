namespace hermes.manuscript
{
	// Script command factory registered with the manuscript engine: it names the tutorial box that shows a speaker's face.
	public class OpenFaceTutorialBox
	{
	}
}
