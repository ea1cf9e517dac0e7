/*
 * Owns a fixed set of world-space pop-ups, shows them at a world position and fills them from info
 * objects. Start gives each pop-up its array index as Id. A click returns that index here, and it
 * is passed on to WorldSpacePopUpManager.Instance.
 */
using UnityEngine;

namespace FenbeTor
{
    public class WorldSpacePopUpController : MonoBehaviour
    {
        public WorldSpacePopUp[] CurrentPopUps;
        public Transform PopupParentTransform;

        private void Start()
        {
            for (int i = 0; i < CurrentPopUps.Length; i++)
            {
                CurrentPopUps[i].Init(i, this);
            }
        }

        private void InitGameObjectProperties(Vector3 worldPosition)
        {
            // The position only moves when the pop-up opens. A Show call while it is visible
            // refreshes the content in place.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                PopupParentTransform.position = worldPosition;
            }
        }

        public void ShowWorldSpacePopUp(WorldSpacePopUpInfo info, Vector3 worldPosition)
        {
            InitGameObjectProperties(worldPosition);
            CurrentPopUps[0].SetPopUp(info);
        }

        public void ShowWorldSpacePopUps(WorldSpacePopUpInfo[] popUpInfos, Vector3 worldPosition)
        {
            InitGameObjectProperties(worldPosition);

            // Info i fills pop-up i, so popUpInfos must not be longer than CurrentPopUps. Extra
            // pop-ups keep their earlier contents.
            for (int i = 0; i < popUpInfos.Length; i++)
            {
                CurrentPopUps[i].SetPopUp(popUpInfos[i]);
            }
        }

        public void PopUpClicked(int popUpId)
        {
            WorldSpacePopUpManager.Instance.OnPopUpClicked(popUpId);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
