/*
 * Resizes the listed sprites once, at startup, when the screen exactly matches one of the
 * resolutions listed for TargetDevice; any other size leaves the sprites alone. Start picks a
 * sizing method from the device and resolution. Most methods scale by the screen height against a
 * 640 reference, and each one changes sprite width and height in place.
 */
using UnityEngine;

public class SpriteResizer : MonoBehaviour
{
    public SpriteRoot[] Sprites;
    public DeviceType TargetDevice;

    /// <summary>
    /// Sizes must match these pixel values exactly; there is no tolerance.
    /// </summary>
    private const int IPAD_WIDTH = 1024;
    private const int IPAD_HEIGHT = 768;
    private const int ANDROID_PHONE_WIDTH1 = 800;
    private const int ANDROID_PHONE_HEIGHT1 = 480;
    private const int ANDROID_PHONE_WIDTH2 = 854;
    private const int ANDROID_PHONE_HEIGHT2 = 480;
    private const int ANDROID_PHONE_WIDTH4 = 960;
    private const int ANDROID_PHONE_HEIGHT4 = 540;
    private const int ANDROID_PHONE_WIDTH3 = 1280;
    private const int ANDROID_PHONE_HEIGHT3_1 = 800;
    private const int ANDROID_PHONE_HEIGHT3_2 = 752;
    private const int ANDROID_PHONE_HEIGHT_4 = 720;
    private const int IPAD3_WIDTH = 2048;
    private const int IPAD3_HEIGHT = 1536;
    private const int PC_WIDTH1 = 640;
    private const int PC_HEIGHT1 = 480;
    private const int PC_WIDTH2 = 800;
    private const int PC_HEIGHT2 = 600;
    private const int PC_WIDTH3 = 1280;
    private const int PC_HEIGHT3 = 720;
    private const int PC_WIDTH4 = 1344;
    private const int PC_HEIGHT4 = 756;
    private const int PC_WIDTH5 = 1280;
    private const int PC_HEIGHT5 = 1024;
    private const int PC_WIDTH6 = 1600;
    private const int PC_HEIGHT6 = 900;
    private const int PC_WIDTH7 = 1680;
    private const int PC_HEIGHT7 = 1050;
    private const int PC_WIDTH8 = 1920;
    private const int PC_HEIGHT8 = 1080;
    private const int PC_WIDTH9 = 1024;
    private const int PC_HEIGHT9 = 768;

    private void Start()
    {
        // 1280x720 appears under both AndroidTablet and PC. Which method runs depends only on
        // TargetDevice.
        switch (TargetDevice)
        {
            case DeviceType.iPad:
                if (Screen.width == IPAD_WIDTH && Screen.height == IPAD_HEIGHT)
                {
                    SizeSprites();
                }
                else if (Screen.width == IPAD3_WIDTH && Screen.height == IPAD3_HEIGHT)
                {
                    SizeSpritesForIPAD3();
                }
                break;

            case DeviceType.AndroidPhone:
                if( (Screen.width == ANDROID_PHONE_WIDTH1 && Screen.height == ANDROID_PHONE_HEIGHT1) ||
                    (Screen.width == ANDROID_PHONE_WIDTH2 && Screen.height == ANDROID_PHONE_HEIGHT2) ||
                    (Screen.width == ANDROID_PHONE_WIDTH4 && Screen.height == ANDROID_PHONE_HEIGHT4)
                  )
                {
                    SizeSprites();
                }
                break;
            case DeviceType.AndroidTablet:
                if ((Screen.width == ANDROID_PHONE_WIDTH3 && Screen.height == ANDROID_PHONE_HEIGHT3_1) ||
                    (Screen.width == ANDROID_PHONE_WIDTH3 && Screen.height == ANDROID_PHONE_HEIGHT3_2) ||
                     (Screen.width == ANDROID_PHONE_WIDTH3 && Screen.height == ANDROID_PHONE_HEIGHT_4)
                  )
                {
                    SizeSprites();
                }
                break;
            case DeviceType.PC:
                if (Screen.width == PC_WIDTH1 && Screen.height == PC_HEIGHT1)
                {
                    SizeSpritesForPCLowResolution();
                }
                else if (Screen.width == PC_WIDTH2 && Screen.height == PC_HEIGHT2)
                {
                    SizeSpritesForPCResolution();
                }
                else if (Screen.width == PC_WIDTH9 && Screen.height == PC_HEIGHT9)
                {
                    SizeSpritesForPCStandardResolution();
                }
                else if ((Screen.width == PC_WIDTH3 && Screen.height == PC_HEIGHT3) ||
                         (Screen.width == PC_WIDTH4 && Screen.height == PC_HEIGHT4) ||
                         (Screen.width == PC_WIDTH5 && Screen.height == PC_HEIGHT5) ||
                         (Screen.width == PC_WIDTH6 && Screen.height == PC_HEIGHT6) ||
                         (Screen.width == PC_WIDTH7 && Screen.height == PC_HEIGHT7) ||
                         (Screen.width == PC_WIDTH8 && Screen.height == PC_HEIGHT8) )
                {
                    SizeSprites();
                }
                break;
        }
    }

    private void Update()
    {

    }

    /// <summary>
    /// Adds the factor, so at 480 high (factor -0.25) a 100-unit sprite shrinks to 75. SizeSprites
    /// enlarges it at the same height.
    /// </summary>
    private void SizeSpritesForPCLowResolution()
    {
        float scaleFactor = Screen.height / 640.0f - 1;

        foreach (SpriteRoot sprite in Sprites)
        {
            sprite.width += sprite.width * scaleFactor;
            sprite.height += sprite.height * scaleFactor;
        }
    }

    /// <summary>
    /// Subtracts the factor. At 480 high a 100-unit sprite becomes 125; at 768 (factor 0.2) it
    /// becomes 80; at 1080 (factor 0.6875) it becomes 31.25.
    /// </summary>
    private void SizeSprites()
    {
        float scaleFactor = Screen.height / 640.0f - 1;

        foreach (SpriteRoot sprite in Sprites)
        {
            sprite.width -= sprite.width * scaleFactor;
            sprite.height -= sprite.height * scaleFactor;
        }
    }

    private void SizeSpritesForPCResolution()
    {
        // Width and height scale separately. At 800x600 the factors are about -0.167 and -0.0625,
        // so 100x100 becomes about 83.3x93.75.
        float widthScaleFactor = Screen.width / 960.0f - 1;
        float heightScaleFactor = Screen.height / 640.0f - 1;

        foreach (SpriteRoot sprite in Sprites)
        {
            sprite.width += sprite.width * widthScaleFactor;
            sprite.height += sprite.height * heightScaleFactor;
        }
    }

    private void SizeSpritesForIPAD3()
    {
        // Fixed factor: each side shrinks by about 20%, so 100 becomes about 80.
        float scaleFactor = 0.20000005f;

        foreach (SpriteRoot sprite in Sprites)
        {
            sprite.width -= sprite.width * scaleFactor;
            sprite.height -= sprite.height * scaleFactor;
        }
    }

    private void SizeSpritesForPCStandardResolution()
    {
        // At 1024 wide the factor is about -0.0667, so 100 becomes about 93.3.
        float scaleFactor = (1.0f - Screen.width / 960.0f);
        foreach (SpriteRoot sprite in Sprites)
        {
            sprite.width += sprite.width * scaleFactor;
            sprite.height += sprite.height * scaleFactor;
        }
    }

}
