/*
 * Turns the start of the first touch into a 2D raycast and routes the result. Every collider hit
 * gets OnHit on its IRaycastHit component, and if nothing is hit every registered listener gets
 * OnNoHit. Touches over UI elements are ignored.
 */
using GalriLor;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FenbeTor
{
    public class RayCastSystem : MonoBehaviour
    {
        public static RayCastSystem Instance;

        public Camera MainCamera;

        public List<IRaycastHit> NoHitRegisterds;

        private void Awake()
        {
            Instance = this;

            if (MainCamera == null)
            {
                MainCamera = Camera.main;
            }

            NoHitRegisterds = new List<IRaycastHit>();
        }

        private void Update()
        {
            if (Input.touches.Length > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    FireRay();
                }
            }
        }

        void FireRay()
        {
            // Keeps UI taps from passing through to the world, so a tap on a button does not reach
            // the towers behind it.
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return;
            }

            Ray ray = MainCamera.ScreenPointToRay(Input.mousePosition);
            // Bitmask that selects layers 8 and 11 only.
            int layerMask = (1 << 8) | (1 << 11);

            RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction, 500, layerMask);

            if (hits.Length == 0)
            {
                // Listeners are called in registration order, and one registered twice is called
                // twice.
                for (int i = 0; i < NoHitRegisterds.Count; i++)
                {
                    NoHitRegisterds[i].OnNoHit();
                }
            }

            for (int i = 0; i < hits.Length; i++)
            {
                Debug.Log(hits[i].collider.name);
                // Each collider on the two layers is expected to carry an IRaycastHit component.
                // Every hit along the ray is notified, not just the nearest.
                hits[i].collider.GetComponent<IRaycastHit>().OnHit();
            }
        }

        public void RegisterAnyNoHitRay(IRaycastHit iRaycastHit)
        {
            if (NoHitRegisterds == null)
            {
                NoHitRegisterds = new List<IRaycastHit>();
            }

            NoHitRegisterds.Add(iRaycastHit);
        }
    }
}
