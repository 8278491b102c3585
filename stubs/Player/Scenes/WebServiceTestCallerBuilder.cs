// Stand-in for the WebServiceTestCaller tool scene: the caller and the WebServicesManager it listens to.
public static class WebServiceTestCallerBuilder
{
	public static void Build()
	{
		SceneBuilder.Add<WebServiceTestCaller>();
		SceneBuilder.Wire();
	}
}
