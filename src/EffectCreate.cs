using UnityEngine;
using System.Collections;
using System.Collections.Generic;
		
[System.Serializable]
public class EffectCreate : EffectClass {
	public GameObject[]	creationPrefab;						//prefab for creation
	public bool			activateChainedEffects = true;		//whether to go into the created object and activate any raw effects. (explosions)
	public bool			useEffectLocationToSpawn;			//whether to use the location passed into Activate or you the location the instance prefab is located
	public int 			copies = 1;							//how many of the same object to spawn when called
	public int 			maxInstances = 100;					//The maximum number of this effect that can exist in the scene
	public bool			shouldReplaceAfterMax = true;		//If this object is created after the max number of instances, replace the oldest instance instead of being prevented from spawning
	public Vector3[]	offsets;							//This is a list of offsets that each instance will spawn at. If there are more copies than offsets, it will not spawn if its out of range.
	public bool			randomSpawnLocation;				//This effect will get all of the GameObjects tagged with spawnLocationTag and the copies will be spawned in random locations
	public bool			randomCreationPrefab;				//This effect's creation prefab will be a random one of the ones specified in createPrefab - use to randomly spawn orbs
	public string		spawnLocationTag = string.Empty;	//This effect's spawning tag
	public string[]  	avoidanceLayers;					//Layers to search for before spawning
	[HideInInspector]
	public UnityScript.Lang.Array	createdArray = new UnityScript.Lang.Array();					// this array holds the list of gameObjects created
	private UnityScript.Lang.Array	spawnLocations = new UnityScript.Lang.Array();			//List of gameObjects that can spawn the creation effect randomly
	private int	  		avoidanceMask;				//combined layermask to check against before spawning
	
	//called once on init
	public override IEnumerator StartRoutine () {
		//Get all spawn locations if this effect's created objects should spawn at random locations
		if(randomSpawnLocation){
			// Spawn points are collected once. Objects tagged later are never used.
			GameObject[] arrayOfSpawnLocations = GameObject.FindGameObjectsWithTag(spawnLocationTag);
			for(int i = 0; i < arrayOfSpawnLocations.Length; i++){
				if(arrayOfSpawnLocations[i].GetComponent<Transform>()){
					spawnLocations.Add(arrayOfSpawnLocations[i].GetComponent<Transform>());
				}
			}
		}
		//Merge all of the layers in avoidanceLayers
		foreach(string str in avoidanceLayers){
			// An unknown layer name gives -1, and 1 << -1 sets bit 31.
			avoidanceMask |= 1 << LayerMask.NameToLayer(str);
		}
	
		return new object[0].GetEnumerator();
	}
	
	public override IEnumerator Activate( Vector3 _location, GameObject target, GameObject owner, int effectLevel ) { //make a copy of this object
		// Only the server or a standalone game creates objects. An empty creationPrefab does
		// nothing.
		if (Network.isClient || creationPrefab.Length <= 0) {
			yield break;
		}
		
		Vector3 offsetLocation = OffsetLocation( _location, owner );
		
		// Display uses the level before levelBoost is added below.
		EffectDisplayPrefabRoutine( offsetLocation, target, owner, effectLevel );

		// One frame passes after the display RPCs before pruning and spawning.
		yield return null;
		
		//clear all destroyed objects
		for(int i = 0; i < createdArray.length; i++){
			// Destroyed objects test as null. The i-- keeps the element shifted into slot i from
			// being skipped.
			if(!(createdArray[i] as GameObject)){
				createdArray.RemoveAt(i);
				i--;
			}
		}
		
		if(useEffectLocationToSpawn){
			_location = offsetLocation;
		}
		else{
			_location = transform.position;
		}

		effectLevel = effectLevel + levelBoost;
		if(randomSpawnLocation){
			// With no spawn points, no copies are made.
			for(int i = 0; i < copies && spawnLocations.length > 0; i++){
				//Go to a random spawn location
				int randomIndex = Random.Range(0, spawnLocations.length);
				
				//BREAK AND RETURN IF THERE IS NO VALID SPOT OR IF RAN OUT OF ATTEMPTS!
				Collider[] colliders;
				//Randomly Search For A Player Spot
				int triesUntilGiveUp; //to prevent infinite loop, function should end
				// Up to ten random points per copy, each rejected if a 10-unit sphere there
				// touches avoidanceMask. After ten rejections that copy is skipped.
				for(triesUntilGiveUp = 0; triesUntilGiveUp<10; triesUntilGiveUp++){
					colliders = Physics.OverlapSphere(((Transform)spawnLocations[randomIndex]).position, 10, avoidanceMask);
					
					//If there is something in the way
					if(colliders.Length > 0){
						//Set new random index and try again
						randomIndex = Random.Range(0, spawnLocations.length);
					}
					else{
						StartCoroutine_Auto(CreationRoutine(((Transform)spawnLocations[randomIndex]).position, offsetLocation, target, owner, effectLevel));
						yield return null;
						
						break;	//And exit the loop - this will allow future weapons to spawn
					}
				}
			}
		}
		else{		//Just spawn the object at this object's transform
			// One copy per frame. Offsets turn with this object's rotation; copies past the end of
			// offsets spawn at the base location with no offset.
			for(int i = 0; i < copies; i++){
				
				if(offsets != null && offsets.Length > i){
					StartCoroutine_Auto(CreationRoutine(_location + transform.rotation * offsets[i], offsetLocation, target, owner, effectLevel));
				}
				else{
					StartCoroutine_Auto(CreationRoutine(_location, offsetLocation, target, owner, effectLevel));
				}
		
		yield return null;
			
			}
		}
	}
	
