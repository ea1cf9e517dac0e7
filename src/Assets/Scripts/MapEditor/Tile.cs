/*
 * Caches its own SpriteRenderer on Awake and lets callers recolor it; TileName is the label the
 * palette shows.
 */
using UnityEngine;

namespace PriveTo
{
    public class Tile : MonoBehaviour
    {

        public SpriteRenderer CurrentSpriteRenderer;
        public string TileName;

        private void Awake()
        {
            CurrentSpriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void ChangeRendererColor(Color color)
        {

            CurrentSpriteRenderer.color = color;

        }

    }
}
