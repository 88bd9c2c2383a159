// Stand-in for the PerlinShake camera-shake script: counts the shakes asked for; the camera does not move.
using UnityEngine;

public class PerlinShake : MonoBehaviour
{
    /// <summary>
    /// How many times PlayShake was called.
    /// </summary>
    public int playCount = 0;

    public void PlayShake()
    {
        playCount++;
    }
}
