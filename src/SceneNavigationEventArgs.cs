/*
 * Event data for a scene change: the scene being dismissed, the scene to load and a screen item to
 * show. SplashSceneController fills only DismissedScene.
 */
using System;

public class SceneNavigationEventArgs : EventArgs
{
    private Scene _dismissedScene;
    private Scene _sceneToLoad;

    private ScreenItem _screenToDisplay;

    public Scene DismissedScene
    {
        get
        {
            return _dismissedScene;
        }
        set
        {
            _dismissedScene = value;
        }
    }

    public Scene SceneToLoad
    {
        get
        {
            return _sceneToLoad;
        }
        set
        {
            _sceneToLoad = value;
        }
    }

    public ScreenItem ScreenToDisplay
    {
        get
        {
            return _screenToDisplay;
        }
        set
        {
            _screenToDisplay = value;
        }
    }
}
