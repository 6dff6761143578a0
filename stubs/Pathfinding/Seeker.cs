// Stand-in for the A* Pathfinding Project's Seeker and Path: a path is the straight line from the
// start to the end, handed to the callback on the next frame, as a path computed by the graph
// would come back. The traversable tags are kept.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class Seeker : MonoBehaviour
{
	public TagMask traversableTags = new TagMask(-1, -1);

	public void StartPath (Vector3 start, Vector3 end, OnPathDelegate callback)
	{
		Path p = new Path();
		p.vectorPath = new List<Vector3>();
		p.vectorPath.Add(start);
		p.vectorPath.Add(end);
		StartCoroutine(Deliver(p, callback));
	}

	IEnumerator Deliver (Path p, OnPathDelegate callback)
	{
		yield return null;
		callback(p);
	}
}

namespace Pathfinding
{
	public delegate void OnPathDelegate (Path p);

	public class Path
	{
		public List<Vector3> vectorPath;
		public bool error;
	}

	public struct TagMask
	{
		public int tagsChange, tagsSet;
		public TagMask (int change, int set) { tagsChange = change; tagsSet = set; }
	}
}
