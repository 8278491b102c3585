// Stand-in for the SplashScene file: the splash and the persistent objects the game keeps for the whole run.
using UnityEngine;

public static class SplashSceneBuilder
{
	public static void Build()
	{
		SceneBuilder.Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
		SceneBuilder.Add<SplashSceneController>().SplashImage = SceneBuilder.Add<PackedSprite>("SplashImage").gameObject;
		SceneBuilder.Add<AppController>();
		SceneBuilder.Add<AudioController>();
		var inAppPurchaseHelper = SceneBuilder.Add<InAppPurchaseHelper>();
		inAppPurchaseHelper.WebServiceManager = inAppPurchaseHelper.gameObject.AddComponent<WebServicesManager>();
		SceneBuilder.Child(SceneBuilder.Add<AdvertisementManager>().gameObject, "WebServicesManager").AddComponent<WebServicesManager>();
		SceneBuilder.Add<NetworkView>("MultiplayerGameManager").gameObject.AddComponent<MultiplayerGameManager>();
		SceneBuilder.Add<BonjourHelper>();
		SceneBuilder.Wire();
	}
}
