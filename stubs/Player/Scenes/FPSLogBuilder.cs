// Stand-in for the FPSLog tool scene.
public static class FPSLogBuilder
{
	public static void Build()
	{
		SceneBuilder.Add<FPSLog>();
	}
}
