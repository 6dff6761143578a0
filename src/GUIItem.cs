/*
 * Shows one inventory slot of the HUD. GUIHUD calls SetIcon once and SetItem every frame, and
 * Update turns each item change into an icon swap and a pickup or drop sound while also showing
 * cooldown and charges. Clicks send drop or other input for this slot to the server, and hovering
 * shows the slot's key binding.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIItem : MonoBehaviour
{
	public UISprite cooldownLightBox;

	public UISprite cooldownDarkBox;

	public UILabel itemCharges;

	public TweenAlpha overlaySprite;

	public UILabel overlayText;

	private Item item;

	/// <summary>
	/// Set by SetItem so that Update reacts only once per change.
	/// </summary>
	private bool itemDetected;

	private Texture defaultIcon;

	private int itemIndex;

	private CharacterInput charInput;

	private InputKey inputKey = InputKey.None;

	public virtual void Awake()
	{
		// The cooldown boxes start hidden until SetCooldown receives a positive ratio.
		cooldownDarkBox.active = false;
		cooldownLightBox.active = false;
	}

	public virtual void Update()
	{
		if (item)
		{
			if (!itemDetected)
			{
				itemDetected = true;
				if (item.icon)
				{
					((UITexture)GetComponent(typeof(UITexture))).mainTexture = item.icon;
				}
				MasterAudio.PlaySoundAndForget("GUI_Other", 1f, null, 0, "ItemPickup");
			}
			ActiveSkill consActiveSkill = item.consActiveSkill;
			if (consActiveSkill != null && consActiveSkill.cooldown.Length > 0)
			{
				// Uses the same remaining-over-total ratio as the HUD skills, taken from the first
				// cooldown entry.
				SetCooldown((consActiveSkill.cooldownEndTime - Time.time) / consActiveSkill.cooldown[0]);
			}
			else
			{
				SetCooldown(-1f);
			}
			if (item.consLimitedCharges)
			{
				itemCharges.text = string.Empty + item.consNumberCharges;
			}
			else
			{
				itemCharges.text = string.Empty;
			}
		}
		else if (itemDetected)
		{
			itemDetected = false;
			((UITexture)GetComponent(typeof(UITexture))).mainTexture = defaultIcon;
			SetCooldown(-1f);
			itemCharges.text = string.Empty;
			MasterAudio.PlaySoundAndForget("GUI_Other", 1f, null, 0, "ItemDrop");
		}
	}

	public virtual void SetIcon(Texture _defaultIcon, int _itemIndex, CharacterInput input, InputKey _inputKey)
	{
		defaultIcon = _defaultIcon;
		((UITexture)GetComponent(typeof(UITexture))).mainTexture = _defaultIcon;
		itemIndex = _itemIndex;
		charInput = input;
		inputKey = _inputKey;
		cooldownDarkBox.active = false;
		cooldownLightBox.active = false;
	}

	public virtual void SetCooldown(float ratio)
	{
		if (!(ratio <= 0f))
		{
			cooldownLightBox.active = true;
			cooldownDarkBox.active = true;
			cooldownDarkBox.fillAmount = ratio;
		}
		else
		{
			cooldownLightBox.active = false;
			cooldownDarkBox.active = false;
		}
	}

	public virtual void SetItem(Item _item)
	{
		if (!(item == _item))
		{
			item = _item;
			// A new item leaves this false, so Update shows its icon and plays the pickup sound.
			// Clearing the slot sets it true, so Update restores the default icon and plays the
			// drop sound. Reassigning the same item does nothing, which lets GUIHUD call this
			// every frame.
			itemDetected = _item == null;
		}
	}

	public virtual void ButtonClicked()
	{
		KeyCode[] keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
		charInput.SetClickBlocker();
		// Holding S outside RTS control, or a click that NGUI reports as touch -2 (the right mouse
		// button), drops the item. Any other click sends RBReviveSelf.
		if (!NetworkLevelLoad.networkLevelLoad.GetRTSControl() && Input.GetKey(keyBindings[(int)InputKey.S]))
		{
			ItemInput(InputKey.RBDropItem);
		}
		else if (UICamera.currentTouchID == -2)
		{
			ItemInput(InputKey.RBDropItem);
		}
		else
		{
			ItemInput(InputKey.RBReviveSelf);
		}
	}

	public virtual void OnHover(bool isOver)
	{
		KeyCode[] keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
		if (inputKey != InputKey.None)
		{
			// Only slots bound to a key react to hover.
			overlaySprite.Play(!isOver);
			if (isOver)
			{
				overlayText.text = string.Empty + keyBindings[(int)inputKey];
			}
			else
			{
				overlayText.text = string.Empty;
			}
		}
	}

	public virtual void ItemInput(InputKey key)
	{
		if (Network.isServer)
		{
			// The slot index travels as a vector, so slot 2 sends (2, 2, 2). On the server the
			// input is handled directly; a client sends the same arguments to the server by RPC.
			charInput.SendUserInput((int)key, true, itemIndex * Vector3.one, Camera.main.transform.position, Network.player, NetworkViewID.unassigned);
		}
		else
		{
			charInput.networkView.RPC("SendUserInput", RPCMode.Server, (int)key, true, itemIndex * Vector3.one, Camera.main.transform.position, Network.player, NetworkViewID.unassigned);
		}
	}

	public virtual void OnTooltip(bool show)
	{
		if (show && item)
		{
			UITooltip.ShowText(item.tooltip);
		}
		else
		{
			// Passing null hides the tooltip.
			UITooltip.ShowText(null);
		}
	}

	public virtual void Main()
	{
	}
}
