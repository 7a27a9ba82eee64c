// Stand-in for ProCamera2D's camera shake (Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake):
// it records the preset last asked for and whether it is shaking; no camera moves.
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

        public bool isShaking { get; private set; }
        public int lastPreset { get; private set; } = -1;

        public void ShakeUsingPreset(int index) { lastPreset = index; isShaking = true; }
        public void StopShaking() { isShaking = false; }
    }
}
