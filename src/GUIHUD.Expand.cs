using UnityEngine;

// The HUD's start state and its expand/contract key.
public partial class GUIHUD
{
	public virtual void Initialize()
	{
		NGUITools.SetActive(victoryWindow.gameObject, false);
		// Reapply the stored state so re-enabling keeps the player's choice.
		ExpandHUD(hudExpanded);
	}
	
	public virtual void ExpandHUD(bool expand)
	{
		hudExpanded = expand;
		NGUITools.SetActive(HUD_left, expand);
		NGUITools.SetActive(HUD_right, expand);
	}
}
