// Stand-in for the HUD Text plug-in's root marker: the object it is on becomes HUDRoot.go.
using UnityEngine;

public class HUDRoot : MonoBehaviour
{
    public static GameObject go;

    void Awake()
    {
        go = gameObject;
    }

    void OnDestroy()
    {
        if (go == gameObject)
        {
            go = null;
        }
    }
}
