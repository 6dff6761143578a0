/*
 * At start, matches the light's enabled state to the level's flashlight setting.
 */
using UnityEngine;

public class FlashlightManager : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		if (light)
			if (LevelManager.levelManager.flashlightsOn)
				light.enabled = true;
			else
				light.enabled = false;
	}
}
