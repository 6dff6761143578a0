/*
 * Updates the selection panel for a clicked object. A unit with a CharacterStatus gets its bars,
 * portrait, level and five stat labels. An object with an Item gets its tooltip shown. When
 * nothing is selected, every group is hidden.
 */
using UnityEngine;

[System.Serializable]
public class GUISelection : MonoBehaviour 
{
	public GameObject select1;
	public GameObject select3;
	public GameObject selectItem;
	public GameObject selectedUnitStuff;
	
	public GUIHealthBar health;
	public GUIHealthBar shields;
	public GUIHealthBar energy;
	
	public UILabel[] labels;
	
	public UITexture portrait;
	public UILabel levelLabel;
	
	public UILabel selectItemLabel;
	
	//shows the selected unit or item, hides all with nothing selected
	public virtual void SetStats(GameObject selected)
	{
		CharacterStatus status = null;
		Item item = null;
		if (selected)
		{
			status = (CharacterStatus)selected.GetComponent(typeof(CharacterStatus));
			item = (Item)selected.GetComponent(typeof(Item));
		}
		bool isUnit = status;
		// Shield and energy bars appear only when the unit has a nonzero maximum for one of them;
		// otherwise the single-bar layout is used.
		bool threeBars = isUnit && (status.maxShields > 0 || status.maxEnergy > 0);
		
		selectedUnitStuff.SetActive(isUnit);
		select1.SetActive(isUnit && !threeBars);
		select3.SetActive(threeBars);
		// An object with both components shows the unit panel and the item panel together.
		selectItem.SetActive(item);
		
		if (item)
			selectItemLabel.text = item.tooltip;
		
		if (!isUnit)
			return;
		
		health.Set(status.health, status.maxHealth);
		if (threeBars)
		{
			shields.Set(status.shields, status.maxShields);
			energy.Set(status.energy, status.maxEnergy);
		}
		portrait.mainTexture = status.portrait;
		levelLabel.text = string.Empty + status.level;
		
		Weapon weapon = status.GetWeapon();
		CharacterMover mover = status.GetMover();
		if (weapon)
		{
			labels[0].text = string.Empty + Mathf.RoundToInt(weapon.damage);
			// Attacks per second are padded with two spaces so Substring(0, 3) never runs short.
			// An attackPeriod of 0.8 gives 1.25, shown as "1.2"; a period of 1 gives "1", shown as
			// "1  ".
			labels[1].text = (string.Empty + (1 / weapon.attackPeriod) + "  ").Substring(0, 3);
		}
		// Labels 0 and 1 keep their old text when the unit has no weapon, and label 2 keeps its
		// old text when it has no mover.
		if (mover)
			labels[2].text = string.Empty + Mathf.RoundToInt(10 * mover.walkSpeed);
		labels[3].text = string.Empty + Mathf.RoundToInt(status.healthArmor * status.effectiveHealthArmor);
		labels[4].text = string.Empty + Mathf.RoundToInt(status.shieldArmor * status.effectiveShieldArmor);
	}
}
