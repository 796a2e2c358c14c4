using UnityEngine;

/// <summary>
/// Dims the Light on its object to nothing over fadeTime seconds once enabled.
/// Ep2CM enables it when the "Transport" conversation ends.
/// </summary>
public class Lightfading : MonoBehaviour
{
    public float fadeTime = 4;

    Light fadingLight;
    float startIntensity;

    private void OnEnable()
    {
        fadingLight = GetComponent<Light>();
        startIntensity = fadingLight.intensity;
    }

    void Update()
    {
        fadingLight.intensity = Mathf.Max(fadingLight.intensity - startIntensity * Time.deltaTime / fadeTime, 0);
    }
}
