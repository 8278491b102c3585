// Stand-in for the TransitionScene file.
public static class TransitionSceneBuilder
{
	public static void Build()
	{
		SceneBuilder.Add<TransitionSceneController>();
	}
}
