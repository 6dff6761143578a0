/*
 * Drives one skill button on the HUD. SetIcon sets the icon, the upgrade index, the input source
 * and both tooltips; it is a coroutine and must be started with StartCoroutine. SetCooldownMana,
 * SetAvailable and SetLevel then update the overlays as the skill changes. A click sends a
 * SkillUpgrade input either straight to the server or through an RPC, and hovering shows the bound
 * key.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GUISkill : MonoBehaviour 
{
	public UISprite cooldownLightBox;
	public UISprite cooldownDarkBox;
	public GameObject skillAvailableBox;
	public UISprite skillAvailableAlert;
	public UILabel skillLevel;
	public UISprite lockIcon;
	public TweenAlpha overlaySprite;
	public UILabel overlayText;
	public GUISkillTooltip mainTooltip;
	public GUISkillTooltip increaseTooltip;
	
	private int levelUpIndex;
	private CharacterInput charInput;
	private InputKey inputKey = InputKey.None;
	private string tooltip;
	
	public virtual  void Awake() 
	{
		skillAvailableBox.active	= false;
		cooldownDarkBox.active		= false;	
		cooldownLightBox.active		= false;
	}

	public virtual IEnumerator SetIcon( string iconString, string tooltipKey, int numLevels, int _levelUpIndex, CharacterInput input, Color availableColor, InputKey _inputKey )
	{
		(GetComponent(typeof(UITexture)) as UITexture).mainTexture	= (Texture)Resources.Load( "GUI/SkillIcons/" + iconString );
		levelUpIndex	= _levelUpIndex;
		charInput		= input;
		skillAvailableBox.active = true;
		skillAvailableAlert.color = availableColor;
		inputKey		= _inputKey;
		
		mainTooltip.SetTooltips( tooltipKey, numLevels );
		increaseTooltip.SetTooltips( tooltipKey, numLevels );
		
		// Once the frame ends, the available, cooldown and energy boxes are hidden again, leaving
		// them for SetAvailable and SetCooldownMana to show.
		yield return new WaitForEndOfFrame();
		skillAvailableBox.active	= false;
		cooldownDarkBox.active		= false;	
		cooldownLightBox.active		= false;
	}
		
	public virtual void ButtonClicked()
	{
		charInput.SetClickBlocker();
		// The host calls SendUserInput locally, while clients send the same arguments by RPC. The
		// upgrade index travels as a vector with all three parts equal, so index 2 is sent as (2,
		// 2, 2).
		if ( Network.isServer )
			charInput.SendUserInput( (int)InputKey.SkillUpgrade, true, levelUpIndex * Vector3.one, Camera.main.transform.position, Network.player, NetworkViewID.unassigned );
		else
			charInput.networkView.RPC( "SendUserInput", RPCMode.Server, (int)InputKey.SkillUpgrade, true, levelUpIndex * Vector3.one, Camera.main.transform.position, Network.player, NetworkViewID.unassigned );
	}
	
	public virtual void SetCooldownMana( float ratio, bool enoughEnergy )
	{
		// A positive ratio shows the dark box filled to that ratio over the light box. At zero or
		// below, the dark box hides and the light box stays only when energy is short.
		if ( ratio > 0 )
		{
			cooldownLightBox.active	= true;
			cooldownDarkBox.active	= true;
			cooldownDarkBox.fillAmount			= ratio;
		}
		else
		{
			if ( enoughEnergy )
				cooldownLightBox.active	= false;
			else
				cooldownLightBox.active	= true;
			
			cooldownDarkBox.active				= false;
		}
	}
	
	public virtual  void SetAvailable( bool isAvailable )
	{
		// The available box and the collider are switched in opposite directions. The overlay
		// sprite and text follow the collider.
		if ( isAvailable )
		{
			skillAvailableBox.active	= true;
			collider.enabled	= false;
			overlaySprite.active			= false;
			overlayText.active				= false;
		}
		else
		{
			skillAvailableBox.active	= false;
			collider.enabled	= true;
			overlaySprite.active			= true;
			overlayText.active				= true;
		}
	}

	public  virtual void SetLevel( int level )
	{
		// A level above 0 shows its number. A level below -50 hides both the lock and the label.
		// Levels from -50 to 0 show the lock with blank text.
		if ( level > 0 )
		{
			skillLevel.text = string.Empty + level;
			lockIcon.active	= false;
		}
		else if ( level < -50 )
		{
			lockIcon.active	= false;
			skillLevel.active	= false;
		}
		else
		{
			skillLevel.text = string.Empty;
			lockIcon.active	= true;
		}
		
		// The tooltips are indexed from 0, so skill level 1 selects tooltip entry 0, and level 0
		// gives -1, which OnTooltip clamps to 0.
		mainTooltip.SetLevel( level - 1 );
		increaseTooltip.SetLevel( level - 1 );
	}
	
	public virtual  void OnHover( bool isOver )
	{
		var keys	= NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
		// Skills with no key binding show no hover overlay. The tween plays backward on hover and
		// forward when the pointer leaves.
		if ( inputKey == InputKey.None ) return;
		overlaySprite.Play( !isOver );
		if ( isOver )
			overlayText.text = string.Empty + keys[(int)inputKey];
		else
			overlayText.text = string.Empty;
	}
}
