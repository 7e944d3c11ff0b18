/*
 * Post-process image effect that hands each rendered frame, with its twist angle, center and
 * radius, to a shared distortion routine that writes the vortex result to the destination.
 */
using UnityEngine;


namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [AddComponentMenu ("Image Effects/Displacement/Vortex")]
    public class Vortex : ImageEffectBase {
        public Vector2 radius = new Vector2(0.4f, 0.4f);
        public float angle = 50;
        public Vector2 center = new Vector2(0.5f, 0.5f);
        void OnRenderImage (RenderTexture source, RenderTexture destination) {
            ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
        }
    }
}
