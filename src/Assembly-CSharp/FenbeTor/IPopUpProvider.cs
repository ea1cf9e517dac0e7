/*
 * Declares a provider's flag and position, plus dialog-result and pop-up-id callbacks.
 */
using UnityEngine;

namespace FenbeTor
{
    public interface IPopUpProvider
    {
        bool SelfDeactive { get; }

        Vector3 ProviderPosition { get; }

        void OnDialogResult(bool result);

        void OnPopUpClicked(int popUpId);
    }
}
