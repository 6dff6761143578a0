// Stand-in for the A* Pathfinding Project's RVOController: Move moves its object by the motion it
// is given. There is no local avoidance.
using UnityEngine;

namespace Pathfinding.RVO
{
	public class RVOController : MonoBehaviour
	{
		public void Move (Vector3 motion) { transform.position += motion; }
	}
}
