// Stand-in for the SplineTrailRenderer plug-in: records the path its transform moves along; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class SplineTrailRenderer : MonoBehaviour
{
    /// <summary>
    /// The points of the trail, in the order they were reached.
    /// </summary>
    [System.Serializable]
    public class Spline
    {
        public List<Vector3> points = new List<Vector3>();

        public float Length()
        {
            float length = 0;
            for (int i = 1; i < points.Count; i++)
            {
                length += Vector3.Distance(points[i - 1], points[i]);
            }
            return length;
        }
    }

    public float maxLength = 500;
    public Spline spline = new Spline();

    void Update()
    {
        Vector3 pos = transform.position;
        if (spline.points.Count == 0 || spline.points[spline.points.Count - 1] != pos)
        {
            spline.points.Add(pos);
        }
    }

    public void Clear()
    {
        spline.points.Clear();
    }
}
