/*
 * Builds two enemy paths, left and right, as chains of WayPoint nodes from the child transforms
 * that two PathEditor components collect, and numbers the tower build spots. Awake sets the static
 * Instance, links both paths, then gives each TowerPoint its list index as Id, so other code can
 * reach this object and walk the paths once Awake has run. Movement code asks for a row's first
 * node, follows NextWaypoint links, and checks start or exit against the ends of that row's list.
 * Tower build requests are passed on to CoreGameController.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenbeTor
{
    public class MapManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so only the last MapManager to wake is kept.
        /// </summary>
        public static MapManager Instance;

        public List<TowerPoint> TowerPoints;

        public PathEditor LeftPathEditor;
        public PathEditor RightPathEditor;

        public List<Transform> WaypointTransforms;

        public List<Transform> LeftWaypointTransforms;
        public List<WayPoint> LeftWaypoints;

        public List<Transform> RightWaypointTransforms;
        public List<WayPoint> RightWaypoints;

        /// <summary>
        /// Both rows share these fields, and BuildRow overwrites them on each call. After Awake
        /// they hold the right row's ends, because the right row is built second.
        /// </summary>
        public WayPoint StartWayPoint;
        public WayPoint ExitWayPoint;
        public Transform RunAwayPoint;

        private void Awake()
        {
            Instance = this;
            InitializeWaypoints();
            InitializeTowerPoints();
        }

        private void Start()
        {
        }

        private void InitializeTowerPoints()
        {
            // Id equals the list index, which DisableTowerPoint uses to find the point again; a
            // three-point list gets Ids 0, 1 and 2.
            for (int i = 0; i < TowerPoints.Count; i++)
            {
                TowerPoints[i].Id = i;
            }
        }

        public void DisableTowerPoint(int id)
        {
            TowerPoints[id].DisableTowerPoint();
        }

        public void OnBuildTower(TowerPoint tP, TowerType tType)
        {
            CoreGameController.Instance.BuildTower(tP, tType);
        }

        void InitializeWaypoints()
        {
            LeftWaypoints = BuildRow(LeftPathEditor);
            RightWaypoints = BuildRow(RightPathEditor);
        }

        /// <summary>
        /// Creates one WayPoint per PathEditor point, copying each transform's position, then links
        /// neighbours both ways. For points A, B, C: A.Next=B, B.Prev=A, B.Next=C and C.Prev=B,
        /// while A has no previous and C no next. An empty path yields an empty list, and a single
        /// point is only recorded as StartWayPoint.
        /// </summary>
        public List<WayPoint> BuildRow(PathEditor pathEditor)
        {
            List<WayPoint> list = new List<WayPoint>();

            for (int i = 0; i < pathEditor.Points.Count; i++)
            {
                WayPoint wayPoint = new WayPoint(pathEditor.Points[i]);

                if (i == 0)
                {
                    StartWayPoint = wayPoint;
                }
                else if (i == pathEditor.Points.Count - 1)
                {
                    ExitWayPoint = wayPoint;
                }

                list.Add(wayPoint);
            }

            // Linking happens in a second loop because each node needs its successor to exist
            // already.
            for (int i = 0; i < list.Count; i++)
            {
                if (i != list.Count - 1)
                {
                    list[i].SetNextWaypoint(list[i + 1]);
                }
                if (i != 0)
                {
                    list[i].SetPreviousWaypoint(list[i - 1]);
                }
            }

            return list;
        }

        public WayPoint GetStartWayPoint(RowPosition rp)
        {
            // If the row's list is empty, indexing it throws ArgumentOutOfRangeException instead
            // of reaching the null return.
            switch (rp)
            {
                case RowPosition.Left:
                    return LeftWaypoints[0];

                case RowPosition.Right:
                    return RightWaypoints[0];

                default:
                    Debug.LogError("Start Waypoint couldn't be found.");
                    return null;
            }
        }

        public WayPoint GetNextWayPoint(WayPoint current)
        {
            return current.NextWaypoint;
        }

        /// <summary>
        /// Compares references, not positions, so only the exact node object at the end of this
        /// row's list counts as the exit.
        /// </summary>
        public bool CheckWaypointIsExit(WayPoint current, RowPosition rp)
        {
            switch (rp)
            {
                case RowPosition.Left:
                    return current == LeftWaypoints[LeftWaypoints.Count - 1];

                case RowPosition.Right:
                    return current == RightWaypoints[RightWaypoints.Count - 1];

                default:
                    Debug.LogError("End Waypoint couldn't be found.");
                    return false;
            }
        }

        public bool CheckWaypointIsStart(WayPoint current, RowPosition rp)
        {
            switch (rp)
            {
                case RowPosition.Left:
                    return current == LeftWaypoints[0];

                case RowPosition.Right:
                    return current == RightWaypoints[0];

                default:
                    Debug.LogError("End Waypoint couldn't be found.");
                    return false;
            }
        }
    }

    [System.Serializable]
    public class WayPoint
    {
        public Vector2 WayPointPosition;

        public WayPoint NextWaypoint;
        public WayPoint PreviousWayPoint;

        public WayPoint(Transform targetTransform)
        {
            WayPointPosition = targetTransform.position;
        }

        public void SetNextWaypoint(WayPoint next)
        {
            NextWaypoint = next;
        }

        public void SetPreviousWaypoint(WayPoint previous)
        {
            PreviousWayPoint = previous;
        }
    }
}
