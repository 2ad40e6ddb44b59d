/*
 * On start, sets a full-screen resolution of Width by Height, which is 1280 by 720 unless changed
 * in the inspector.
 */
using UnityEngine;

namespace Ru.Mirefen.VRPlatformSwitcher
{
    public class CardboardResolutionSetter : MonoBehaviour
    {
        public int Width = 1280;
        public int Height = 720;
        // Use this for initialization
        private void Start()
        {
            Screen.SetResolution(Width, Height, true);
        }
    }
}
