using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class HudTests
{
	static GUIHUD HUD { get { return MasterGUI.masterGUI.hud; } }

	static GUISkill Skill (int i) { return (GUISkill)HUD.skillIconPositions[i].GetComponentInChildren(typeof(GUISkill)); }

	static void Key (KeyCode key)
	{
		Host.KeyDown(key);
		Host.Step();
		Host.KeyUp(key);
		Host.Step();
	}

	static KeyCode Binding (int i) { return NetworkLevelLoad.networkLevelLoad.GetKeyBindings()[i]; }

	// What NGUI shows for a hover on the widget.
	static string Tooltip (Component widget)
	{
		// True shows the tooltip. False hides it and leaves the shown text null.
		widget.SendMessage("OnTooltip", true);
		return UITooltip.shownText;
	}

	[Fact]
	public void J66_TheHUDShowsTheAvatarsVitalsSkillsItemsAndSelection ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus status = (CharacterStatus)avatar.GetComponent(typeof(CharacterStatus));
		CharacterSkill skills = (CharacterSkill)avatar.GetComponent(typeof(CharacterSkill));
		status.health = status.maxHealth / 2;
		status.energy = 0;
		status.unusedSkillPoints = 1;
		status.skillLevels[1] = 1;
		// The cooldown ends half of its first-level length from now, so the dark box fills about
		// 0.5. The range below lets the fill drop a little for the time the step takes.
		skills.activeSkills[0].cooldownEndTime = Time.time + skills.activeSkills[0].cooldown[0] / 2;
		LevelManager.levelManager.zombieCount = 7;
		GameObject helmet = (GameObject)Object.Instantiate(Resources.Load("Items/Gear/Green/BasicHelmet"));
		status.PickUpItem(helmet);
		((CharacterInput)avatar.GetComponent(typeof(CharacterInput))).selectedUnit = avatar;
		Host.Step();
		// Both numbers are cut to whole numbers before they are shown.
		Assert.Equal((int)(status.maxHealth / 2) + " / " + (int)status.maxHealth, HUD.avatarHealthBar.amount.text);
		Assert.Equal(0.5f, HUD.avatarHealthBar.bar.fillAmount);
		Assert.Equal("1", HUD.levelLabel.text);
		Assert.Equal("" + Mathf.RoundToInt(status.GetWeapon().damage), HUD.statsLabels[0].text);
		Assert.Equal(7 + " / " + LevelManager.levelManager.zombieCap, HUD.zombieCountBar.amount.text);
		// The first skill cools down halfway; with no energy the others are shaded; a point to spend lights them.
		Assert.True(Skill(0).cooldownDarkBox.active);
		Assert.InRange(Skill(0).cooldownDarkBox.fillAmount, 0.45f, 0.5f);
		Assert.True(Skill(1).cooldownLightBox.active && !Skill(1).cooldownDarkBox.active && Skill(1).skillAvailableBox.active);
		// A skill level of 1 is shown as "2".
		Assert.Equal("2", Skill(1).skillLevel.text);
		// The helmet shows in its slot; the selected unit's stats show.
		Assert.Same(((Item)helmet.GetComponent(typeof(Item))).icon, ((UITexture)HUD.itemIconPositions[3].GetComponentInChildren(typeof(UITexture))).mainTexture);
		GUISelection selection = (GUISelection)HUD.HUD_select.GetComponent(typeof(GUISelection));
		Assert.True(selection.selectedUnitStuff.activeSelf && selection.select3.activeSelf);
		Assert.Equal("1", selection.levelLabel.text);
		// Its key contracts the HUD and expands it again.
		Key(Binding(18));
		Assert.False(HUD.HUD_left.activeSelf || HUD.HUD_right.activeSelf);
		Key(Binding(18));
		Assert.True(HUD.HUD_left.activeSelf && HUD.HUD_right.activeSelf);
	}

	[Fact]
	public void J67_HoveredSkillsStatsAndItemsShowTheirTooltipsFromTheData ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus status = (CharacterStatus)avatar.GetComponent(typeof(CharacterStatus));
		// The Marine's stim pack: its buff's amount at the skill's level, and the next level beside it.
		// Its first row leaves the colour cell empty, as the sheet does for plain text.
		string stim = "Placeholder name for MARINE_STIMPACK\n\nPlaceholder text for MARINE_STIMPACK.\n\nPlaceholder value for MARINE_STIMPACK: ";
		// Level 0 shows +150% and level 1 shows +180%. Each level adds 30 points, and the increase
		// tooltip shows the next level after an arrow.
		status.skillLevels[2] = 0;
		Host.Step();
		Assert.Equal(stim + "+150%", Tooltip(Skill(2).mainTooltip));
		Assert.Equal(stim + "+150% -> +180%", Tooltip(Skill(2).increaseTooltip));
		status.skillLevels[2] = 1;
		Host.Step();
		Assert.Equal(stim + "+180%", Tooltip(Skill(2).mainTooltip));
		Assert.Equal(stim + "+180% -> +210%", Tooltip(Skill(2).increaseTooltip));
		Assert.Equal("Damage", Tooltip(HUD.statsLabels[0]));
		Assert.Equal(120, GUITooltipManager.guiTooltipManager.label.width);
		// A stats label whose type is left at None has no tooltip to show.
		((GUIStatsTooltip)HUD.statsLabels[1].GetComponent(typeof(GUIStatsTooltip))).statTooltipType = StatTooltipType.None;
		// A type of None leaves nothing shown, so the text is null.
		Assert.Null(Tooltip(HUD.statsLabels[1]));
		GameObject helmet = (GameObject)Object.Instantiate(Resources.Load("Items/Gear/Green/BasicHelmet"));
		status.PickUpItem(helmet);
		Host.Step();
		Assert.Equal(((Item)helmet.GetComponent(typeof(Item))).tooltip, Tooltip(HUD.itemIconPositions[3].GetComponentInChildren(typeof(GUIItem))));
		HUD.itemIconPositions[3].GetComponentInChildren(typeof(GUIItem)).SendMessage("OnTooltip", false);
		Assert.Null(UITooltip.shownText);
	}

	[Fact]
	public void HUD_SkillIconsAndTooltipsFollowTheSpecChosenInTheLobby ()
	{
		Game.Offline();
		// Choosing the Division spec before Start changes the skills the avatar comes in with, and
		// so the icons and tooltips.
		Game.Click("Division");
		Game.Click("Start");
		Host.Run(3f);
		Assert.StartsWith("Placeholder name for DEMO_CONCUSSIONROCKET", Tooltip(Skill(0).mainTooltip));
		Assert.StartsWith("Placeholder name for DEMO_SPRINT", Tooltip(Skill(11).mainTooltip));
		Assert.Same(Resources.Load("GUI/SkillIcons/DemoConcussion"), ((UITexture)Skill(0).GetComponent(typeof(UITexture))).mainTexture);
	}

	[Fact]
	public void TooltipLookup_old_FindsATooltipByItsIdAtTheLevelClampedToItsStrings ()
	{
		Host.Reset();
		TooltipLookup_old lookup = null;
		// Building the lookup sets its static instance, which the next line checks.
		Host.Build(() => lookup = Builder.Add<TooltipLookup_old>("Tooltips", null));
		Assert.Same(lookup, TooltipLookup_old.tooltipLookup);
		// The stim pack has four strings, +150% to +240% in steps of 30. Level 1 is the second, -1
		// clamps to the first and 9 clamps to the last.
		Assert.Contains("Attack Speed   +180%", lookup.FindTooltip(TooltipID.MarineStimPack, 1));
		Assert.Contains("Attack Speed   +150%", lookup.FindTooltip(TooltipID.MarineStimPack, -1));
		Assert.Contains("Attack Speed   +240%", lookup.FindTooltip(TooltipID.MarineStimPack, 9));
		Assert.StartsWith("03200240Marksmanship", lookup.FindTooltip(TooltipID.MarineMarksmanshipMastery, 3));
		// An id with no tooltip gives null.
		Assert.Null(lookup.FindTooltip((TooltipID)101, 0));
	}

	// A press or release on the minimap at a point of it, with the mouse button NGUI names.
	static void Press (Vector3 point, int button, bool down)
	{
		// NGUI names the left mouse button -1 and the right -2.
		UICamera.currentTouchID = button;
		// The minimap reads the point from the last hit. The point is given in the minimap's own
		// space and turned into world space here.
		UICamera.lastHit = new RaycastHit { collider = HUD.minimap.collider, point = HUD.minimap.transform.TransformPoint(point) };
		HUD.minimap.SendMessage("OnPress", down);
		Host.Step();
	}

	[Fact]
	public void J68_TheMinimapPlacesUnitsAndItsClicksMoveTheCameraPingAndMove ()
	{
		GameObject avatar = Game.Play();
		CharacterInput input = (CharacterInput)avatar.GetComponent(typeof(CharacterInput));
		GameObject icon = ((MinimapIcon)avatar.GetComponent(typeof(MinimapIcon))).GUIObject;
		// The player is shown first, or its icon stays hidden.
		avatar.networkView.RPC("ShowPlayer", RPCMode.All);
		avatar.transform.position = new Vector3(20, 0, 40);
		Host.Step();
		Assert.True(icon.activeSelf);
		Assert.Same(HUD.minimap.transform, icon.transform.parent);
		// World (20, 0, 40) sits at local (20, 40, 0): the world's z becomes the minimap's y, one
		// to one.
		Assert.Equal(new Vector3(20, 40, 0), icon.transform.localPosition);
		// A press drags the camera there.
		Press(new Vector3(30, 60, 0), -1, true);
		RTSCamera camera = (RTSCamera)Camera.main.GetComponent(typeof(RTSCamera));
		Assert.True(camera.minimapDrag);
		Assert.Equal(30, camera.nominalPosition.x, 3);
		// Released with the ping key held, it pings the point for all.
		Host.KeyDown(Binding(21));
		Press(new Vector3(30, 60, 0), -1, false);
		Host.KeyUp(Binding(21));
		Assert.False(camera.minimapDrag);
		Assert.True(input.pingArrow.gameObject.activeSelf);
		// Minimap point (30, 60) pings world (30, ?, 60), with the arrow raised to 2.
		Assert.Equal(new Vector3(30, 2, 60), input.pingArrow.transform.position);
		// A right click moves the avatar there (to its stopping distance), once the option allows it.
		Press(new Vector3(50, 10, 0), -2, false);
		Host.Run(1f);
		Assert.Equal(new Vector3(20, 0, 40), avatar.transform.position);
		NetworkLevelLoad.networkLevelLoad.SetGameplayOptions(false, false, true);
		Press(new Vector3(50, 10, 0), -2, false);
		Host.Run(12f);
		// Within 2 of the point, since the avatar stops short by its stopping distance.
		Assert.InRange(Vector3.Distance(new Vector3(50, 0, 10), avatar.transform.position), 0f, 2f);
		// Icons taken off by the indices they were handed: the second still goes once the first has.
		int first = HUD.minimap.AddToMinimap((MinimapIcon)avatar.GetComponent(typeof(MinimapIcon)));
		int second = HUD.minimap.AddToMinimap((MinimapIcon)input.pingArrow.GetComponent(typeof(MinimapIcon)));
		Assert.True(HUD.minimap.RemoveFromMinimap(first));
		Assert.True(HUD.minimap.RemoveFromMinimap(second));
	}

	[Fact]
	public void J69_ObjectiveAndPingArrowsTurnOnAndOffWithTheirMinimapIcons ()
	{
		GameObject avatar = Game.Play();
		ObjectiveArrow arrow = LevelManager.levelManager.missions[0].objectives[0].objectiveArrows[0];
		GameObject icon = ((MinimapIcon)arrow.GetComponent(typeof(MinimapIcon))).GUIObject;
		Assert.True(arrow.gameObject.activeSelf && icon.activeSelf);
		// The player's ping arrow waits hidden, in the player's colour (the first, green).
		ObjectiveArrow ping = ((CharacterInput)avatar.GetComponent(typeof(CharacterInput))).pingArrow;
		Assert.False(ping.gameObject.activeSelf);
		Assert.Equal(Color.green, ((Renderer)ping.GetComponentsInChildren(typeof(Renderer), true)[0]).material.color);
		// A ping shows it, and its icon once the minimap has placed it.
		avatar.networkView.RPC("PingMinimap", RPCMode.All, new Vector3(10, 0, 10));
		Host.Run(0.1f);
		GameObject pingIcon = ((MinimapIcon)ping.GetComponent(typeof(MinimapIcon))).GUIObject;
		Assert.True(ping.gameObject.activeSelf && pingIcon.activeSelf);
		Assert.Same(Resources.Load("MinimapIcons/Ping/Green"), ((UITexture)pingIcon.GetComponent(typeof(UITexture))).mainTexture);
		// The objective done, its arrow goes with its icon.
		Variables.variables.ModifyAdd("BossesKilled", 1);
		Host.Run(0.5f);
		Assert.False(arrow.gameObject.activeSelf || icon.activeSelf);
	}
}
