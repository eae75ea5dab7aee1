/*
 * Serializable graph data on a component: a name, vertices each holding a point and a property
 * string, and a list of edges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
[Serializable]
public class GraphVertice
{
	public Vector3 point;
	public string property = "";
}

public class Graph : MonoBehaviour
{
	public string graphName = "";
	public List<GraphVertice> points = new List<GraphVertice>();
	public List<Edge> edges = new List<Edge>();
}
}
