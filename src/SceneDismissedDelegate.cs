/// <summary>
/// Handler signature for a dismissed scene, carrying SceneNavigationEventArgs.
/// </summary>
public delegate void SceneDismissedDelegate(object sender, SceneNavigationEventArgs eventArgs);
