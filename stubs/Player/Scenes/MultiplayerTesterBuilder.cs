// Stand-in for the MultiplayerTester tool scene: the tester, the game manager with its NetworkView, and the main camera it reads.
using UnityEngine;

public static class MultiplayerTesterBuilder
{
	public static void Build()
	{
		SceneBuilder.Add<VehicleCameraController>("Main Camera").gameObject.AddComponent<Camera>().gameObject.tag = "MainCamera";
		SceneBuilder.Add<NetworkView>("MultiplayerGameManager").gameObject.AddComponent<MultiplayerGameManager>();
		SceneBuilder.Add<MultiplayerTester>();
		SceneBuilder.Wire();
	}
}
