// The parts of the first scene's HUD that its hovers, tooltips and transmissions reach: the
// tooltip manager, the stats tooltips, the skills' tooltips, the transmission window (for the
// transmissions that show in it), and the minimap's collider, its picture placed from its corner.
using UnityEngine;

public static partial class Scenes
{
	static void HUDParts (GUIHUD hud)
	{
		Builder.Fill(Builder.Add<GUITooltipManager>("Tooltip", hud.transform.parent));
		GUITransmission transmission = Builder.Add<GUITransmission>("Transmission", hud.transform);
		transmission.transmissionTypes = new TransmissionType[] { TransmissionType.Classic, TransmissionType.ClassicNoClick, TransmissionType.ClassicPaused };
		Builder.Fill(transmission);
		for (int i = 0; i < 5; i++) ((GUIStatsTooltip)hud.statsLabels[i].gameObject.AddComponent(typeof(GUIStatsTooltip))).statTooltipType = (StatTooltipType)(i + 1);
		GUISkill skill = (GUISkill)hud.hudSkillPrefab.GetComponent(typeof(GUISkill));
		skill.mainTooltip.tooltipType = TooltipType.Skill;
		skill.increaseTooltip.tooltipType = TooltipType.SkillIncrease;
		// the minimap sits in the screen's bottom left corner
		BoxCollider box = (BoxCollider)hud.minimap.gameObject.AddComponent(typeof(BoxCollider));
		UIWidget map = (UIWidget)hud.minimap.GetComponent(typeof(UIWidget));
		map.rawPivot = UIWidget.Pivot.BottomLeft;
		hud.minimap.transform.localPosition = new Vector3(-Screen.width / 2, -Screen.height / 2, 0);
		box.center = new Vector3(map.width / 2, map.height / 2, 0);
		box.size = new Vector3(map.width, map.height, 1);
	}
}
