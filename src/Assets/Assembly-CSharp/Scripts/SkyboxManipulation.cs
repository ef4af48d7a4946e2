/*
 * Every frame while keepChanging is true, swings the Skybox material's _SkyTint between ColA and
 * ColB along a sine wave.
 */
using UnityEngine;

public class SkyboxManipulation : MonoBehaviour
{
    public Material Skybox;
    public float freq = 1.7f;
    public Color ColA;
    public Color ColB;
    public bool keepChanging = true;

    // Update is called once per frame
    void Update()
    {
        if (keepChanging)
        {
            Color col;
            // Shifts the sine from -1..1 into 0..1, so a sine of 0 blends halfway; at freq 1.7 one
            // full cycle takes about 3.7 seconds.
            float t = (Mathf.Sin(Time.time * freq) + 1.0f) * 0.5f;
            col = Color.Lerp(ColA, ColB, t);
            Skybox.SetColor("_SkyTint", col);
        }
    }
}
