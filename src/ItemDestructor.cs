using UnityEngine;
using System.Collections;

[System.Serializable]
public class ItemDestructor : ItemCrafter {
	public GameObject attackPrefab;
	public GameObject defensePrefab;
	public GameObject mobilityPrefab;
	public GameObject engineeringPrefab;
			
	// Recycle corresponding item types into a single item for types that were not present in the machine already.
	public override IEnumerator CraftItems() {
		// Only the server runs crafting, so clients stop here and never spawn network objects
		// themselves.
		if(Network.isClient)
			yield break;
		GameObject aGO = null;
		GameObject dGO = null;
		GameObject mGO = null;
		GameObject eGO = null;
		// First pass records hardware already in the machine so recycled gear adds charges to it.
		// If several share a type, the last one in the array is used.
		foreach (Item item in itemArray) {
			if(!item)
				continue;
			switch(item.tooltipKey) {
				case "ITEM_ENGINEERING_HARDWARE":
					eGO = item.gameObject;
				break;
				case "ITEM_MOBILITY_HARDWARE":
					mGO = item.gameObject;
				break;
				case "ITEM_COMBAT_HARDWARE":
					aGO = item.gameObject;
				break;
				case "ITEM_DEFENSIVE_HARDWARE":
					dGO = item.gameObject;
				break;
			}
		}
		foreach (Item item in itemArray) {
			if(!item)
				continue;
			switch(item.tooltipKey) {
				case "ITEM_BASIC_BOOTS":
				case "ITEM_IDIOTPROOF_BOOTS": 
					// Create a new hardware item of the given type, if it didn't exist in the machine already.
					if(mGO) {
						((Item)mGO.GetComponent(typeof(Item))).consNumberCharges++;
					} else {
						// Once this is set, later boots in the same run add charges to this item
						// instead of spawning another.
						mGO = (GameObject)Network.Instantiate(mobilityPrefab, platformSurface.position + new Vector3(0, .1f, -2), Quaternion.identity, 0);
						networkView.RPC("ParentNewItemToPlatform", RPCMode.All, mGO.networkView.viewID);
					}
					StartCoroutine(item.DestroyItem());
					break;
				case "ITEM_BASIC_VEST":
				case "ITEM_IDIOTPROOF_VEST":
					// Create a new hardware item of the given type, if it didn't exist in the machine already.
					if(dGO) {
						((Item)dGO.GetComponent(typeof(Item))).consNumberCharges++;
					} else {
						dGO = (GameObject)Network.Instantiate(defensePrefab, platformSurface.position + new Vector3(-2, .1f, 0), Quaternion.identity, 0);
						networkView.RPC("ParentNewItemToPlatform", RPCMode.All, dGO.networkView.viewID);
					}
					StartCoroutine(item.DestroyItem());
					break;
				case "ITEM_BASIC_HELMET":
				case "ITEM_IDIOTPROOF_HELMET":
					// Create a new hardware item of the given type, if it didn't exist in the machine already.
					if(eGO) {
						((Item)eGO.GetComponent(typeof(Item))).consNumberCharges++;
					} else {
						eGO = (GameObject)Network.Instantiate(engineeringPrefab, platformSurface.position + new Vector3(0, .1f, 2), Quaternion.identity, 0);
						networkView.RPC("ParentNewItemToPlatform", RPCMode.All, eGO.networkView.viewID);
					}
					StartCoroutine(item.DestroyItem());
					break;
				case "ITEM_BASIC_GLOVES":
				case "ITEM_IDIOTPROOF_GLOVES":
					// Create a new hardware item of the given type, if it didn't exist in the machine already.
					if(aGO) {
						((Item)aGO.GetComponent(typeof(Item))).consNumberCharges++;
					} else {
						aGO = (GameObject)Network.Instantiate(attackPrefab, platformSurface.position + new Vector3(2, .1f, 0), Quaternion.identity, 0);
						networkView.RPC("ParentNewItemToPlatform", RPCMode.All, aGO.networkView.viewID);
					}
					StartCoroutine(item.DestroyItem());
					break;
			}
			// Waits one frame after each non-null item, spreading the spawns and destroys over
			// several frames.
			yield return null;
		}
		// The increments above are local to the server. One buffered sync per item, after the
		// loop, sends the final counts to all clients, including ones that join later.
		if(aGO) aGO.networkView.RPC("SyncCharges", RPCMode.AllBuffered, ((Item)aGO.GetComponent(typeof(Item))).consNumberCharges);
		if(dGO) dGO.networkView.RPC("SyncCharges", RPCMode.AllBuffered, ((Item)dGO.GetComponent(typeof(Item))).consNumberCharges);
		if(mGO) mGO.networkView.RPC("SyncCharges", RPCMode.AllBuffered, ((Item)mGO.GetComponent(typeof(Item))).consNumberCharges);
		if(eGO) eGO.networkView.RPC("SyncCharges", RPCMode.AllBuffered, ((Item)eGO.GetComponent(typeof(Item))).consNumberCharges);
	}
}
