// Stand-in for the grid path-finding library: a walkability grid and a real A* search (four
// directions, no diagonals, Manhattan heuristic). A found path holds both its start and
// its end; no path is an empty list. The start may be a blocked tile (the mover's own).
using System;
using System.Collections.Generic;

namespace PathFinding
{
    public enum DiagonalMovement { NEVER }

    public enum HeuristicMode { Manhattan }

    public interface INode
    {
        int PosX { get; }
        int PosY { get; }
    }

    public interface IGrid
    {
        int Width { get; }
        int Height { get; }
        bool IsWalkableAt(int x, int y);
        void SetWalkableAt(int x, int y, bool walkable);
        IGrid Clone();
    }

    public class Node : INode
    {
        public Node(int x, int y) { PosX = x; PosY = y; }
        public int PosX { get; private set; }
        public int PosY { get; private set; }
    }

    public class Grid : IGrid
    {
        private readonly bool[,] walkable;

        /// <summary>A null matrix makes every tile walkable; otherwise matrix[y][x] tells.</summary>
        public Grid(int width, int height, bool[][] matrix)
        {
            Width = width;
            Height = height;
            walkable = new bool[width, height];
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    walkable[x, y] = matrix == null || matrix[y][x];
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public bool IsInside(int x, int y) { return x >= 0 && y >= 0 && x < Width && y < Height; }
        public bool IsWalkableAt(int x, int y) { return IsInside(x, y) && walkable[x, y]; }
        public void SetWalkableAt(int x, int y, bool value) { if (IsInside(x, y)) walkable[x, y] = value; }

        public IGrid Clone()
        {
            var copy = new Grid(Width, Height, null);
            Array.Copy(walkable, copy.walkable, walkable.Length);
            return copy;
        }
    }

    public class AStarPathFinder
    {
        private readonly bool allowEndNodeUnwalkable;
        private readonly bool allowStartNodeUnwalkable;
        private readonly int weight;

        public AStarPathFinder(bool allowEndNodeUnwalkable, bool allowStartNodeUnwalkable, DiagonalMovement diagonalMovement, HeuristicMode heuristic, int weight)
        {
            this.allowEndNodeUnwalkable = allowEndNodeUnwalkable;
            this.allowStartNodeUnwalkable = allowStartNodeUnwalkable;
            this.weight = weight;
        }

        public List<INode> FindPath(int startX, int startY, int endX, int endY, IGrid grid)
        {
            var path = new List<INode>();
            bool inside = startX >= 0 && startY >= 0 && startX < grid.Width && startY < grid.Height
                && endX >= 0 && endY >= 0 && endX < grid.Width && endY < grid.Height;
            if (!inside) return path;
            if (!grid.IsWalkableAt(startX, startY) && !allowStartNodeUnwalkable) return path;
            if (!grid.IsWalkableAt(endX, endY) && !allowEndNodeUnwalkable && !(startX == endX && startY == endY)) return path;

            var start = (startX, startY);
            var end = (endX, endY);
            var g = new Dictionary<(int, int), float> { [start] = 0 };
            var cameFrom = new Dictionary<(int, int), (int, int)>();
            var closed = new HashSet<(int, int)>();
            var open = new PriorityQueue<(int, int), (float, int)>();
            int order = 0;
            open.Enqueue(start, (H(start, end), order++));

            while (open.Count > 0)
            {
                var current = open.Dequeue();
                if (!closed.Add(current)) continue;
                if (current == end)
                {
                    for (var n = current; ; n = cameFrom[n])
                    {
                        path.Insert(0, new Node(n.Item1, n.Item2));
                        if (n == start) break;
                    }
                    return path;
                }
                foreach (var (nx, ny, cost) in Neighbours(current, grid))
                {
                    var next = (nx, ny);
                    if (closed.Contains(next)) continue;
                    bool walkable = grid.IsWalkableAt(nx, ny) || (next == end && allowEndNodeUnwalkable);
                    if (!walkable) continue;
                    float tentative = g[current] + cost;
                    if (g.TryGetValue(next, out float known) && known <= tentative) continue;
                    g[next] = tentative;
                    cameFrom[next] = current;
                    open.Enqueue(next, (tentative + weight * H(next, end), order++));
                }
            }
            return path;
        }

        private static IEnumerable<(int, int, float)> Neighbours((int x, int y) p, IGrid grid)
        {
            yield return (p.x, p.y - 1, 1);
            yield return (p.x + 1, p.y, 1);
            yield return (p.x, p.y + 1, 1);
            yield return (p.x - 1, p.y, 1);
        }

        private static float H((int x, int y) a, (int x, int y) b)
        {
            return Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y);
        }
    }
}
