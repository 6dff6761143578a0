/*
 * Shows a tooltip naming a stat. On show, it maps statTooltipType to a display string and passes
 * it to GUITooltipManager with 120 and a right pivot. On hide, it clears the tooltip through
 * UITooltip.ShowText(null).
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class GUIStatsTooltip : MonoBehaviour
{
    public StatTooltipType statTooltipType = StatTooltipType.None;
    
    public virtual void OnTooltip(bool show)
    {
        if(show)
        {
            // For None or any type without a case below, this stays null, and null is what
            // ShowText receives.
            string stringToUse=null;
            switch(statTooltipType)
            {
                case StatTooltipType.Damage:
                    stringToUse="Damage";
                    break;
                case StatTooltipType.AttackSpeed:
                    stringToUse="Attack Speed";
                    break;
                case StatTooltipType.MoveSpeed:
                    stringToUse="Move Speed";
                    break;
                case StatTooltipType.HealthArmor:
                    stringToUse="Health Armor";
                    break;
                case StatTooltipType.ShieldArmor:
                    stringToUse="Shield Armor";
                    break;
                case StatTooltipType.DPS:
                    stringToUse="Damage Per Second";
                    break;
                case StatTooltipType.HealthRegen:
                    stringToUse="Health Regen";
                    break;
                case StatTooltipType.Dodge:
                    stringToUse="Dodge";
                    break;
                case StatTooltipType.Level:
                    stringToUse="Level";
                    break;
                case StatTooltipType.Health:
                    stringToUse="Health";
                    break;
                case StatTooltipType.Shields:
                    stringToUse="Shields";
                    break;
                case StatTooltipType.Energy:
                    stringToUse="Energy";
                    break;
                case StatTooltipType.Experience:
                    stringToUse="Experience";
                    break;
                case StatTooltipType.ZombieCount:
                    stringToUse="Infestation Count";
                    break;
                case StatTooltipType.ZombieLevel:
                    stringToUse="Infestation Level";
                    break;            
            }
            // Turns a literal backslash-n pair into a real line break. None of the strings above
            // contain one, so this only matters for a label that does.
            if(stringToUse!=null)
                stringToUse=stringToUse.Replace("\\n", "\n");
            GUITooltipManager.guiTooltipManager.ShowText(stringToUse, 120, UIWidget.Pivot.Right);
        }
        else
            UITooltip.ShowText(null);
    }
}
