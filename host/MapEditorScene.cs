/*
 * Builds the map editor scene in order: camera, event system, a grid system, a tile map manager
 * that points at that grid system, and a canvas holding MapEditorUI with a tile item prefab. The
 * tiles and the tile item are prefab assets, which count as inactive until cloned, so they never
 * appear in Session's show or click output. The item prefab's button is wired to the OnClick of
 * its own TileItemUI.
 */
using System.Collections.Generic;
using PriveTo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    // Build index 1: the map editor scene, as Unity would load it. Tiles are blank placeholder sprites.
    public static class MapEditorScene
    {
        public static void Load()
        {
            Build.Camera(1920, 1080);
            Make("EventSystem", null, Vector2.zero, typeof(EventSystem));

            GameObject grid = Make("GridSystem", null, Vector2.zero);
            GridSystem gridSystem = Component<GridSystem>(grid, g =>
            {
                g.CellVisualizer = Tile("CellVisualizer", 0.9f);
                g.GridParent = Make("GridParent", grid.transform, Vector2.zero).transform;
                g.GizmoParent = Make("GizmoParent", grid.transform, Vector2.zero).transform;
                g.ColumnCount = 6;
                g.RowCount = 4;
                // Six columns and four rows of 1-unit cells from (−3, −2) reach (3, 2), so the
                // grid is centred on the world origin.
                g.StartPoint = Make("GridStart", grid.transform, new Vector2(-3f, -2f)).transform;
                g.XSize = 1f;
                g.YSize = 1f;
            });

            Component<TileMapManager>(Make("TileMapManager", null, Vector2.zero), t =>
            {
                t.CurrentGridSystem = gridSystem;
                t.GrassLight = Tile("GrassLight", 1f);
                t.GrassDark = Tile("GrassDark", 1f);
                t.Poison1 = Tile("Poison1", 1f);
                t.Poison2 = Tile("Poison2", 1f);
                t.DefaultTile = Tile("DefaultTile", 1f);
                t.CurrentTiles = new List<Tile> { t.GrassLight, t.GrassDark, t.Poison1, t.Poison2 };
            });

            GameObject canvas = Make("Canvas", null, new Vector2(960f, 540f), typeof(RectTransform));
            GameObject item = GameObject.Prefab("TileItem", typeof(RectTransform), typeof(Image), typeof(Button));
            TileItemUI itemUI = Component<TileItemUI>(item, i =>
            {
                i.Bg = item.GetComponent<Image>();
                i.TileIcon = Image("TileIcon", item.transform);
                i.TileName = Text("TileName", item.transform);
            });
            Wire(item.GetComponent<Button>(), itemUI, "OnClick");
            GameObject ui = Make("MapEditorUI", canvas.transform, Vector2.zero, typeof(RectTransform));
            Component<MapEditorUI>(ui, u =>
            {
                // The cast holds because RectTransform is in the type list, which makes the stub's
                // GameObject constructor create a RectTransform as the object's transform.
                u.TileItemParent = (RectTransform)Make("TileItems", ui.transform, Vector2.zero, typeof(RectTransform)).transform;
                u.TileItemUIPrefab = itemUI;
            });
        }

        /// <summary>
        /// Tiles are built with GameObject.Prefab rather than Build.Sprite, since Sprite goes
        /// through Make and would put a live object in the scene.
        /// </summary>
        static Tile Tile(string name, float scale)
        {
            GameObject go = GameObject.Prefab(name, typeof(SpriteRenderer));
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            renderer.sprite = new Sprite { name = name };
            go.transform.localScale = new Vector3(scale, scale, 1f);
            return Component<Tile>(go, t =>
            {
                t.CurrentSpriteRenderer = renderer;
                t.TileName = name;
            });
        }
    }
}
