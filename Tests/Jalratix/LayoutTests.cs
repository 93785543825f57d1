/*
 * Lays out four children of different sizes in a 300 by 200 IrregularGridLayoutGroup and checks
 * their centers, which are measured from the grid's center, before and after horizontal spacing is
 * set.
 */
using System.Collections.Generic;
using Jalratix.Layout;
using Tests.Framework;
using UnityEngine;
using Xunit;

namespace Tests.Jalratix
{
    public class LayoutTests : ContextTest
    {
        /// <summary>
        /// Drops z so that the centers compare as Vector2.
        /// </summary>
        private static Vector2[] Centers(List<RectTransform> cells)
        {
            return cells.ConvertAll(cell => (Vector2)cell.localPosition).ToArray();
        }

        [Fact]
        public void IrregularGridPacksChildrenIntoFreeCells()
        {
            var grid = new GameObject("Grid").AddComponent<IrregularGridLayoutGroup>();
            var rect = (RectTransform)grid.transform;
            rect.sizeDelta = new Vector2(300f, 200f);
            var cells = new List<RectTransform>();
            foreach (Vector2 size in new[] { new Vector2(100f, 100f), new Vector2(50f, 100f), new Vector2(50f, 100f), new Vector2(100f, 200f) })
            {
                RectTransform cell = new GameObject("Cell").AddComponent<RectTransform>();
                cell.sizeDelta = size;
                cell.SetParent(rect, false);
                cells.Add(cell);
            }

            EngineLoop.Step();
            // Without spacing, the two narrow cells fill the strip under the 100x100 cell, and the
            // 100x200 cell takes x -50 to 50. With 10 units of spacing, the third cell moves to
            // the top row at left edge -40 (center -15), and the tall one follows at left edge 20
            // (center 70).
            Assert.Equal(new[] { new Vector2(-100f, 50f), new Vector2(-125f, -50f), new Vector2(-75f, -50f), new Vector2(0f, 0f) }, Centers(cells));

            grid.spacing = new Vector2(10f, 0f);
            EngineLoop.Step();
            Assert.Equal(new[] { new Vector2(-100f, 50f), new Vector2(-125f, -50f), new Vector2(-15f, 50f), new Vector2(70f, 0f) }, Centers(cells));
        }
    }
}
