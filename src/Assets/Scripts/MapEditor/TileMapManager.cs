/*
 * Owns the editor's tile selection and applies it to the grid. Start fills the palette from
 * CurrentTiles, and palette clicks then add or remove tiles in SelectedTiles in click order.
 * Keyboard input in Update fills the selected cells or the whole map with copies of those tiles,
 * and nudges, rotates or resets the tiles in CurrentGridSystem.SelectedCells. Start depends on
 * MapEditorUI.Instance being set in that component's Awake, which Unity runs before any Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriveTo
{
    public class TileMapManager : MonoBehaviour
    {
        public static TileMapManager Instance;

        public GridSystem CurrentGridSystem;

        [Header("Tiles")]
        public Tile GrassLight;
        public Tile GrassDark;
        public Tile Poison1;
        public Tile Poison2;
        public Tile DefaultTile;


        public List<Tile> CurrentTiles;
        public List<Tile> SelectedTiles;

        // Use this for initialization
        void Awake()
        {

            Instance = this;

            SelectedTiles = new List<Tile>();
        }

        void Start()
        {

            for (int X = 0; X < CurrentTiles.Count; X++)
            {
                MapEditorUI.Instance.CreateTileItem(CurrentTiles[X]);
            }

        }

        // Update is called once per frame
        void Update()
        {


            if (Input.GetKeyDown(KeyCode.Space))
            {
                FillMapWithPattern();
            }

            if (Input.GetKeyDown(KeyCode.Return))
            {
                FillMap();
            }



            if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D))
            {
                // Only the sign of the axis is used, so each key press moves the tiles by a fixed
                // step; Mathf.Sign returns 1 for a zero reading.
                OffsetTile(Mathf.Sign(Input.GetAxis("Horizontal")) * Vector2.right);
            }

            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.S))
            {
                OffsetTile(Mathf.Sign(Input.GetAxis("Vertical")) * Vector2.up);
            }

            // GetKey rather than GetKeyDown, so rotation continues for as long as E or Q is held.
            if (Input.GetKey(KeyCode.E))
            {
                RotateTile(1f);
            }

            if (Input.GetKey(KeyCode.Q))
            {
                RotateTile(-1f);
            }

            if (Input.GetKeyDown(KeyCode.F))
            {
                ResetTile();
            }

        }

        public void FillMap()
        {
            if (SelectedTiles.Count == 0)
            {
                // With nothing selected, the whole grid gets DefaultTile; otherwise every column
                // is selected and the pattern fill covers all of it.
                CurrentGridSystem.SetCellTiles(DefaultTile);
            }
            else
            {
                CurrentGridSystem.SelectAllColoumn();

                FillMapWithPattern();
            }

        }

        public void FillMapWithPattern()
        {

            if (SelectedTiles.Count == 0)
            {
                Debug.LogWarning("Select at list one tile item");
                return;
            }

            if (CurrentGridSystem.SelectedCells != null)
            {

                List<Cell> cells = CurrentGridSystem.SelectedCells;

                for (int X = 0; X < cells.Count; X++)
                {

                    int index = 0;

                    if (X != 0)
                    {
                        // Cycles through the selected tiles: with 3 selected and 5 cells, the
                        // cells get tiles 0, 1, 2, 0, 1. Cell 0 would also get index 0 from the
                        // modulo.
                        index = X % SelectedTiles.Count;
                    }

                    // Each cell gets its own instance; the selected tiles serve as templates and
                    // are never placed themselves.
                    Tile temptile = Instantiate(SelectedTiles[index]);

                    temptile.transform.SetParent(CurrentGridSystem.GridParent);

                    cells[X].SwapTileObject(temptile);

                }


            }


        }

        public void OnSelectTile(Tile tile)
        {
            SelectedTiles.Add(tile);
        }

        public void OnDeselectTile(Tile tile)
        {
            SelectedTiles.Remove(tile);
        }

        void OffsetTile(Vector2 input)
        {

            List<Cell> cells = CurrentGridSystem.SelectedCells;

            if (cells.Count > 0)
            {
                for (int X = 0; X < cells.Count; X++)
                {
                    // Moves each tile 0.1 world units along the given direction per key press.
                    cells[X].TileObject.transform.position += (Vector3)input * 0.1f;
                }
            }
        }


        public void RotateTile(float input)
        {

            List<Cell> cells = CurrentGridSystem.SelectedCells;

            if (cells.Count > 0)
            {
                for (int X = 0; X < cells.Count; X++)
                {
                    // Turns at 30 degrees per second about the Z axis, scaled by frame time.
                    cells[X].TileObject.transform.Rotate(Vector3.forward * input * 30f * Time.deltaTime);
                }
            }
        }

        void ResetTile()
        {
            List<Cell> cells = CurrentGridSystem.SelectedCells;

            if (cells.Count > 0)
            {
                for (int X = 0; X < cells.Count; X++)
                {
                    cells[X].ResetTransformOfTileObject();
                }
            }
        }

        public void SwapSelectedTile()
        {

        }


        public void SwapSelectedTiles()
        {

        }


    }
}
