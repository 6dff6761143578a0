/*
 * Positions and animates a targeting cursor each frame from where the mouse ray meets a horizontal
 * plane at the cursor's own height. SetParams stores scale, spin speed, line widths, the owning
 * object and range. Update then acts by CursorType: a range ring grows in, a marker spins at the
 * mouse point, a marker is held at range toward the mouse, or a line runs from the owner, either
 * clamped to range or fixed at it.
 */
using UnityEngine;

public class CursorGUI : MonoBehaviour
{
	public CursorType type;
	
	// animation params
	private float animationSpeed		=	1;
	/// <summary>
	/// Target scale: the Range type grows toward it, and every other type is set to it at once.
	/// </summary>
	private Vector3 scale				=	Vector3.zero;
	private float activationTime;
	
	// line info
	private GameObject owner;
	private float range;
	
	void Start ()
	{}
	
	void Update ()
	{
		InitializeCursorCorrectly();
	}
	
	public virtual void SetParams (float _scale, float _speed, float _startWidth, float _endWidth, GameObject _owner, float _range)
	{
		scale = new Vector3(_scale, _scale, _scale);
		// A range ring starts at zero size so it can grow in after a delay.
		if (type == CursorType.Range)
			transform.localScale = Vector3.zero;
		else
			transform.localScale = scale;
		animationSpeed = _speed;
		activationTime = Time.time;
		LineRenderer line = GetComponentInChildren(typeof(LineRenderer)) as LineRenderer;
		if (line)
			line.SetWidth(_startWidth, _endWidth);
		owner = _owner;
		range = _range;
	}
	
	public virtual void InitializeCursorCorrectly ()
	{
		// casting ray and getting point
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		Plane playerPlane = new Plane(Vector3.up, transform.position);
	 
		float hitdist = 0f;
		// If the ray is parallel to the plane, Raycast will return false.
		playerPlane.Raycast(ray, out hitdist);
	 
		Vector3 targetPoint = ray.GetPoint(hitdist);
		
		
		switch (type)
		{
			// range circle
			case CursorType.Range:
				// Waits 0.5 s after SetParams, then grows over 0.2 s, reaching half scale at 0.6
				// s. Lerp clamps, so from 0.7 s the scale equals the target exactly and this check
				// skips the work.
				if (transform.localScale == scale || Time.time <= activationTime + 0.5f)
					break;
				transform.localScale = Vector3.Lerp(Vector3.zero, scale, (Time.time - activationTime - .5f) / 0.2f);
				break;
			// location tracking
			case CursorType.CircleAOE:
				transform.position = targetPoint;
				// animate
				transform.rotation *= Quaternion.AngleAxis(animationSpeed * 360 * Time.deltaTime, Vector3.up);
				break;
			// direction tracking
			case CursorType.CircleAOELockDist:
				if (!owner)
					break;
				
				// The direction is measured on the XZ plane only, so the marker stays range away
				// from the owner horizontally whatever their heights.
				Vector3 targetPointDir = new Vector3(targetPoint.x, 0, targetPoint.z) - new Vector3(owner.transform.position.x, 0, owner.transform.position.z);
				transform.position = owner.transform.position + (targetPointDir.normalized * range);
				
				// height offset
				float offset = 0.2f;
				// The height is set in local space, so the 0.2 offset is relative to any parent.
				Vector3 offsetPosition = transform.localPosition;
				offsetPosition.y = offset;
				transform.localPosition = offsetPosition;
				
				// animate
				transform.rotation *= Quaternion.AngleAxis(animationSpeed * 360 * Time.deltaTime, Vector3.up);
				break;
			// direction tracking, clamped to max range
			case CursorType.LineAOE:
				LineRenderer lineInfoLineAOE = GetComponentInChildren(typeof(LineRenderer)) as LineRenderer;
				if (lineInfoLineAOE && owner)
				{
					Vector3 targetPointDirLineAOE = new Vector3(targetPoint.x, 0, targetPoint.z) - new Vector3(owner.transform.position.x, 0, owner.transform.position.z);
					lineInfoLineAOE.SetPosition(0, owner.transform.position);
					// Clamping the length lets a nearby mouse draw a shorter line, whereas
					// LineAOELockDist below always draws the full range.
					lineInfoLineAOE.SetPosition(1, owner.transform.position + targetPointDirLineAOE.normalized * Mathf.Clamp(targetPointDirLineAOE.magnitude, 0, range));
					// The start and end alphas swing in opposite phase between 0 and 0.5, so the
					// line pulses along its length.
					lineInfoLineAOE.SetColors(new Color(1,1,1, 0.25f + 0.25f * Mathf.Sin(animationSpeed * Time.time)), new Color(1,1,1, 0.25f - 0.25f * Mathf.Sin(animationSpeed * Time.time)));
				}
				break;
			// direction tracking, locking to max range
			case CursorType.LineAOELockDist:
				LineRenderer lineInfoLineAOELockDist = GetComponentInChildren(typeof(LineRenderer)) as LineRenderer;
				if (lineInfoLineAOELockDist && owner)
				{
					Vector3 targetPointDirLineAOELockDist = new Vector3(targetPoint.x, 0, targetPoint.z) - new Vector3(owner.transform.position.x, 0, owner.transform.position.z);
					lineInfoLineAOELockDist.SetPosition(0, owner.transform.position);
					lineInfoLineAOELockDist.SetPosition(1, owner.transform.position + targetPointDirLineAOELockDist.normalized * range);
					lineInfoLineAOELockDist.SetColors(new Color(1,1,1, 0.25f + 0.25f * Mathf.Sin(animationSpeed * Time.time)), new Color(1,1,1, 0.25f - 0.25f * Mathf.Sin(animationSpeed * Time.time)));
				}
				break;
			default:
				break;
		}
		
		
	}
}
