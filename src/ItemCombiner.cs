/*
 * Turns hardware items on the crafting platform into upgrades, and does its work only on the
 * server. CraftItems sorts gear by slot, then destroys stat hardware into four charge totals and
 * passes each special hardware to InfuseSpecialStat. The totals first level up civilians gathered
 * by the base class, and whatever is left goes to DistributeStats. DistributeStats appends buff
 * IDs round robin through the shared gearListIndex. Each added buff also appends a tooltip line
 * through a buffered RPC.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class ItemCombiner : ItemCrafter {
	
	public GameObject itemGlowPrefab;
	
	/// <summary>
	/// Where the next distributed stat lands; it carries over between the four DistributeStats
	/// calls, so each stat type continues the rotation instead of restarting at the first piece.
	/// </summary>
	private int gearListIndex = 0;

	
	#region Craft Hardware
	public override IEnumerator CraftItems() {		
		if (Network.isClient) return null;
		
		int attackCount = 0;
		int defenseCount = 0;
		int engineerCount = 0;
		int mobilityCount = 0;
		
		// Gear is any item with gearBuffExists; the slot lists hold the same items split by
		// location, so each special hardware can only join gear of its matching slot.
		Array gearList = new Array();
		Array bootList = new Array();
		Array shieldList = new Array();
		Array badgeList = new Array();
		Array armList = new Array();
		
		//cache all gear items
		foreach (Item i in itemArray) {
			if (!i) continue;
			if (i.gearBuffExists) {
				gearList.Add(i);
				
				ItemLocation locations = i.gearLocation;
				
				if (locations == ItemLocation.Head)
					badgeList.Add(i);
				else if (locations == ItemLocation.Chest)
					shieldList.Add(i);
				else if (locations == ItemLocation.Arm)
					armList.Add(i);
				else if(locations == ItemLocation.Foot)
					bootList.Add(i);
			}
		}

		//cache and/or destroy all useful hardware
		foreach (Item i in itemArray) {
			if (!i) continue;
			
			// Stat hardware adds its charges to a total and is destroyed at once; special hardware
			// is destroyed only if InfuseSpecialStat finds gear for it. Other keys are ignored.
			switch(i.tooltipKey) {
				case "ITEM_ENGINEERING_HARDWARE":
					engineerCount += i.consNumberCharges;
					StartCoroutine(i.DestroyItem());
				break;
				case "ITEM_MOBILITY_HARDWARE":
					mobilityCount += i.consNumberCharges;
					StartCoroutine(i.DestroyItem());
				break;
				case "ITEM_COMBAT_HARDWARE":
					attackCount += i.consNumberCharges;
					StartCoroutine(i.DestroyItem());
				break;
				case "ITEM_DEFENSIVE_HARDWARE":
					defenseCount += i.consNumberCharges;
					StartCoroutine(i.DestroyItem());
				break;
				case "ITEM_MAGNETICBOOTS_HARDWARE":
					InfuseSpecialStat(i, bootList, BuffID.HardwareMagneticBoots, i.tooltipKey);
				break;
				case "ITEM_RADIATIONSHIELD_HARDWARE":
					InfuseSpecialStat(i, shieldList, BuffID.HardwareRadiationShield, i.tooltipKey);
				break;
				case "ITEM_SECURITYBADGE_HARDWARE":
					InfuseSpecialStat(i, badgeList, BuffID.HardwareSecurityBadge, i.tooltipKey);
				break;
			}
		}
		
		//level-up civilians
		Array deserterList = new Array();
		// A copy, so civilians can be dropped from it without touching civilianArray, which the
		// base class later uses to release them.
		foreach (object c in civilianArray)
			deserterList.Add(c);
		int levelingUpCount = 0;
		if (deserterList.length > 0) {
			// levelingUpCount is incremented before the switch, so the order is defense, mobility,
			// engineering, then attack. Example with attack 1 and defense 1: pass one spends
			// defense, two passes find mobility and engineering empty, pass four spends attack,
			// and the loop ends with all totals at zero.
			while (attackCount + defenseCount + mobilityCount + engineerCount > 0 && deserterList.length > 0) {
				GameObject civilian = (GameObject)deserterList[0];
				if (civilian.GetComponent<CharacterStatus>().level >= 3) {
					deserterList.RemoveAt(0);
					continue;
				}
				
				levelingUpCount += 1;
				if (levelingUpCount >= 4) levelingUpCount = 0;
				
				switch(levelingUpCount) {
					case 0: if (attackCount > 0) {
						attackCount -= 1;
						civilian.GetComponent<CharacterStatus>().LevelUp();
					}
					break;
					case 1: if (defenseCount > 0) {
						defenseCount -= 1;
						civilian.GetComponent<CharacterStatus>().LevelUp();
					}
					break;
					case 2: if (mobilityCount > 0) {
						mobilityCount -= 1;
						civilian.GetComponent<CharacterStatus>().LevelUp();
					}
					break;
					case 3: if (engineerCount > 0) {
						engineerCount -= 1;
						civilian.GetComponent<CharacterStatus>().LevelUp();
					}
					break;
					default: levelingUpCount = 0;
					break;
				}
			}
		}
		deserterList = null;
		
		//distribute the rest over the gear
		if (gearList.length > 0) {
			gearListIndex = 0;
			
			DistributeStats(attackCount, gearList, BuffID.HardwareAttack, "ITEM_COMBAT_HARDWARE");
			DistributeStats(defenseCount, gearList, BuffID.HardwareDefense, "ITEM_DEFENSIVE_HARDWARE");
			DistributeStats(mobilityCount, gearList, BuffID.HardwareMobility, "ITEM_MOBILITY_HARDWARE");
			DistributeStats(engineerCount, gearList, BuffID.HardwareEngineering, "ITEM_ENGINEERING_HARDWARE");
		}
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	/// <summary>
	/// Adds one buffID per charge and wraps gearListIndex at the end, so a piece can get the same
	/// buff several times. Example with three pieces, 2 attack then 2 defense: attack goes to
	/// pieces 0 and 1, and defense to pieces 2 and 0. gearList must not be empty.
	/// </summary>
	public virtual void DistributeStats(int statCount, Array gearList, BuffID buffID, string hardwareTooltipKey) {
		while (statCount > 0) {
			Item gear = gearList[gearListIndex] as Item;
			// Arrays have a fixed size, so a copy one longer is built with the new ID last.
			BuffID[] temp = new BuffID[gear.gearBuffIDs.Length + 1];
			for (int j = 0; j < gear.gearBuffIDs.Length; j++)
				temp[j] = gear.gearBuffIDs[j];
			temp[temp.Length-1] = buffID;
			gear.gearBuffIDs = temp;
			
			//update the tooltip on the gear piece
			gear.networkView.RPC("AddToTooltip", RPCMode.AllBuffered, "\n\n" + GetComponent<GUISkillTooltip>().GetItemTooltip(hardwareTooltipKey));

			//decrement the statCount
			statCount -= 1;
			
			//move to the next gear item
			gearListIndex += 1;
			if (gearListIndex >= gearList.length) gearListIndex = 0;
		}
	}
	
	/** Infuses a special bonus gear stat into the appropriate gear pieces, removes the hardware from the equation. */
	public virtual void InfuseSpecialStat(Item hardware, Array gearList, BuffID buffID, string hardwareTooltipKey) {
		// Only the first piece lacking buffID receives it. If every piece has it, or the list is
		// empty, the hardware survives.
		foreach (Item gear in gearList) {
			bool canCombine = true;
			foreach (BuffID hasBuff in gear.gearBuffIDs) {
				if (buffID == hasBuff) {
					canCombine = false;
					break;
				}
			}
			
			if (canCombine) {
				BuffID[] temp = new BuffID[gear.gearBuffIDs.Length + 1];
				for (int j = 0; j < gear.gearBuffIDs.Length; j++)
					temp[j] = gear.gearBuffIDs[j];
				temp[temp.Length-1] = buffID;
				gear.gearBuffIDs = temp;
			
				//update the tooltip on the gear piece
				gear.networkView.RPC("AddToTooltip", RPCMode.AllBuffered, "\n\n" + GetComponent<GUISkillTooltip>().GetItemTooltip(hardwareTooltipKey));
				
				//destroy the hardware
				StartCoroutine(hardware.DestroyItem());
				
				//network for the visual effect
				int specialStatVisualIndex;
				switch(buffID) {
					case BuffID.HardwareMagneticBoots:
						specialStatVisualIndex = 1;
					break;
					
					case BuffID.HardwareRadiationShield:
						specialStatVisualIndex = 2;
					break;
					
					case BuffID.HardwareSecurityBadge:
						specialStatVisualIndex = 3;
					break;
					
					default: specialStatVisualIndex = 0;
					break;
				}
				networkView.RPC("SpecialStatGlow", RPCMode.AllBuffered, gear.networkView.viewID, specialStatVisualIndex);
				break;
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Does nothing if the gear's view is gone or no prefab is set; the glow is parented to the
	/// gear so it follows it.
	/// </summary>
	[RPC]
	public virtual void SpecialStatGlow(NetworkViewID nvid, int specialStatVisualIndex) {
		NetworkView gearNV = NetworkView.Find(nvid);
		if (!gearNV || !itemGlowPrefab) return;
		GameObject glow = Instantiate(itemGlowPrefab, gearNV.transform.position, gearNV.transform.rotation) as GameObject;
		glow.transform.parent = gearNV.transform;
	}
}
