// Plain stand-ins for third-party Unity assets that the game's scripts switch on and off:
// Cromos and cakeslice outlines, Liquid Volume, Beautify, Amplify Motion and the Camera Filter
// Pack effects. Not those assets: nothing is drawn; each keeps the values the scripts set.
using UnityEngine;

namespace Cromos
{
    public class OutlineTarget : MonoBehaviour { }
}

namespace cakeslice
{
    public class Outline : MonoBehaviour { }
    public class OutlineEffect : MonoBehaviour { }
}

namespace LiquidVolumeFX
{
    public class LiquidVolume : MonoBehaviour
    {
        public Color liquidColor1 = Color.white;
    }
}

namespace BeautifyEffect
{
    public class Beautify : MonoBehaviour
    {
        static Beautify shared;
        /// <summary>The effect on the camera; made on first use when the scene has none.</summary>
        public static Beautify instance => shared != null ? shared : (shared = FindObjectOfType<Beautify>() ?? new GameObject("Beautify").AddComponent<Beautify>());
        public bool depthOfField = true;
    }
}

public class AmplifyMotionEffect : MonoBehaviour
{
    public float MotionScale = 1f;
}

public class CameraFilterPack_Glow_Glow_Color : MonoBehaviour { }
public class CameraFilterPack_Color_Contrast : MonoBehaviour { }
public class CameraFilterPack_Color_GrayScale : MonoBehaviour { }
public class CameraFilterPack_Blur_Radial : MonoBehaviour { }
public class CameraFilterPack_Color_RGB : MonoBehaviour { }
