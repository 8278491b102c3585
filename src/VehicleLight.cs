/*
 * Makes a light flicker by setting its material's _Color to GlowColor times a glow factor every
 * frame, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VehicleLight : MonoBehaviour
{
    public float MinGlow = 0.2f;
    public float MaxGlow = 0.5f;
    public Color GlowColor = Color.white;
    public float BlinkSpeed = 5.0f;

    private Material _glowMaterial;
    private float _glowFactor;

    private void Start()
    {
        // This is the shared material, so the color change shows on every renderer that uses it.
        _glowMaterial = renderer.sharedMaterial;
    }

    private void Update()
    {
        float timeNow = Time.time;
        float randomNumber = Random.Range(2.0f, 5.0f);

        // A new random value r from 2 to 5 each frame gives (1-r)^3 between -64 and -1. For r = 4,
        // the sine times -27 spans -27 to 27, and the clamp then keeps the result between MinGlow
        // and MaxGlow.
        _glowFactor = Mathf.Sin((timeNow - Mathf.Sqrt(randomNumber)) * BlinkSpeed * 3.14f) * (1.0f - randomNumber) * (1.0f - randomNumber) * (1.0f - randomNumber);
        _glowFactor = Mathf.Clamp(_glowFactor, MinGlow, MaxGlow);

        _glowMaterial.SetColor("_Color", GlowColor * _glowFactor);
    }
}
