/*
 * Returns the pivot's offset from this object: a pivot at (3,5,0) and an object at (1,1,0) give
 * (2,4).
 */
using UnityEngine;

namespace FenbeTor
{
    public class TowerPivotManipulator : MonoBehaviour
    {
        public Transform PivotTransform;

        public Vector2 GetPivot()
        {
            Vector2 pivotPoint = PivotTransform.position - transform.position;
            return pivotPoint;
        }
    }
}
