// Stand-in for the CountryRoadScene file: the shared race scene plus traffic, destructible props, bridges and the fly-through camera.
using UnityEngine;

/// <summary>
/// Builds CountryRoad race with three tagged traffic vehicles, two props; Wire last fills remaining
/// nulls.
/// </summary>
public static class CountryRoadSceneBuilder
{
	public static void Build()
	{
		var game = GameSceneBuilder.Race(TrackType.CountryRoad);
		var traffic = game._aiObstacleVehicleMasterController = SceneBuilder.Add<AIObstacleVehicleMasterController>();
		traffic.ObstacleVehicles = new AIObstacleVehicleController[3];
		for (int i = 0; i < 3; i++)
		{
			traffic.ObstacleVehicles[i] = SceneBuilder.Add<AIObstacleVehicleController>("AIObstacleVehicle" + (i + 1));
			traffic.ObstacleVehicles[i].tag = "AIOBSTACLE";
		}
		Runtime.Find<GameSceneController>().ObstacleVehicles = new[] { SceneBuilder.Add<ObstacleVehicleController>("ObstacleVehicle1") };
		(game._destructiblePropsControlller = SceneBuilder.Add<DestructiblePropsControlller>()).DestructibleProps = new[] { new GameObject("HayBale"), new GameObject("Mailbox") };
		SceneBuilder.Wire();
	}
}
