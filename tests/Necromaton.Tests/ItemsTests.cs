using UnityEngine;
using Xunit;

public class ItemsTests
{
	[Fact]
	public void J36_AGearItemClickedIsPickedIntoItsSlotWithItsBuffAndItsHUDSlotDropsIt ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus status = (CharacterStatus)avatar.GetComponent(typeof(CharacterStatus));
		Item item = (Item)Object.FindObjectOfType(typeof(Item));
		int slot = (int)item.gearLocation;
		Host.SetMouse(Camera.main.WorldToScreenPoint(item.transform.position + 0.5f * Vector3.up));
		Host.KeyDown(KeyCode.Mouse1);
		Host.Step();
		Host.KeyUp(KeyCode.Mouse1);
		Host.Run(5f);
		Assert.Equal(item.gameObject, status.items[slot]);
		Assert.True(item.beingCarried);
		Assert.True(status.HasBuff(item.gearBuffIDs[0]));

		UICamera.currentTouchID = -2;
		GameObject.Find("Item " + (slot + 1)).transform.GetChild(0).SendMessage("OnClick");
		UICamera.currentTouchID = -1;
		Host.Step();
		Assert.Null(status.items[slot]);
		Assert.False(item.beingCarried || status.HasBuff(item.gearBuffIDs[0]));
	}

	static Item Made (string path)
	{
		return (Item)((GameObject)Object.Instantiate(Resources.Load("Items/Gear/" + path), new Vector3(50, 0, 20), Quaternion.identity)).GetComponent(typeof(Item));
	}

	// A consumable of one charge, made of a gear's body.
	static Item Consumable ()
	{
		Item item = Made("Green/BasicBoots");
		item.tooltipKey = "ITEM_BLOODPACK";
		item.gearBuffExists = false;
		item.gearLocation = ItemLocation.Backpack;
		item.consLimitedCharges = true;
		item.consNumberCharges = 1;
		return item;
	}

	[Fact]
	public void ConsumablesStackTheirChargesAndGearAboveTheLevelWaitsInTheBackpack ()
	{
		CharacterStatus status = (CharacterStatus)Game.Play().GetComponent(typeof(CharacterStatus));
		Item first = Consumable(), second = Consumable(), heavy = Made("Blue/IdiotProofBoots");
		status.PickUpItem(first.gameObject);
		status.PickUpItem(second.gameObject);
		Assert.Equal(first.gameObject, status.items[0]);
		Assert.Equal(2, first.consNumberCharges);
		Assert.Null(status.items[1]);
		status.PickUpItem(heavy.gameObject);
		Assert.Equal(heavy.gameObject, status.items[1]);
		Assert.Null(status.items[(int)ItemLocation.Foot]);
	}
}
