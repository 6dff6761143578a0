using UnityEngine;

public class CloudShadowMove : MonoBehaviour
{
	// motion params
	public float speed;
	public float spawnRangeSideDist;
	public float travelDist;
	
	// mode params
	public float alphaLerpDuration;
	public bool randomRotation			=	true;
	private bool holdClouds;
	
	// counting details
	private float cloudIncrement;
	private int cloudCounter;
	
	// alpha lerp holders
	private float alphaLerpTimer;
	private bool lerpVisible					= true;
	private Color lerpColorVisible;
	private Color lerpColorHidden;
	
	// initial creation
	void Awake ()
	{
		// establish alpha colors
		if (GetComponentInChildren(typeof(Renderer)) && (GetComponentInChildren(typeof(Renderer)) as Renderer).material && (GetComponentInChildren(typeof(Renderer)) as Renderer).material.HasProperty("_Color"))
		{
			// Without a child renderer exposing _Color, both lerp colours keep their all-zero
			// default.
			lerpColorVisible = (GetComponentInChildren(typeof(Renderer)) as Renderer).material.color;
			lerpColorHidden = lerpColorVisible;
			lerpColorHidden.a = 0;
		}
		
		// start cloud counting
		cloudCounter = 0;
		foreach (Transform t in transform)
			cloudCounter++;
		
		// initial cloud lerp
		cloudIncrement = travelDist / cloudCounter;
		cloudCounter = 0;
		foreach (Transform t in transform)
		{
			// random rotation
			if (randomRotation)
			{
				// The int overload of Random.Range excludes the maximum, so angles run from -180
				// to 179.
				int dice = Random.Range(-180, 180);
				Vector3 angles = t.localEulerAngles;
				angles.y = dice;
				t.localEulerAngles = angles;
			}
			
			// random x position within spawnRangeSideDist
			float xValue = Random.Range(-spawnRangeSideDist, spawnRangeSideDist);
			Vector3 positionX = t.localPosition;
			positionX.x = xValue;
			t.localPosition = positionX;
			
			// calculate z position by multiplying increment by counter
			float zValue = cloudIncrement * cloudCounter;
			Vector3 positionZ = t.localPosition;
			positionZ.z = zValue;
			t.localPosition = positionZ;
				
			cloudCounter++;
		}
	}
	
	void Update ()
	{
		// alpha lerp?
		if (Time.time < alphaLerpTimer)
		{
			Component [] renderers = GetComponentsInChildren(typeof(Renderer));
			foreach (Renderer r in renderers)
			{
				// percent runs from 0 to 1 over the fade. With a 2 s duration and 0.5 s elapsed it
				// is 0.25.
				float percent = (alphaLerpDuration - (alphaLerpTimer - Time.time)) / alphaLerpDuration;
				if (lerpVisible)
					r.material.SetColor("_Color", Color.Lerp(lerpColorHidden, lerpColorVisible, percent));
				else
					r.material.SetColor("_Color", Color.Lerp(lerpColorVisible, lerpColorHidden, percent));
			}
		}
		
		// After a fade-out starts, clouds stop moving until LerpAlpha(true) is called.
		if (!lerpVisible)
			return;
		
		// normal operation
		foreach (Transform cloud in transform)
		{
			// exclude parent from calculations
			if (cloud == transform)
				continue;
			
			// In hold mode, clouds that pass travelDist queue up behind the start. Clouds at z ≤ 0
			// stay where they are, so the sky empties. Releasing the hold lets every queued cloud
			// move forward again.
			if (!holdClouds)
			{
				// beyond travelDist, move back to z = -1
				if (cloud.localPosition.z > travelDist)
				{
					// set new z position
					Vector3 positionZ = cloud.localPosition;
					// Wrapped clouds restart just behind zero, at -1.
					positionZ.z = -1;
					cloud.localPosition = positionZ;
					
					// random rotation
					if (randomRotation)
					{
						int dice = Random.Range(-180, 180);
						Vector3 angles = cloud.localEulerAngles;
						angles.y = dice;
						cloud.localEulerAngles = angles;
					}
					
					// random x position within spawnRangeSideDist
					float xValue = Random.Range(-spawnRangeSideDist, spawnRangeSideDist);
					Vector3 positionX = cloud.localPosition;
					positionX.x = xValue;
					cloud.localPosition = positionX;
				}
				// otherwise move towards travelDist
				else
				{
					float newZ = cloud.localPosition.z + speed * Time.deltaTime;
					Vector3 positionZ = cloud.localPosition;
					positionZ.z = newZ;
					cloud.localPosition = positionZ;
				}
			}
			else
			{
				// beyond travelDist, line up behind the start and stay there
				if (cloud.localPosition.z > travelDist)
				{
					// all position mods:
					// increment cloudCounter
					cloudCounter++;
					
					// calculate z position by multiplying increment by counter
					float zValue = -1 * cloudIncrement * cloudCounter;
					// The queue grows backwards. With a step of 25, the first held cloud goes to
					// -25, the next to -50.
					Vector3 positionZ = cloud.localPosition;
					positionZ.z = zValue;
					cloud.localPosition = positionZ;
					
					// random rotation
					if (randomRotation)
					{
						int dice = Random.Range(-180, 180);
						Vector3 angles = cloud.localEulerAngles;
						angles.y = dice;
						cloud.localEulerAngles = angles;
					}
					
					// random x position within spawnRangeSideDist
					float xValue = Random.Range(-spawnRangeSideDist, spawnRangeSideDist);
					Vector3 positionX = cloud.localPosition;
					positionX.x = xValue;
					cloud.localPosition = positionX;
				}
				// at z > 0, move towards travelDist
				else if (cloud.localPosition.z > 0)
				{
					float newZ = cloud.localPosition.z + speed * Time.deltaTime;
					Vector3 positionZ = cloud.localPosition;
					positionZ.z = newZ;
					cloud.localPosition = positionZ;
				}
			}
		}
	}
	
	
	public virtual void LerpAlpha (bool makeVisible)
	{
		lerpVisible = makeVisible;
		alphaLerpTimer = Time.time + alphaLerpDuration;
	}
	
	public virtual void HoldClouds (bool hold)
	{
		holdClouds = hold;
		// Resetting the counter makes each new hold start its queue at one step behind zero.
		cloudCounter = 0;
	}
}
