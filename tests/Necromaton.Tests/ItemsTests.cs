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
}
