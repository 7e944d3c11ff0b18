/*
 * Returns smooth pseudo-random values by sampling one shared FractalNoise, created on first use,
 * at game time scaled by the given speed. GetVector3 samples each axis at a different offset, and
 * Get(float) scales time by a further 0.01.
 */
using UnityEngine;

public class SmoothRandom
{
    static FractalNoise s_Noise;

    public static Vector3 GetVector3(float speed)
    {
        float time = Time.time * 0.01f * speed;
        return new Vector3(Get().HybridMultifractal(time, 15.73f, 0), Get().HybridMultifractal(time, 63.94f, 0), Get().HybridMultifractal(time, 0.2f, 0));
    }

    public static float Get(float speed)
    {
        float time = Time.time * 0.01f * speed;
        return Get().HybridMultifractal(time * 0.01f, 15.7f, 0.65f);
    }

    static FractalNoise Get()
    {
        if (s_Noise == null)
        {

            s_Noise = new FractalNoise(1.27f, 2.04f, 8.36f);
        }

        return s_Noise;
    }
}
