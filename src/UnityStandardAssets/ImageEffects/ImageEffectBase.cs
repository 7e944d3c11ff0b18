using UnityEngine;


namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Base of the camera's image effects: the shader an effect renders with, and the material
    /// made from it the first time the effect asks for it.
    /// </summary>
    public class ImageEffectBase : MonoBehaviour {
        public Shader shader;

        private Material _material;

        protected Material material {
            get {
                if (_material == null) {
                    _material = new Material (shader);
                }
                return _material;
            }
        }
    }
}
