/*
 * Exposes the most recently awakened controller through a static Instance field.
 */
using GalriLor;
using Facebook.Unity;
using UnityEngine;

namespace FenbeTor
{
    public class GlobalGameController : MonoBehaviour
    {
        public static GlobalGameController Instance;

        void Awake()
        {
            Instance = this;
        }
    }
}
