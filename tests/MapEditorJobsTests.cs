using System.Linq;
using Host;
using PriveTo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // One test for each job of the map editor scene, played through the host.
    public class MapEditorJobsTests : Play
    {
        public MapEditorJobsTests()
        {
            // The map editor scene is a 6 by 4 grid of unit cells spanning -3 to 3 in x and -2 to
            // 2 in y, so (-2.5, -1.5) is the centre of cell 0,0.
            Start(Session.MapEditorScene);
        }

        string[] Selected()
        {
            // Cells come back as "column,row" in the order of SelectedCells, so the tests also
            // check selection order.
            return All<GridSystem>().Single().SelectedCells.Select(c => c.Column + "," + c.Row).ToArray();
        }

        static Color[] PaletteColors()
        {
            return All<TileItemUI>().Select(i => i.Bg.color).ToArray();
        }

        [Fact]
        public void ClicksSelectCellsRowsAndColumns()
        {
            Run("mouse -2.5 -1.5");
            Assert.Equal(new[] { "0,0" }, Selected());
            // The clicked cell's visualizer turns green, with full green and no red.
            Assert.Contains(All<SpriteRenderer>(), r => r.name == "CellVisualizer(Clone)" && r.color.g == 1f && r.color.r == 0f);

            // Control-clicks add 1,0 and then 5,3, and a Control-click on the already selected 0,0
            // takes it out again.
            Run("mouse -1.5 -1.5 LeftControl", "mouse 2.5 1.5 LeftControl", "mouse -2.5 -1.5 LeftControl");
            Assert.Equal(new[] { "1,0", "5,3" }, Selected());

            // R selects the whole row under the pointer, and C the whole column; (0.5, 0.5) lies
            // in column 3, row 2.
            Run("mouse 0.5 0.5 R");
            Assert.Equal(Enumerable.Range(0, 6).Select(c => c + ",2"), Selected());
            Run("mouse 0.5 0.5 C");
            Assert.Equal(Enumerable.Range(0, 4).Select(r => "3," + r), Selected());

            // A click outside the grid leaves the current four cells selected.
            Run("mouse 5 5");
            Assert.Equal(4, Selected().Length);
            Run("key Escape");
            Assert.Empty(Selected());
        }

        [Fact]
        public void ThePaletteSelectsAndDeselectsTiles()
        {
            Assert.Equal(new[] { "GrassLight", "GrassDark", "Poison1", "Poison2" }, All<TileItemUI>().Select(i => i.TileName.text));

            Run("click TileItem 1", "click TileItem 2");
            Assert.Equal(new[] { Color.cyan, Color.cyan, Color.white, Color.white }, PaletteColors());
            Run("click TileItem 1");
            Assert.Equal(new[] { "GrassDark" }, TileMapManager.Instance.SelectedTiles.Select(t => t.TileName));

            Run("key Escape");
            Assert.All(PaletteColors(), c => Assert.Equal(Color.white, c));
            Assert.Empty(TileMapManager.Instance.SelectedTiles);
        }

        [Fact]
        public void ReturnAndSpaceFillCellsWithTheSelectedTiles()
        {
            Run("key Return");
            // Return with no palette tile selected fills all 24 cells with the default tile.
            Assert.Equal(24, All<Tile>().Count(t => t.name == "DefaultTile(Clone)"));

            // Space with no palette tile leaves the default count at 24.
            Run("mouse -2.5 -1.5", "key Space");
            Assert.Equal(24, All<Tile>().Count(t => t.name == "DefaultTile(Clone)"));

            // With two palette tiles, Return selects all 24 cells and fills them with the tiles in
            // turn.
            Run("click TileItem 1", "click TileItem 2", "key Return");
            Assert.Equal(24, Selected().Length);
            Assert.DoesNotContain(All<Tile>(), t => t.name == "DefaultTile(Clone)");
            Assert.Equal(new[] { "GrassLight", "GrassDark", "GrassLight" }, All<GridSystem>().Single().SelectedCells.Take(3).Select(c => c.TileObject.TileName));

            // Space fills only the two selected cells, so cell 2,0 keeps its GrassLight from the
            // Return fill.
            Run("key Escape", "click TileItem 3", "mouse -2.5 -1.5", "mouse -1.5 -1.5 LeftControl", "key Space");
            Assert.Equal(new[] { "Poison1", "Poison1", "GrassLight" }, Enumerable.Range(0, 3).Select(x => All<GridSystem>().Single().CurrentGrid.Cells[x, 0].TileObject.TileName));
        }

        [Fact]
        public void KeysMoveTurnAndResetTheSelectedTiles()
        {
            // Each move key shifts the tile by 0.1: D, D, A leaves +0.1 in x and W, W, S leaves
            // +0.1 in y, so -2.5, -1.5 becomes -2.4, -1.4.
            Run("key Return", "mouse -2.5 -1.5", "key D", "key D", "key W", "key A", "key W", "key S");
            Transform tile = All<GridSystem>().Single().CurrentGrid.Cells[0, 0].TileObject.transform;
            Assert.Equal(-2.4f, tile.position.x, 3);
            Assert.Equal(-1.4f, tile.position.y, 3);

            Run("key E");
            // E turns 0.6 degrees; two Q presses from there reach -0.6, which reads back as 359.4.
            Assert.Equal(0.6f, tile.rotation.eulerZ, 2);
            Run("key Q", "key Q");
            Assert.Equal(359.4f, tile.rotation.eulerZ, 2);

            // F puts the tile back at its cell centre with no rotation.
            Run("key F");
            Assert.Equal(new Vector2(-2.5f, -1.5f), (Vector2)tile.position);
            Assert.Equal(0f, tile.rotation.eulerZ, 2);
        }
    }
}
