using System.Diagnostics;
using UnityEngine;

namespace FenbeTor
{
    /// <summary>
    /// LogMan.cs
    /// <para>Description : A log wrapper class, exclude the logs from the final build.</para>
    /// </summary>
    public class LogMan : MonoBehaviour
    {
        #region Public Methods


        /// <summary>
        /// This method is only compiled in editor mode.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void Log(object msg)
        {
            // Because of the Conditional attribute, calls outside the editor are removed at
            // compile time, including evaluation of the argument, so msg must not rely on side
            // effects.
            UnityEngine.Debug.Log(msg);
        }


        /// <summary>
        /// This method is only compiled in editor mode.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void LogWarning(object msg)
        {
            UnityEngine.Debug.LogWarning(msg);
        }

        #endregion
    }
}
