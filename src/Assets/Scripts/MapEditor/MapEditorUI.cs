/*
 * Builds the editor's tile palette by cloning a hidden template item under TileItemParent for each
 * tile passed in and keeping the clones in TileItems. Pressing Escape walks that list and forces
 * every item to deselect, which also clears the manager's selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PriveTo
{
    public class MapEditorUI : MonoBehaviour
    {

        public static MapEditorUI Instance;

        public RectTransform TileItemParent;

        public TileItemUI TileItemUIPrefab;

        public List<TileItemUI> TileItems;

        // Use this for initialization
        void Awake()
        {
            Instance = this;
            TileItems = new List<TileItemUI>();
            // The template is hidden so only its clones appear in the palette.
            TileItemUIPrefab.gameObject.SetActive(false);
        }

        public void CreateTileItem(Tile tile)
        {

            TileItemUI item = Instantiate(TileItemUIPrefab);
            item.gameObject.SetActive(true);
            item.transform.SetParent(TileItemParent);
            item.Init(tile);
            // Reset after reparenting, because SetParent keeps the world scale and would otherwise
            // change the item's local scale under the UI parent.
            item.transform.localScale = Vector3.one;

            TileItems.Add(item);

        }

        public void DeselectAllItems()
        {

            for (int X = 0; X < TileItems.Count; X++)
            {
                TileItems[X].ForceToDeselect();
            } 

        }
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                DeselectAllItems();
            }
        }
    }
}
