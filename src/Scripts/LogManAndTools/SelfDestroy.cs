using UnityEngine;

namespace FenbeTor
{
    /// <summary>
    /// SelfDestroy.cs
    /// <para>Description : Helper class to kill the objects with given lifetime.</para>
    /// </summary>

    public class SelfDestroy : MonoBehaviour
    {
        #region Public Fields

        public float LifeTime;

        #endregion

        #region Unity LifeCycle

        private void Awake()
        {
            DestroyObject();
        }

        #endregion

        #region Private Methods

        private void DestroyObject()
        {
            Object.Destroy(this.gameObject, LifeTime);
        }
        #endregion
    }
}
