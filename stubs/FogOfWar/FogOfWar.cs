// Stand-in for the fog-of-war package: FogOfWarCircleRevealer holds a unit's sight radius and
// awareness radius; FogOfWarRenderer keeps, through the RevealDebuffOn/Off RPCs, whether its unit
// is revealed. Nothing is drawn.
using UnityEngine;

public class FogOfWarCircleRevealer : MonoBehaviour
{
	public float radius, autoRevealRadius;
}

public class FogOfWarRenderer : MonoBehaviour
{
	public bool revealed;

	[RPC]
	public void RevealDebuffOn () { revealed = true; }
	[RPC]
	public void RevealDebuffOff () { revealed = false; }
}
