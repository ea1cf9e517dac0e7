/*
 * Builds a grid of cells on start and turns mouse clicks into cell selections. Each frame, Update
 * reads which key is held and sends a left click, as a world point, to single, toggle, row or
 * column selection; Escape clears the selection. Each path checks the point against the grid
 * bounds, maps it to a cell with GetCell and records it through SelectCell, which keeps
 * SelectedCells, SelectedCell and selectedcellcount in step. Start calls CreateGrid first because
 * every lookup reads CurrentGrid.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriveTo
{
    public class GridSystem : MonoBehaviour
    {

        public Tile CellVisualizer;
        public Transform GridParent;
        public Transform GizmoParent;

        [Header("Grid")]
        public Grid CurrentGrid;

        /// <summary>
        /// CreateGrid reads these once. StartPoint is the grid's minimum corner for both GetCell
        /// and the bounds check.
        /// </summary>
        public int ColumnCount;
        public int RowCount;
        public Transform StartPoint;
        public Vector2 EndPoint;
        public float XSize;
        public float YSize;

        /// <summary>
        /// Holds the last cell selected; removing cells from the selection does not clear it.
        /// </summary>
        public Cell SelectedCell;
        public List<Cell> SelectedCells = new List<Cell>();

        /// <summary>
        /// Mirrors SelectedCells.Count and is refreshed after every add, remove or clear.
        /// </summary>
        public int selectedcellcount = 0;

        // Use this for initialization
        void Start()
        {
            CreateGrid();
        }

        // Update is called once per frame
        void Update()
        {

            // Keys are checked in order: Ctrl or Command toggles one cell, then R selects a row,
            // then C selects a column, and a plain click replaces the selection with one cell.
            if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.LeftControl))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    MultipleSelection(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                }
            }
            else if (Input.GetKey(KeyCode.R))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    SelectRow(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                }

            }
            else if (Input.GetKey(KeyCode.C))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    SelectColoumn(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    SelectTargetCell(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                }
            }


            // This check sits outside the click branches, so Escape clears the selection even in a
            // frame that also has a click.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                DeselectAll();
            }

        }

        public void CreateGrid()
        {

            CurrentGrid = new Grid(RowCount, ColumnCount, StartPoint.position, XSize, YSize, CellVisualizer, GizmoParent);

            EndPoint = CurrentGrid.EndOfGrid;

        }

        /// <summary>
        /// Divides the offset from StartPoint by the cell size and truncates toward zero. Example:
        /// with the start at (0,0) and cells of size 1, the point (2.7, 1.2) gives column 2, row 1,
        /// so Cells[2,1]; the array is indexed column first.
        /// </summary>
        Cell GetCell(Vector2 pos)
        {

            Vector2 offset = pos - (Vector2)StartPoint.position;

            float column = offset.x / XSize;
            float row = offset.y / YSize;

            column = offset.x > 0f ? Mathf.Floor(column) : Mathf.Ceil(column);
            row = offset.y > 0f ? Mathf.Floor(row) : Mathf.Ceil(row);

            Debug.Log(offset + " " + column + " " + row);

            return CurrentGrid.Cells[(int)column, (int)row];

        }

        /// <summary>
        /// All four bounds are strict, so a point exactly on StartPoint or EndOfGrid counts as
        /// outside.
        /// </summary>
        bool PointIsInGridBoundary(Vector2 pos)
        {

            if (pos.x > StartPoint.transform.position.x && pos.x < CurrentGrid.EndOfGrid.x)
            {

                if (pos.y > StartPoint.transform.position.y && pos.y < CurrentGrid.EndOfGrid.y)
                {
                    return true;
                }

            }

            return false;

        }

        /// <summary>
        /// Unlike the selection methods, this indexes the cell array with no bounds check.
        /// </summary>
        public Cell GetCellObject(Vector3 input)
        {
            return GetCell(input);
        }

        /// <summary>
        /// The bounds check comes before DeselectAll, so a click outside the grid keeps the current
        /// selection.
        /// </summary>
        public void SelectTargetCell(Vector2 pos)
        {

            if (!PointIsInGridBoundary(pos))
            {
                return;
            }

            DeselectAll();

            if (!PointIsInGridBoundary(pos))
            {
                Debug.LogWarning("Not in grid boundary !!!");
                return;
            }

            Cell Currcell = GetCell(pos);

            SelectCell(Currcell);

        }

        /// <summary>
        /// Adds the cell without checking for duplicates, so callers either clear the selection
        /// first or, like MultipleSelection, call it only for unselected cells.
        /// </summary>
        void SelectCell(Cell cell)
        {

            cell.OnSelect();

            SelectedCell = cell;

            SelectedCells.Add(cell);

            selectedcellcount = SelectedCells.Count;

        }

        void MultipleSelection(Vector2 pos)
        {

            if (!PointIsInGridBoundary(pos))
            {
                Debug.LogWarning("Not in grid boundary !!!");
                return;
            }

            Cell Currcell = GetCell(pos);

            if (Currcell.IsSelected)
            {
                DeselectCell(Currcell);
            }
            else
            {
                SelectCell(Currcell);
            }

        }

        void SelectCell(Vector2 pos)
        {

            if (!PointIsInGridBoundary(pos))
            {
                Debug.LogWarning("Not in grid boundary !!!");
                return;
            }

            Cell Currcell = GetCell(pos);

            Currcell.OnSelect();

            SelectedCell = Currcell;

            SelectedCells.Add(Currcell);

            selectedcellcount = SelectedCells.Count;

        }

        void DeselectCell(Cell cell)
        {
            cell.OnDeselect();
            SelectedCells.Remove(cell);
            selectedcellcount = SelectedCells.Count;
        }

        /// <summary>
        /// Clears the selection before the bounds check, then selects every column at the clicked
        /// cell's row.
        /// </summary>
        public void SelectRow(Vector2 pos)
        {

            DeselectAll();

            if (!PointIsInGridBoundary(pos))
            {
                Debug.LogWarning("Not in grid boundary !!!");
                return;
            }

            int selectedrow = GetCell(pos).Row;

            for (int X = 0; X < CurrentGrid.ColoumnCount; X++)
            {
                SelectCell(CurrentGrid.Cells[X, selectedrow]);
            }


        }

        /// <summary>
        /// Selects every cell row by row; the first array index is the column, hence Cells[Y, X].
        /// </summary>
        public void SelectAllColoumn()
        {

            DeselectAll();

            for (int X = 0; X < CurrentGrid.RowCount; X++)
            {
                for (int Y = 0; Y < CurrentGrid.ColoumnCount; Y++)
                {
                    SelectCell(CurrentGrid.Cells[Y, X]);
                }
            }


        }

        public void SelectColoumn(Vector2 pos)
        {

            DeselectAll();

            if (!PointIsInGridBoundary(pos))
            {
                Debug.LogWarning("Not in grid boundary !!!");
                return;
            }

            int selectedcoloumn = GetCell(pos).Column;

            for (int X = 0; X < CurrentGrid.RowCount; X++)
            {
                SelectCell(CurrentGrid.Cells[selectedcoloumn, X]);
            }


        }

        void DeselectAll()
        {

            for (int X = 0; X < SelectedCells.Count; X++)
            {
                SelectedCells[X].OnDeselect();
            }

            SelectedCells.Clear();
            selectedcellcount = SelectedCells.Count;

        }

        public void OnCellSelected(Cell cell)
        {

        }

        /// <summary>
        /// Places a new copy of the tile on every cell, using the array's own column and row sizes,
        /// and parents each copy under GridParent.
        /// </summary>
        public void SetCellTiles(Tile tp)
        {

            Cell cell;

            Cell[,] grids = CurrentGrid.Cells;

            int Width = grids.GetLength(0);

            int Height = grids.GetLength(1);

            for (int X = 0; X < Width; X++)
            {
                for (int Y = 0; Y < Height; Y++)
                {

                    cell = grids[X, Y];

                    Tile temptile = Instantiate(tp);

                    temptile.transform.SetParent(GridParent);

                    cell.SetTileObject(temptile);

                }
            }

        }

    }
}
