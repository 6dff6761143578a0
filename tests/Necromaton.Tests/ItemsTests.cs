/*
 * Checks that items move between the ground, the avatar's item slots and the HUD. Items are
 * spawned from Resources prefabs or found in the level, then picked up by a right click or by
 * PickUpItem, or used by key. The asserts read the slots, charges and buffs back from
 * CharacterStatus and Item.
 */
using UnityEngine;
using Xunit;

public class ItemsTests
{
	[Fact]
	public void J36_AGearItemClickedIsPickedIntoItsSlotWithItsBuffAndItsHUDSlotDropsIt ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus status = (CharacterStatus)avatar.GetComponent(typeof(CharacterStatus));
		// Takes the first item in the level that has a gear buff, so the buff check below has an
		// ID to look for.
		Item item = (Item)System.Array.Find(Object.FindObjectsOfType(typeof(Item)), i => ((Item)i).gearBuffExists);
		int slot = (int)item.gearLocation;
		// Aims half a unit above the item so the right click lands on it. Five seconds are then
		// given for the avatar to reach it and pick it up.
		Host.SetMouse(Camera.main.WorldToScreenPoint(item.transform.position + 0.5f * Vector3.up));
		Host.KeyDown(KeyCode.Mouse1);
		Host.Step();
		Host.KeyUp(KeyCode.Mouse1);
		Host.Run(5f);
		Assert.Equal(item.gameObject, status.items[slot]);
		Assert.True(item.beingCarried);
		Assert.True(status.HasBuff(item.gearBuffIDs[0]));

		// NGUI's touch ID -2 is the right button; it is set back to -1 so later clicks count as
		// left ones. HUD slots are named from 1, hence slot + 1.
		UICamera.currentTouchID = -2;
		GameObject.Find("Item " + (slot + 1)).transform.GetChild(0).SendMessage("OnClick");
		UICamera.currentTouchID = -1;
		Host.Step();
		Assert.Null(status.items[slot]);
		Assert.False(item.beingCarried || status.HasBuff(item.gearBuffIDs[0]));
	}

	static Item Made (string path)
	{
		return (Item)((GameObject)Object.Instantiate(Resources.Load("Items/" + path), new Vector3(50, 0, 20), Quaternion.identity)).GetComponent(typeof(Item));
	}

	[Fact]
	public void ConsumablesStackTheirChargesAndGearAboveTheLevelWaitsInTheBackpack ()
	{
		CharacterStatus status = (CharacterStatus)Game.Play().GetComponent(typeof(CharacterStatus));
		Item first = Made("Consumables/BloodPack"), second = Made("Consumables/BloodPack"), heavy = Made("Gear/Blue/IdiotProofBoots");
		status.PickUpItem(first.gameObject);
		status.PickUpItem(second.gameObject);
		// The second pack merges into the first, leaving 4 charges in slot 0 and slot 1 empty.
		Assert.Equal(first.gameObject, status.items[0]);
		Assert.Equal(4, first.consNumberCharges);
		Assert.Null(status.items[1]);
		status.PickUpItem(heavy.gameObject);
		// Boots above the avatar's level land in the next backpack slot after the packs, not in
		// the Foot slot.
		Assert.Equal(heavy.gameObject, status.items[1]);
		Assert.Null(status.items[(int)ItemLocation.Foot]);
	}

	static void Press (KeyCode key)
	{
		Host.KeyDown(key);
		Host.Step();
		Host.KeyUp(key);
		Host.Run(0.5f);
	}

	[Fact]
	public void J36_AConsumableUsedByItsKeyCastsItsEffectSpendsItsChargesBetweenCooldownsAndGoes ()
	{
		CharacterStatus status = (CharacterStatus)Game.Play().GetComponent(typeof(CharacterStatus));
		Item pack = Made("Consumables/BloodPack");
		status.PickUpItem(pack.gameObject);
		Assert.Equal(pack.gameObject, status.items[0]);
		Press(KeyCode.Z);
		Assert.True(status.HasBuff(BuffID.ItemBloodPack));
		Assert.Equal(1, pack.consNumberCharges);
		// On its cooldown the key does nothing; after it, the last charge is spent and the pack goes.
		Press(KeyCode.Z);
		Assert.Equal(1, pack.consNumberCharges);
		// Ten seconds outlast both the buff and the cooldown, so the next press spends the last
		// charge and empties slot 0.
		Host.Run(10f);
		Assert.False(status.HasBuff(BuffID.ItemBloodPack));
		Press(KeyCode.Z);
		Assert.True(status.HasBuff(BuffID.ItemBloodPack));
		Assert.Null(status.items[0]);
		Host.Run(0.5f);
		// A destroyed Unity object compares as false, so this checks that the spent pack was
		// destroyed.
		Assert.False(pack);
	}
}
