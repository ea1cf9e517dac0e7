/*
 * Lays out cells: for each column and row it computes the cell centre, clones the visualizer there
 * under the gizmo parent and stores a Cell at Cells[column, row]. From start (−3, −2) with 1-unit
 * cells, the first centre is (−2.5, −1.5), and a 6 by 4 grid ends at (3, 2).
 */
using UnityEngine;

namespace PriveTo
{
    public class Grid
    {

        public Cell[,] Cells;
        public int RowCount;
        public int ColoumnCount;
        public Vector2 EndOfGrid;

        public Grid(int rowCount, int columnCount, Vector2 start, float xSize, float ySize, Tile cellVisualizer, Transform gizmoParent)
        {

            RowCount = rowCount;
            ColoumnCount = columnCount;
            Cells = new Cell[columnCount, rowCount];

            for (int X = 0; X < columnCount; X++)
            {
                for (int Y = 0; Y < rowCount; Y++)
                {
                    Vector2 center = start + new Vector2((X + 0.5f) * xSize, (Y + 0.5f) * ySize);

                    Tile visualizer = Object.Instantiate(cellVisualizer, center, Quaternion.identity);

                    visualizer.transform.SetParent(gizmoParent);

                    Cells[X, Y] = new Cell(Y, X, center, visualizer);
                }
            }

            EndOfGrid = start + new Vector2(columnCount * xSize, rowCount * ySize);

        }

    }
}
