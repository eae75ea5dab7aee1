/*
 * Builds an undirected waypoint graph from the Graph component on the same object when it wakes,
 * linking each edge both ways by vertex index. Level objects register on their nearest point.
 * MarkAllReachablePointFrom walks the graph breadth-first and stops at points that hold objects
 * with a positive DangerWeight.
 */
using System;
using System.Collections.Generic;
using Interactable;
using UnityEngine;

namespace game
{
    /// <summary>Ребро графа: индексы двух вершин</summary>
    [Serializable]
    public class Edge
    {
        public int start;
        public int end;
    }

    /// <summary>Точка пути и объекты на ней</summary>
    public class Point
    {
        public Vector3 position;
        public List<Point> links = new List<Point>();
        public List<InteractableObject> objects = new List<InteractableObject>();
        public bool reachable;
    }

    /// <summary>
    /// Точки пути уровня, построенные по графу рядом
    /// </summary>
    public class CWaypoints : MonoBehaviour
    {
        public static CWaypoints Instance { get; private set; }

        public List<Point> points = new List<Point>();

        void Awake()
        {
            Instance = this;
            // Awake requires a Graph component, and every edge index must fall within its point
            // list.
            var graph = GetComponent<Graph>();
            foreach (var vertice in graph.points)
                points.Add(new Point { position = vertice.point });
            foreach (var edge in graph.edges)
            {
                // A repeated edge adds a duplicate link, which the walk tolerates because it
                // checks the reachable flag.
                points[edge.start].links.Add(points[edge.end]);
                points[edge.end].links.Add(points[edge.start]);
            }
        }

        public Point GetNearestPoint(Vector3 position)
        {
            Point nearest = null;
            // Squared distances give the same order as distances without a square root. On a tie
            // the earlier point is kept, and an empty list gives null.
            foreach (var point in points)
                if (nearest == null || (point.position - position).sqrMagnitude < (nearest.position - position).sqrMagnitude)
                    nearest = point;
            return nearest;
        }

        /// <summary>
        /// Отмечает точки, до которых можно дойти, не проходя через опасные объекты
        /// </summary>
        public void MarkAllReachablePointFrom(Point start)
        {
            // Clearing first makes each call reflect only the current start point and danger
            // weights.
            points.ForEach(p => p.reachable = false);
            var queue = new Queue<Point>();
            // Points are flagged when they are queued, so each point enters the queue at most
            // once.
            start.reachable = true;
            queue.Enqueue(start);
            while (queue.Count > 0)
            {
                var point = queue.Dequeue();
                // A dangerous point is still marked reachable but is not expanded. In a chain
                // A-B-C with danger on B, starting at A marks A and B but not C. The start point
                // itself is expanded even when it is dangerous.
                if (point != start && point.objects.Exists(o => o.DangerWeight > 0))
                    continue;
                foreach (var link in point.links)
                    if (!link.reachable)
                    {
                        link.reachable = true;
                        queue.Enqueue(link);
                    }
            }
        }
    }
}
