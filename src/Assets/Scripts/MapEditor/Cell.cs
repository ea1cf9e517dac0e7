/*
 * Holds one grid cell: its row, column and centre, and a visualizer tile that selection colours
 * green and deselection colours white. A tile given to the cell is moved to the centre with no
 * rotation, and swapping destroys the previous tile first.
 */
using UnityEngine;

namespace PriveTo
{
    public class Cell
    {

        public int Row;
        public int Column;
        public bool IsSelected;
        public Tile TileObject;

        private Vector2 mCenter;
        private Tile mVisualizer;

        public Cell(int row, int column, Vector2 center, Tile visualizer)
        {
            Row = row;
            Column = column;
            mCenter = center;
            mVisualizer = visualizer;
        }

        public void OnSelect()
        {
            IsSelected = true;
            mVisualizer.ChangeRendererColor(Color.green);
        }

        public void OnDeselect()
        {
            IsSelected = false;
            mVisualizer.ChangeRendererColor(Color.white);
        }

        public void SetTileObject(Tile tile)
        {
            TileObject = tile;
            ResetTransformOfTileObject();
        }

        public void SwapTileObject(Tile tile)
        {
            if (TileObject != null)
            {
                Object.Destroy(TileObject.gameObject);
            }

            // The new tile is placed even when the cell held none.
            SetTileObject(tile);
        }

        public void ResetTransformOfTileObject()
        {
            // TileObject must be set; with none this throws a NullReferenceException.
            TileObject.transform.position = mCenter;
            TileObject.transform.rotation = Quaternion.identity;
        }

    }
}
