/*
 * Runs a hovering patrol droid. Every peer bobs the model and puts sparks on destroyed guns. Only
 * the server checks nearby players once a second, stops firing and turns invulnerable while any of
 * them carries a security badge, and moves the droid by lerping between waypoint start and end
 * points. Indicator tints are broadcast by RPC, and Die drops a ring of items.
 */
using UnityEngine;
using System.Collections;

public class SecurityDroidPatrol : MonoBehaviour
{
	public bool autoUpdateWaypoints		=	false;
	
	public float playerCheckRadius 		= 	12;
	private float playerCheckTimer;
	private float startHeight;
	
	public Transform fbx;
	public Transform[] guns;
	
	public Weapon[] weapons;
	
	public GameObject sparksPrefab;
	
	public Renderer radiusIndicator;
	
	public GameObject[] randomItemDrop;
	
	// audio
	public AudioClip ambientAudioClip;
	
	
	// waypoint info
	private Vector3[] waypointList;
	/// <summary>
	/// FlyToNextWaypoint increments this before use, so setting it to n makes the next leg go to
	/// n+1, wrapping to 0 at the end of the list.
	/// </summary>
	private int waypointIndex;
	private float waypointDuration		=	10;
	/// <summary>
	/// The Time.time at which the current leg ends: until then Update lerps the position, and after
	/// it the droid rests at waypointEnd.
	/// </summary>
	private float waypointTimer;
	private Vector3 waypointStart;
	private Vector3 waypointEnd;
	
	// target layers
	private LayerMask enemyMask;
	
	//--------------------------------------------------------------------------
	
	void Awake ()
	{
		startHeight = fbx.localPosition.y;
		// Bit mask of the two named layers, so OverlapSphere only returns colliders on them.
		enemyMask = 1 << LayerMask.NameToLayer("PlayersTeam1") | 1 << LayerMask.NameToLayer("NPCHuman");
	}
	
	IEnumerator Start ()
	{
		// Waits frame by frame until the level manager exists and reports the level loaded before
		// it registers the ambient sound.
		while (!LevelManager.levelManager || !LevelManager.levelManager.levelLoaded)
			yield return null;
		
		Transform[] ambientSoundLocations = {transform};
		StartCoroutine(LevelManager.levelManager.CreateAmbientSounds(ambientSoundLocations, ambientAudioClip, "Fortress_SecurityDroidAmbience", true, AudioRolloffMode.Linear, 5, 25, 1));
	}
	
	void Update ()
	{
		if (fbx)
		{
			Vector3 fbxPosition = fbx.localPosition;
			// Uses the shared network clock, so the bob moves within startHeight ±0.5 in the same
			// phase on every peer.
			fbxPosition.y = startHeight + 0.5f * Mathf.Sin((float)Network.time);
			fbx.localPosition = fbxPosition;
		}
		
		// spawn sparks when gun dies
		for (int i = 0; i < guns.Length; i++)
		{
			Transform gun = guns[i];
			
			// A gun that no longer has a CharacterStatus in its hierarchy counts as dead. Sparks
			// are parented to it and its slot is nulled, so this happens once per gun.
			if (gun != null && !gun.GetComponentInChildren(typeof(CharacterStatus)))
			{
				GameObject sparksGMO = Instantiate(sparksPrefab, gun.position, gun.rotation) as GameObject;
				sparksGMO.transform.parent = gun;
				guns[i] = null;
			}
		}
		
		
		// everything below only happens in the server
		if (Network.isClient)
			return;
		
		// check for players, cease fire if any of them carries a security badge
		if (Time.time > playerCheckTimer)
		{
			playerCheckTimer = Time.time + 1;
			
			int targetCount = 0;
			bool targetWithProtection = false;
			
			// check each player for hardware security
			foreach (Collider col in Physics.OverlapSphere(transform.position, playerCheckRadius, enemyMask))
			{
				targetCount++;
				// One badge holder in range is enough to stop firing, even when other targets are
				// present.
				if (col.GetComponent(typeof(CharacterStatus)) && (col.GetComponent(typeof(CharacterStatus)) as CharacterStatus).HasBuff(BuffID.HardwareSecurityBadge))
					targetWithProtection = true;
			}
			
			// cease fire or resume?
			if (targetWithProtection)
				CeaseFire();
			else
				ResumeFire(targetCount);
			
			// turn to face waypoint if no targets
			if (targetCount <= 0)
			{
				CharacterMover mover = transform.GetComponent(typeof(CharacterMover)) as CharacterMover;
				if (mover)
					mover.SetLookTarget(waypointEnd - waypointStart);
			}
		}
		
		// fly to new waypoint?
		if (Time.time < waypointTimer)
			transform.position = Vector3.Lerp(waypointStart, waypointEnd, (Time.time - (waypointTimer - waypointDuration)) / waypointDuration);
		else if (autoUpdateWaypoints)
		{
			// Snaps to the finished leg's end so the next leg starts from there. This path needs
			// waypointList set through SetWaypoints first.
			transform.position = waypointEnd;
			FlyToNextWaypoint(waypointDuration);
		}
		else
			transform.position = waypointEnd;
	}
	
