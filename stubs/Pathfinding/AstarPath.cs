// Stand-in for the A* Pathfinding Project's graph: AstarPath.active is the scene's AstarPath; Scan
// takes the ground (the colliders on the Ground layer) as the graph, and GetNearest answers the
// point clamped onto it (its height as given; a graph not scanned yet leaves the point as it is).
// GraphUpdateScene.Apply rescans. All ground is walkable, so an NNConstraint changes nothing.
using System;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;
	[NonSerialized] Bounds ground;
	[NonSerialized] bool scanned;

	void Awake () { active = this; }

	public void Scan ()
	{
		scanned = false;
		foreach (Collider c in FindObjectsOfType(typeof(Collider))) {
			if (c.gameObject.layer != LayerMask.NameToLayer("Ground")) continue;
			if (scanned) ground.Encapsulate(c.bounds);
			else ground = c.bounds;
			scanned = true;
		}
	}

	public Pathfinding.NNInfo GetNearest (Vector3 position) { return GetNearest(position, null); }
	public Pathfinding.NNInfo GetNearest (Vector3 position, Pathfinding.NNConstraint constraint)
	{
		Pathfinding.NNInfo info = new Pathfinding.NNInfo();
		info.clampedPosition = position;
		if (scanned) {
			info.clampedPosition.x = Mathf.Clamp(position.x, ground.min.x, ground.max.x);
			info.clampedPosition.z = Mathf.Clamp(position.z, ground.min.z, ground.max.z);
		}
		return info;
	}
}

namespace Pathfinding
{
	public class NNConstraint
	{
		public bool constrainWalkability = true;
	}

	public struct NNInfo
	{
		public Vector3 clampedPosition;
	}

	public class GraphUpdateScene : MonoBehaviour
	{
		public void Apply () { AstarPath.active.Scan(); }
	}
}
