/// <summary>
/// Level-wide state. isInCutscene is set by the boss intros (CutsceneBoss1, CutsceneBoss2) while
/// they drive the camera and cleared when they hand over.
/// </summary>
public static class LevelController {
	public static bool isInCutscene;
}
