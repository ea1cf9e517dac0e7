/*
 * Contract for a sprite-sorting participant: its transform, shift, dynamic flag and registration
 * with a manager.
 */
using UnityEngine;

namespace GalriLor
{
    public interface ISpriteSorter
    {
        bool IsDynamic { get; }

        Transform TargetTransform { get; }

        float ShiftAmount { get; }

        void RegisterToManager();

        void RemoveFromManager();
    }
}