	//--------------------------------------------------------------------------
	
	public virtual void FlyToWaypoint (Vector3 point, float duration)
	{
		waypointStart = transform.position;
		waypointEnd = point;
		// For example, a duration of 10 started at t=100 gives waypointTimer 110, and at t=105
		// Update's fraction (105-(110-10))/10 is 0.5, the halfway point.
		waypointTimer = Time.time + duration;
		waypointDuration = duration;
	}
	
	public virtual void FlyToNextWaypoint (float duration)
	{
		waypointIndex++;
		if (waypointIndex >= waypointList.Length)
			waypointIndex = 0;
		FlyToWaypoint(waypointList[waypointIndex], duration);
	}
	
	public virtual void SetWaypoints (Vector3 [] list)
	{ 
		waypointList = list;
	}
	
	public virtual void SetWaypointIndex (int _index)
	{
		waypointIndex = _index;
	}
	
	public virtual bool WaitingAtWaypoint ()
	{
		// True once the current leg's end time has passed, and also before any leg has started.
		return Time.time > waypointTimer;
	}
	
	public virtual void CeaseFire ()
	{
		// disable guns
		for (int i = 0; i < weapons.Length; i++)
		{
			// Skips entries that are unset or whose objects were destroyed.
			if (weapons[i] == null)
				continue;
			
			weapons[i].disabled = true;
			
			// make guns invulnerable to projectiles
			if (weapons[i].GetComponent(typeof(CharacterStatus)))
				(weapons[i].GetComponent(typeof(CharacterStatus)) as CharacterStatus).invulnerable = true;
		}
		(GetComponent(typeof(CharacterStatus)) as CharacterStatus).invulnerable = true;
		
		// update indicators (green)
		networkView.RPC("ChangeColorRPC", RPCMode.All, 2);
	}
	
	public virtual void ResumeFire (int numTargets)
	{
		// reenable guns
		for (int i = 0; i < weapons.Length; i++)
		{
			if (weapons[i] == null)
				continue;
			
			weapons[i].disabled = false;
			
			// make gun vulnerable to projectiles
			if (weapons[i].GetComponent(typeof(CharacterStatus)))
				(weapons[i].GetComponent(typeof(CharacterStatus)) as CharacterStatus).invulnerable = false;
		}
		(GetComponent(typeof(CharacterStatus)) as CharacterStatus).invulnerable = false;
		
		// update indicators (red with targets, yellow without)
		if (numTargets > 0)
			networkView.RPC("ChangeColorRPC", RPCMode.All, 1);
		else
			networkView.RPC("ChangeColorRPC", RPCMode.All, 0);
	}
	
	/// <summary>
	/// Runs on every peer through RPCMode.All, so all players see the same radius tint: 1 is red, 2
	/// is green, and any other value is yellow.
	/// </summary>
	[RPC]
	public virtual void ChangeColorRPC (int colorInt)
	{
		Color color;
		if (colorInt == 1)
			color = Color.red;
		else if (colorInt == 2)
			color = Color.green;
		else
			color = Color.yellow;
		
		color.a = 0.2f;
		radiusIndicator.material.SetColor("_TintColor", color);
	}
	
	
	//--------------------------------------------------------------------------
	
	public virtual void Die (Vector3 dummyLoc)
	{
		// Only the server spawns drops, and Network.Instantiate replicates them to clients.
		if (Network.isClient)
			return;
		
		// give random item
		Vector3	location	=	transform.position;
		int numItems	=	4;
		location.y			=	0;
		
		int dice		=	Random.Range(0, randomItemDrop.Length);
		// An empty slot in randomItemDrop means that roll drops nothing.
		if (!randomItemDrop[dice])
			return;
		
		// Places numItems copies one unit out on a circle at ground level. With 4, the angles 0,
		// 90, 180 and 270 degrees give offsets of +X, +Z, -X and -Z.
		for (int i = 0; i < numItems; i++)
			Network.Instantiate(randomItemDrop[dice], location + Vector3.right * Mathf.Cos(2 * Mathf.PI / numItems * i) + Vector3.forward * Mathf.Sin(2 * Mathf.PI / numItems * i), Quaternion.identity, 0);
	}
	
}
