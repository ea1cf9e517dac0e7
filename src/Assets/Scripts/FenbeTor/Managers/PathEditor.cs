/*
 * Draws a path in the Scene view and, on every gizmo draw, rebuilds Points from this object's
 * child transforms in hierarchy order, leaving out the object itself; MapManager.BuildRow later
 * reads that list. Lines join consecutive points, and a small wire sphere marks each point after
 * the first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenbeTor
{
    public class PathEditor : MonoBehaviour
    {
        public Color RayColor;
        public List<Transform> Points = new List<Transform>();
        public Transform[] ChildTransforms;

        void OnDrawGizmos()
        {
            Gizmos.color = RayColor;

            ChildTransforms = GetComponentsInChildren<Transform>();

            Points.Clear();

            foreach (Transform point in ChildTransforms)
            {
                if (point != transform)
                {
                    Points.Add(point);
                }
            }

            Points.Remove(transform);

            for (int i = 0; i < Points.Count; i++)
            {
                Vector3 pos = Points[i].position;

                if (i > 0)
                {
                    Vector3 pos2 = Points[i - 1].position;

                    Gizmos.DrawLine(pos2, pos);
                    Gizmos.DrawWireSphere(pos, 0.1f);
                }
            }
        }
    }
}
