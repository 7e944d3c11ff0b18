using UnityEngine;


namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Passes shared by the image effects.
    /// </summary>
    public class ImageEffects {
        /// <summary>
        /// Puts the twist (angle in degrees, center and radius in viewport units) on the material and
        /// renders source to destination through it.
        /// </summary>
        public static void RenderDistortion (Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius) {
            material.SetFloat ("_Angle", angle);
            material.SetVector ("_Center", new Vector4 (center.x, center.y, 0, 0));
            material.SetVector ("_Radius", new Vector4 (radius.x, radius.y, 0, 0));
            Graphics.Blit (source, destination, material);
        }
    }
}
