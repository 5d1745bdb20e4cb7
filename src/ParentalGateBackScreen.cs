/*
 * Tints its renderer's material with the configured parental gate back-screen color on Awake, but
 * only when the shader has a _Color property.
 */
using UnityEngine;

[DisallowMultipleComponent, RequireComponent(typeof(Renderer))]
public class ParentalGateBackScreen : MonoBehaviour
{
    private void Awake()
    {
        var renderer = GetComponent<Renderer>();
        if (renderer != null && renderer.material.HasProperty("_Color"))
        {
            renderer.material.color = AppSettings.instance.effect.parentalGateBackScreen.color;
        }
    }
}
