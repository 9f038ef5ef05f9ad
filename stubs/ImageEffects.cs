// Stand-in for the two camera image effects that the game's scripts look up (NoiseEffect,
// ColorCorrectionCurves): empty components, as nothing is drawn here. Written from the scripts' calls.
using UnityEngine;

/// <summary>Film-grain image effect; the scripts only find it on the camera. Draws nothing.</summary>
public class NoiseEffect : MonoBehaviour
{
}

/// <summary>Colour-curves image effect; the scripts only find it on the camera. Draws nothing.</summary>
public class ColorCorrectionCurves : MonoBehaviour
{
}
