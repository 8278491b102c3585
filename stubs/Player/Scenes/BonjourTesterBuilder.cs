// Stand-in for the BonjourTester tool scene: the tester and the BonjourHelper it finds.
public static class BonjourTesterBuilder
{
	public static void Build()
	{
		SceneBuilder.Add<BonjourTester>();
		SceneBuilder.Add<BonjourHelper>();
	}
}
