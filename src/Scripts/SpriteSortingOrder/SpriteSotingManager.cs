/*
 * Keeps a scene-wide Instance that sorters register with, and rewrites each registered transform's
 * z from its y. Static sorters get their depth once at registration, and dynamic ones are
 * recomputed every frame in Update. Nothing is registered while EnableSorting is off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalriLor
{
    public class SpriteSotingManager : MonoBehaviour
    {
        public static SpriteSotingManager Instance;

        public bool EnableSorting;
        public float YMax;
        public float YMin;
        public float Zmin;

        public List<ISpriteSorter> Statics;
        public List<ISpriteSorter> Dynamics;

        private WaitForSeconds waitTime = new WaitForSeconds(0.5f);

        private void Awake()
        {
            // Sorters register from their Start, which Unity runs after the Awake of objects
            // loaded with the scene, so Instance and both lists exist by then.
            Instance = this;

            Statics = new List<ISpriteSorter>();
            Dynamics = new List<ISpriteSorter>();
        }

        public void RegisterSpriteSorter(ISpriteSorter target)
        {
            if (!EnableSorting)
            {
                return;
            }

            if (target.IsDynamic)
            {
                Dynamics.Add(target);
            }
            else
            {
                Statics.Add(target);
                // Statics are sorted only here, so a static object that moves later keeps its old
                // depth.
                Sort(target);
            }

            Debug.Log("registered");
        }

        private void Update()
        {
            if(Dynamics.Count > 0)
            {
                SortDynamics();
            }
        }

        private void SortDynamics()
        {
            for (int i = Dynamics.Count - 1; i >= 0; i--)
            {
                var currentDynamic = Dynamics[i];

                // Skips null entries and sorters whose IsDynamic was switched off after they
                // registered.
                if (currentDynamic != null && currentDynamic.IsDynamic)
                {
                    Sort(currentDynamic);
                }
            }
        }

        private void Sort(ISpriteSorter target)
        {
            var targetPos = target.TargetTransform.position;
            // Depth grows with height: y = 2 with ShiftAmount 0.5 gives z = 2 × 10 + 100 + 0.5 =
            // 120.5, and y = 3 gives 130.5.
            targetPos.z = targetPos.y * 10f + 100f + target.ShiftAmount;
            target.TargetTransform.position = targetPos;
        }

        public void Remove(ISpriteSorter target)
        {
            Dynamics.Remove(target);
        }
    }
}
