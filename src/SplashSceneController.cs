/*
 * Shows the splash image, resized for a few exact screen resolutions, then shows the loading text
 * and raises SceneDismissed with DismissedScene set to SplashScene. Start hides the text, sizes
 * the image and starts the DisplaySplash coroutine. Subscribers to SceneDismissed decide what
 * happens next.
 */
using System.Collections;
using UnityEngine;

public class SplashSceneController : MonoBehaviour
{
    public PackedSprite LoadingText;
    public GameObject SplashImage;

    public event SceneDismissedDelegate SceneDismissed;

    private void Start()
    {
        // Hide the loading text
        LoadingText.Hide(true);

        PackedSprite splashImageSprite = SplashImage.GetComponent<PackedSprite>();

        // Height relative to 640, minus one. For example, 480 gives -0.25, 540 gives -0.15625, 752
        // gives 0.175 and 800 gives 0.25.
        float scaleFactor = Screen.height / 640.0f - 1;

        float adjustedSplashImageWidth = splashImageSprite.width;
        float adjustedSplashImageHeight = splashImageSprite.height;

        //Resizing Splash screen image for Android Phone devices
        if ((Screen.width == 800 || Screen.width == 854) && Screen.height == 480)
        {
            // At 480 high, subtracting scaleFactor * -0.25 makes the image 25% wider; the height is
            // unchanged.
            adjustedSplashImageWidth -= splashImageSprite.width * scaleFactor;
        }
        else if (Screen.width == 960 && Screen.height == 540)
        {
            // At 960x540, the width is fixed at 360 and the height grows by 15.625%.
            adjustedSplashImageWidth = 360.0f;
            adjustedSplashImageHeight = splashImageSprite.height - splashImageSprite.height * scaleFactor;
        }
        else if((Screen.width == 1280 && Screen.height == 752) || (Screen.width == 1280 && Screen.height == 800))
        {
            // At 1280 wide, both sides grow by the factor. For example, at 800 high an image of
            // 100x100 becomes 125x125.
            adjustedSplashImageWidth += splashImageSprite.width * scaleFactor;
            adjustedSplashImageHeight += splashImageSprite.height * scaleFactor;
        }
        else if (Screen.width == 1280 && Screen.height == 720)
        {
            adjustedSplashImageWidth = 360.0f;
            adjustedSplashImageHeight = 200.0f;
        }

        // Any resolution not listed above keeps the sprite's own size.
        splashImageSprite.SetSize(adjustedSplashImageWidth, adjustedSplashImageHeight);

        // Starting the coroutine by name lets StopCoroutine("DisplaySplash") cancel it.
        StartCoroutine("DisplaySplash");
    }

    private IEnumerator DisplaySplash()
    {
        // About 0.6 seconds pass in total before the scene reports itself dismissed.
        yield return new WaitForSeconds(0.5f);

        //Display Loading Text
        LoadingText.Hide(false);

        yield return new WaitForSeconds(0.1f);

        SceneNavigationEventArgs eventArgs = new SceneNavigationEventArgs();
        eventArgs.DismissedScene = Scene.SplashScene;

        OnSceneDismissed(eventArgs);
    }

    private void OnSceneDismissed(SceneNavigationEventArgs eventArgs)
    {
        if (this.SceneDismissed != null)
        {
            this.SceneDismissed(this, eventArgs);
        }
    }
}
