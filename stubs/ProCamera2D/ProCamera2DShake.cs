// Stand-in for ProCamera2D's camera shake (Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake):
// there is no camera to move, so a shake asked for does nothing.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DShake : MonoBehaviour
    {
        private static ProCamera2DShake s_Instance;

        /// <summary>The scene's shake component, made on a new object when there is none.</summary>
        public static ProCamera2DShake Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType<ProCamera2DShake>();
                    if (s_Instance == null) s_Instance = new GameObject("ProCamera2DShake").AddComponent<ProCamera2DShake>();
                }
                return s_Instance;
            }
        }

        public void ShakeUsingPreset(int index) { }
        public void StopShaking() { }
    }
}
