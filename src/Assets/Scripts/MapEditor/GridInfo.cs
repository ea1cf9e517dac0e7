/*
 * Keeps the Grid handed to SetGridInfo so other code can read it from CurrentGrid.
 */
using UnityEngine;

namespace PriveTo
{
    public class GridInfo : MonoBehaviour
    {

        public Grid CurrentGrid;

        public void SetGridInfo(Grid grid)
        {

            CurrentGrid = grid;

        }

    }
}
