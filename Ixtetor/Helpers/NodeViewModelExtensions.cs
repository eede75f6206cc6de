using System.Collections.Generic;
using System.Reactive.Linq;
using System.Windows;
using Ixtetor.Components.View;

namespace Ixtetor.Helpers
{
    public static class NodeViewModelExtensions
    {
        /// <summary>
        /// Every node counts as 200 by 200, whatever its drawn size. Nodes at (10,20) and (300,50)
        /// with padding 5 give (5,15,500,240); snapping gives (0,15,505,240). An empty list leaves
        /// the extremes unset, and Rect rejects the resulting negative width.
        /// </summary>
        public static Rect GetBoundingBox(this IList<IxtetorComponent> nodes, double padding = 0.0, int gridCellSize = 15)
        {
            var left = double.MaxValue;
            var top = double.MaxValue;
            var right = double.MinValue;
            var bottom = double.MinValue;

            for (int i = 0; i < nodes.Count; i++)
            {
                var node = nodes[i];

                var nodeWidth = 200;
                var nodeHeight = 200;

                if (node.Location.X < left)
                    left = node.Location.X;

                if (node.Location.Y < top)
                    top = node.Location.Y;

                double r = node.Location.X + nodeWidth;

                if (r > right)
                    right = r;

                var b = node.Location.Y + nodeHeight;
                if (b > bottom)
                    bottom = b;
            }

            var rect = new Rect(left - padding, top - padding, right - left + padding * 2.0, bottom - top + padding * 2.0);

            // The origin snaps down to the grid, 37 to 30 and -37 to -45, and the box grows by as
            // much, so it still covers every node.
            var x = Math.Floor(rect.X / gridCellSize) * gridCellSize;
            var y = Math.Floor(rect.Y / gridCellSize) * gridCellSize;
            rect.Width += rect.X - x;
            rect.Height += rect.Y - y;
            rect.X = x;
            rect.Y = y;
            return rect;
        }

        /// <summary>
        /// Adds items one by one, in order; empty input leaves the collection unchanged.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> col, IEnumerable<T> items)
        {
            if (items is IList<T> list)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    col.Add(list[i]);
                }
            }
            else if (items is T[] array)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    col.Add(array[i]);
                }
            }
            else
            {
                foreach (var item in items) { col.Add(item); }
            }
        }
    }
}
