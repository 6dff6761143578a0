/*
 * Runs a crafting platform through a timed server sequence started from SetSwitch. It gathers
 * items, zombies and civilians within radius of platformSurface and parents them to the platform,
 * then crafts, kills the zombies and releases everything. busy and switchLocked block a second run
 * until the sequence ends. PlatformAnimationClient replays the same animation, sound and door
 * timings on other peers. AcquireItems and ParentCivilians fill the shared arrays that CraftItems
 * and KillZombies read. Here CraftItems does nothing, and subclasses override it.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
[RequireComponent(typeof(NetworkView))]
public class ItemCrafter : MonoBehaviour {
	
	public float radius = 4;
	
	public DoorHandler door;
	public EffectKnockback knockbackEffect;
	public SwitchTrigger switchTrigger;
	public Transform platformSurface;
	public UITweener platform;
	public GameObject platformBlood;
	public GameObject deadZombieRagdoll;
	
	protected bool busy = false;
	protected bool knockingBack = false;
	protected float knockbackTimer = 0;
	
	protected Array itemArray; //holds all items on the weapon crafter platform
	protected Array butcherArray; //holds all zombies on the weapon crafter platform
	protected Array civilianArray; //holds all civilians on the weapon crafter platform

	public virtual void Awake() {
		itemArray = new Array();
		butcherArray = new Array();
		civilianArray = new Array();	

		// Hidden until KillZombies kills a zombie.
		platformBlood.SetActive(false);
	}

	public virtual void Start() {
		door.SetScenery(true);
		platform.PlayReverse();
	}

	public virtual void Update() {
		if (Network.isServer) {
			// knockbackTimer holds the next allowed time, so pulses come every 0.25 s while
			// knockingBack stays set.
			if (knockingBack && (Time.time > knockbackTimer)) {
				knockbackTimer = Time.time + 0.25f;
				StartCoroutine(knockbackEffect.Activate(knockbackEffect.transform.position, null, null, 0));
			}
		}
	}


	//these are inter-chained coroutines, just trust me...
	public virtual IEnumerator SetSwitch(StateTrigger trig) {
		// The waits after the two single frames add up to 13 s and match PlatformAnimationClient,
		// so clients see the platform and door move in step.
		if (Network.isClient || busy) yield break;
		busy = true;
		switchTrigger.switchLocked = true;
		yield return null;
		
		AcquireItems();
		ParentCivilians(true);
		yield return null;

		// Knockback runs from the platform start until 0.5 s after the door scenery turns off.
		knockingBack = true;
		networkView.RPC("PlatformAnimationClient", RPCMode.Others);
		
		platform.enabled =  true;
		platform.Play(true);

		MasterAudio.PlaySound3DAtVector3("Level_Effects", transform.position, 1.0f, null, 0, "WorkshopCraft");
		yield return new WaitForSeconds(1.5f);
		
		door.SetScenery(false);
		yield return new WaitForSeconds(0.5f);
		
		knockingBack = false;
		yield return new WaitForSeconds(2);
				
		StartCoroutine(CraftItems());
		yield return new WaitForSeconds(3);
		
		platform.Play(false);
		yield return new WaitForSeconds(1.5f);
		
		StartCoroutine(KillZombies());
		yield return new WaitForSeconds(0.5f);
				
		knockingBack = true;
		door.SetScenery(true);
		yield return new WaitForSeconds(2);
		
		knockingBack = false;
		yield return new WaitForSeconds(2);
		
		// Civilians are released, surviving items are resynced and itemArray is cleared; only then
		// does the switch unlock.
		ParentCivilians(false);
		
		//"move" the items
		foreach (Item i in itemArray) {
			if (!i) continue;
			i.networkView.RPC("SyncPosition", RPCMode.All, i.transform.position, i.beingCarried);
		}
		
		//clear the arrays after they have been touched
		itemArray.Clear();
		switchTrigger.switchLocked = false;
		busy = false;
	}
	
	//this is the one that runs on the clients
	[RPC]
	public virtual IEnumerator PlatformAnimationClient() {
		// Uses the same waits as SetSwitch; bare waits stand where the server runs knockback,
		// crafting and killing.
		platform.enabled =  true;
		platform.Play(true);
		
		MasterAudio.PlaySound3DAtVector3("Level_Effects", transform.position, 1.0f, null, 0, "WorkshopCraft");
		yield return new WaitForSeconds(1.5f);
		
		door.SetScenery(false);
		yield return new WaitForSeconds(0.5f);
		
		yield return new WaitForSeconds(2);
		
		yield return new WaitForSeconds(3);
		
		platform.Play(false);
		yield return new WaitForSeconds(1.5f);

		yield return new WaitForSeconds(0.5f);
				
		door.SetScenery(true);
		yield return new WaitForSeconds(2);

		yield return new WaitForSeconds(2);
	}
	
	public virtual void AcquireItems() {
		// 1 << layer index turns the named layer into the mask OverlapSphere needs.
		itemArray.Clear();
		
		//getting the items on the platform
		Collider[] itemFinder = Physics.OverlapSphere(platformSurface.position, radius, 1 << LayerMask.NameToLayer("Items"));
		for (int i = 0; i < itemFinder.Length; i++) {
			// Items with beingCarried set are left out; the RPC reparents the others under
			// platformSurface on every peer.
			if (itemFinder[i].GetComponent<Item>() && (itemFinder[i].GetComponent<Item>().beingCarried == false)) { 
				itemFinder[i].transform.parent = platform.transform;
				networkView.RPC("ParentNewItemToPlatform", RPCMode.All, itemFinder[i].networkView.viewID);
				
				itemArray.Add(itemFinder[i].GetComponent<Item>());
			}
		}
		
		//"move" the items
		foreach (Item item in itemArray) {
			item.networkView.RPC("SyncPosition", RPCMode.All, item.transform.position, item.beingCarried);
		}

		//getting the zombies on the platform
		butcherArray.Clear();
		
		// Zombies need a non-trigger collider, the BasicZombie tag and a CharacterStatus. Those
		// with a CharacterMover are rooted, made invulnerable, disarmed and silenced until
		// KillZombies ends them.
		itemFinder = Physics.OverlapSphere(platformSurface.position, radius, 1 << LayerMask.NameToLayer("Zombies"));
		
		for(int i = 0; i < itemFinder.Length; i++) {
			//do error checking on each item
			if ((!(itemFinder[i])) || (!(itemFinder[i].gameObject)) || (itemFinder[i].isTrigger)
				|| (itemFinder[i].gameObject.tag != "BasicZombie") || (!itemFinder[i].GetComponent<CharacterStatus>()))
				continue;
				
			CharacterMover cmTemp = itemFinder[i].GetComponent<CharacterMover>();
			if (cmTemp) {
				CharacterStatus csTemp = itemFinder[i].GetComponent<CharacterStatus>();
				cmTemp.rooted = true;
				cmTemp.knockBackResistance = 1.1f;
				csTemp.invulnerable = true;
				if (csTemp.GetWeapon()) csTemp.GetWeapon().disabled = true;
				if (csTemp.GetComponent<CharacterSkill>()) csTemp.GetComponent<CharacterSkill>().silenced = true;
			}
			
			itemFinder[i].transform.parent = platform.transform;
			butcherArray.Add(itemFinder[i].gameObject);
		}		
	}

	public virtual void ParentCivilians(bool shouldParent) {
		if (shouldParent) {
			// Gathered civilians must have a CharacterMover; the list only grows here and is
			// cleared on release.
			Collider[] itemFinder = Physics.OverlapSphere(platformSurface.position, radius, 1 << LayerMask.NameToLayer("NPCHuman"));
			for (int i = 0; i < itemFinder.Length; i++) {
				if ((!(itemFinder[i])) || (!(itemFinder[i].gameObject)) || (itemFinder[i].isTrigger)
					|| (itemFinder[i].gameObject.tag != "Civilian"))
					continue;
					
				CharacterMover cm = itemFinder[i].GetComponent<CharacterMover>();
				cm.rooted = true;
				cm.knockBackResistance = 1.1f;
		
				itemFinder[i].transform.parent =platform.transform;
				civilianArray.Add(itemFinder[i].gameObject);
			}
		} else {
			foreach (GameObject go in civilianArray) {
				if (go) {
					go.GetComponent<CharacterMover>().rooted = false;
					go.transform.parent = null; //unparent them
				}
			}
			civilianArray.Clear();		
		}
	}
	
	public virtual IEnumerator CraftItems() {
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public virtual IEnumerator KillZombies() {
		// Handles one zombie per frame: a ragdoll spawns 3 units above it on all peers, and its
		// death coroutine starts.
		if (Network.isClient) yield break;
		
		foreach (GameObject go in butcherArray) {
			if ((!go) || (!go.GetComponent<CharacterStatus>())) continue;
			networkView.RPC("KillZombieRPC", RPCMode.All, go.transform.position + Vector3.up*3);
			StartCoroutine(go.GetComponent<CharacterStatus>().DieDestroyObject());
			platformBlood.SetActive(true);
			yield return null;
		}
		butcherArray.Clear();
	}

	[RPC]
	public virtual void KillZombieRPC(Vector3 position) {
		Instantiate(deadZombieRagdoll, position, Quaternion.Euler(360 * Random.value, 360 * Random.value, 360 * Random.value));
	}
	
	[RPC]
	public virtual void ParentNewItemToPlatform(NetworkViewID itemNVID) {
		// Unassigned or vanished view IDs are ignored, so a destroyed item leaves nothing to
		// reparent.
		if (itemNVID == NetworkViewID.unassigned) 
			return;
		NetworkView nView = NetworkView.Find(itemNVID);
		if (nView == null) 
			return;
		nView.transform.parent = platformSurface;
	}
}
