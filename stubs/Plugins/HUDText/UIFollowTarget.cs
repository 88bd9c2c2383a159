// Stand-in for the HUD Text plug-in's follower: holds the transform that the object follows.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
}
