/*
 * A palette button that toggles on click between selected (cyan background) and unselected
 * (white). It reports each change to TileMapManager, whose SelectedTiles list mirrors the selected
 * items.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PriveTo
{
    public class TileItemUI : MonoBehaviour
    {

        public bool IsSelected;
        public Image Bg;
        public Image TileIcon;
        public Text TileName;

        public Tile RefTile;

        public void Init(Tile refTile)
        {

            // Reads through the tile's CurrentSpriteRenderer, so that field must already be set
            // when Init runs.
            TileIcon.sprite = refTile.CurrentSpriteRenderer.sprite;
            TileName.text = refTile.TileName;
            RefTile = refTile;

        }

        public void OnClick()
        {

            if (IsSelected)
            {
                IsSelected = false;
                Bg.color = Color.white;
                TileMapManager.Instance.OnDeselectTile(RefTile);
            }
            else
            {
                IsSelected = true;
                Bg.color = Color.cyan;
                TileMapManager.Instance.OnSelectTile(RefTile);
            }

        }

        public void ForceToDeselect()
        {

            // Skips unselected items so OnDeselectTile is not called for a tile this item never
            // added.
            if (!IsSelected)
            {
                return;
            }



            IsSelected = false;
            Bg.color = Color.white;
            TileMapManager.Instance.OnDeselectTile(RefTile);

        }


    }
}