	/// <summary>
	/// Nothing yields before the Add below, so copies started in the same frame each count the
	/// previous one toward the cap.
	/// </summary>
	public virtual IEnumerator CreationRoutine( Vector3 spawnLoc, Vector3 effectLoc, GameObject target, GameObject owner, int effectLevel) {
		//If the weapon's instance cap is reached
		if(createdArray.length >= maxInstances && createdArray.length > 0){
			//Either replace or block spawning more weapons if this hits the cap
			if(shouldReplaceAfterMax){
				//destroy the object instead
				//If the dead object had RPCs destroy them
				//go into children
				
		    	if(((GameObject)createdArray[0]).GetComponent<NetworkView>()){
		    		// Buffered RPCs of the oldest object and its child views are removed before it
		    		// is destroyed, so they are not replayed to later joiners.
		    		Network.RemoveRPCs(((GameObject)createdArray[0]).GetComponent<NetworkView>().viewID);
				}
				foreach(NetworkView nv in ((GameObject)createdArray[0]).GetComponentsInChildren<NetworkView>()){
					Network.RemoveRPCs(nv.viewID);
				}
		       	Network.Destroy((GameObject)createdArray[0]);
				createdArray.RemoveAt(0);
			}
			else{ 
				yield break;
			}
		}
 
		//creation of the object
		int prefabIndex;
		if(randomCreationPrefab){
			// With three prefabs the float falls in [0, 2.999) and truncates to 0, 1 or 2.
			prefabIndex = (int)Random.Range(0f, creationPrefab.Length - 0.001f);
		}
		else{
			prefabIndex = Mathf.Clamp(effectLevel, 0, creationPrefab.Length-1);
		}
		
		GameObject aCreation = null;
		// An empty prefab slot creates nothing and records nothing.
		if(creationPrefab[prefabIndex]){
			aCreation = Network.Instantiate(creationPrefab[prefabIndex], spawnLoc, transform.rotation, 0) as GameObject;
			LevelManager.levelManager.CreationMessage(aCreation);
		}
		
		else{ 

			yield break;
		}
		
		//Activates effects on the created object has any
		if(activateChainedEffects && aCreation.GetComponent<EffectClass>()){
			StartCoroutine_Auto( aCreation.GetComponent<EffectClass>().Activate(effectLoc, target, owner, effectLevel));
		}
		//Give Followers
		if(owner){
			

			CharacterStatus playerStats = owner.GetComponent<CharacterStatus>();
			if(aCreation.GetComponent<CharacterStatus>() && playerStats && aCreation.networkView){
				
				int aLevel = 0;
				// AllBuffered so later joiners also initialise it. The follower takes the owner's
				// player and name at level 0.
				aCreation.networkView.RPC("InitializeStats", RPCMode.AllBuffered, playerStats.networkPlayer, playerStats.playerName, aLevel, 0, 0, 0);
			
				// Only creations that can move are told to follow.
				if(aCreation.GetComponent<CharacterMover>()){
					aCreation.GetComponent<CharacterStatus>().CommandFollow(owner);
				}
			}
		
		}
		
		createdArray.Add(aCreation);
		
		
		yield return null;
	}

	public override void Activate () {
		StartCoroutine_Auto( Activate(transform.position, null, null, 0) );
	}
	
	/// <summary>
	/// Returns null for an index past the end.
	/// </summary>
	public virtual GameObject GetCreations( int index ) {
		if(index < createdArray.length){
			return (GameObject)createdArray[index];
		}
		else{
			return null;
		}
	}
}
