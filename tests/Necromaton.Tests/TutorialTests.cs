/*
 * Plays the tutorials in the City level. A switch, or the tutorial itself, starts a sequence of
 * transmissions on the HUD that are clicked away with the left mouse, while the arrow, the HUD
 * panels and the avatar's state change along the way. Tutorial builds a tagged tutorial object
 * with a SwitchTrigger through Host.Build. Switch triggers it as the local avatar, Ok clicks
 * through a given number of transmissions, and Shown reads the text on screen, or null when none
 * shows. Play zeroes TutorialsRead, so every count starts from zero.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
	static GUIHUD HUD { get { return MasterGUI.masterGUI.hud; } }

	// Into the City with the avatar, a level that counts the tutorials read.
	static GameObject Play ()
	{
		GameObject avatar = Game.Play();
		// It is stored as a float, and Read hands it back boxed. The check against 1f therefore
		// matches only a float value.
		Variables.variables.vars["TutorialsRead"] = 0f;
		return avatar;
	}

	// A tutorial as a level holds it: tagged, with its switch on its object.
	static T Tutorial<T> (string name) where T : Tutorial
	{
		T tutorial = null;
		Host.Build(() => {
			GameObject go = Builder.Obj(name, null, typeof(T), typeof(SwitchTrigger));
			go.tag = "Tutorial";
			tutorial = (T)go.GetComponent(typeof(T));
		});
		// The value is set inside the Host.Build callback, so that callback must have run before
		// this return.
		return tutorial;
	}

	static void Switch (Tutorial tutorial)
	{
		GameObject avatar = LevelManager.levelManager.localPlayer.avatar;
		// The switch is triggered with the local avatar and its network view ID.
		tutorial.switchObject.SwitchingSequence(avatar, avatar.networkView.viewID);
		Host.Run(0.1f);
	}

	// The player reads the transmission shown and clicks it away; the next comes up.
	static void Ok (int times)
	{
		for (int i = 0; i < times; i++) {
			// Each pass takes 0.6 s of host time: 0.4 s before the click and 0.2 s after it.
			Host.Run(0.4f);
			Host.KeyDown(KeyCode.Mouse0);
			Host.Step();
			Host.KeyUp(KeyCode.Mouse0);
			Host.Run(0.2f);
		}
	}

	static string Shown ()
	{
		GUITransmission transmission = (GUITransmission)HUD.GetComponentInChildren(typeof(GUITransmission));
		// Null means no text is showing, which is the case when the text object is inactive.
		return transmission.text.gameObject.activeSelf ? transmission.text.text : null;
	}

	static object Read { get { return Variables.variables.vars["TutorialsRead"]; } }

	[Fact]
	public void J70_ASwitchStartsTheCameraTutorialWhoseTransmissionsArrowAndHUDPlay ()
	{
		Play();
		CameraTutorial camera = Tutorial<CameraTutorial>("Camera Tutorial");
		// The HUD is collapsed first, so its return can be seen. Eight clicks lead from
		// transmission 1 to 9.
		HUD.ExpandHUD(false);
		Switch(camera);
		Assert.True(camera.switchObject.switchLocked);
		Assert.Equal("Placeholder text for TUTORIAL_CAMERA1.", Shown());
		Ok(8);
		// The HUD comes back and the arrow points at the minimap.
		Assert.Equal("Placeholder text for TUTORIAL_CAMERA9.", Shown());
		Assert.True(HUD.HUD_left.activeSelf);
		GUITutorialArrow arrow = GUITutorialArrow.guiTutorialArrow;
		Assert.True(arrow.arrowSprite.gameObject.activeSelf);
		Assert.Equal(arrow.arrowLocations[(int)TutorialArrowLocation.Minimap].position, arrow.arrowSprite.transform.position);
		Ok(2);
		Assert.False(arrow.arrowSprite.gameObject.activeSelf);
		// Two clicks hide the arrow and two more end the tutorial, twelve in all.
		Ok(2);
		// Read: counted once, the switch unlocked, the window gone.
		Assert.Equal(1f, Read);
		Assert.False(camera.switchObject.switchLocked);
		Assert.Null(Shown());
	}

	[Fact]
	public void Tutorials_TheAttackingOneHoldsFireTillItsTargetIsRightClickedAndGoesOnOnceItDies ()
	{
		GameObject avatar = Play();
		CharacterStatus status = (CharacterStatus)avatar.GetComponent(typeof(CharacterStatus));
		AttackingTutorial attacking = Tutorial<AttackingTutorial>("Attacking Tutorial");
		attacking.targetPrefab = (GameObject)Resources.LoadAll("Characters/Tier1")[0];
		// Three spots are laid 8 units ahead of the avatar, at x = -4, 0 and 4.
		attacking.spawnLocations = new Transform[3];
		for (int i = 0; i < 3; i++) {
			attacking.spawnLocations[i] = Builder.Obj("Target Spot", attacking.transform).transform;
			attacking.spawnLocations[i].position = avatar.transform.position + new Vector3(4 * i - 4, 0, 8);
		}
		attacking.arrowObject = Builder.Obj("Arrow", attacking.transform, typeof(BoxCollider));
		Switch(attacking);
		Ok(5);
		Assert.Equal("Placeholder text for TUTORIAL_ATTACK6.", Shown());
		// After five clicks the avatar is expected to be cloaked, with its weapon disabled and its
		// skills silenced.
		Assert.True(status.cloaked && status.GetWeapon().disabled && ((CharacterSkill)avatar.GetComponent(typeof(CharacterSkill))).silenced);
		GameObject target = (GameObject)attacking.targetObjects[0];
		// A right click one unit above the first target is expected to lift the cloak and the
		// weapon lock.
		Host.SetMouse(Camera.main.WorldToScreenPoint(target.transform.position + Vector3.up));
		Host.KeyDown(KeyCode.Mouse1);
		Host.Step();
		Host.KeyUp(KeyCode.Mouse1);
		Host.Step();
		Assert.False(status.cloaked || status.GetWeapon().disabled);
		Host.Run(10f);
		Assert.False(target);
		// Within 10 s the target is expected to be dead and transmission 7 to show.
		Assert.Equal("Placeholder text for TUTORIAL_ATTACK7.", Shown());
	}

	[Fact]
	public void Tutorials_TheGeneralOneStartsItselfAndWinsOnceFiveAreReadAndASwitchResetsThePlayer ()
	{
		GameObject avatar = Play();
		GeneralTutorial general = Tutorial<GeneralTutorial>("General Tutorial");
		// With no switch, the general tutorial is expected to show its first transmission within a
		// tenth of a second.
		Host.Run(0.1f);
		Assert.Equal("Placeholder text for TUTORIAL_GENERAL1.", Shown());
		Ok(2);
		Assert.Equal("Placeholder text for TUTORIAL_GENERAL3.", Shown());
		Variables.variables.ModifyAdd("TutorialsRead", 4);
		Host.Run(3f);
		// At TutorialsRead 4 the tutorial still waits on transmission 3. The fifth read brings
		// transmission 4 within 2.1 s.
		Assert.Equal("Placeholder text for TUTORIAL_GENERAL3.", Shown());
		Variables.variables.ModifyAdd("TutorialsRead", 1);
		Host.Run(2.1f);
		Assert.Equal("Placeholder text for TUTORIAL_GENERAL4.", Shown());
		Ok(2);
		Host.Run(2f);
		Assert.True(HUD.victoryWindow.gameObject.activeSelf && HUD.victoryWidget.gameObject.activeSelf);
		// A tutorial's switch gives the player a fresh start.
		Time.timeScale = 1;
		CharacterStatus status = (CharacterStatus)avatar.GetComponent(typeof(CharacterStatus));
		status.level = 3;
		status.unusedSkillPoints = 2;
		status.skillLevels[0] = 2;
		status.health = 1;
		status.cloaked = true;
		Switch(Tutorial<StatsTutorial>("Stats Tutorial"));
		// The stats switch is expected to set level 1, no unused points, skill 0 at -1, full
		// health and no cloak.
		Assert.Equal(new object[] { 1, 0, -1, status.maxHealth, false }, new object[] { status.level, status.unusedSkillPoints, status.skillLevels[0], status.health, status.cloaked });
		Assert.Equal("Placeholder text for TUTORIAL_STATS1.", Shown());
	}

	[Fact]
	public void Tutorials_TheItemsTutorialWaitsForItsItemPointsAtItsSlotAndCleansItUp ()
	{
		GameObject avatar = Play();
		ItemsTutorial items = Tutorial<ItemsTutorial>("Items Tutorial");
		items.batteryPrefab = (GameObject)Resources.Load("Items/Gear/Green/BasicHelmet");
		// The helmet is used as the battery, spawned at the tutorial's own position.
		items.spawnLocation = items.transform;
		Switch(items);
		Ok(7);
		Assert.Equal("Placeholder text for TUTORIAL_ITEMS8.", Shown());
		GameObject battery = (GameObject)items.targetObjects[0];
		Host.Run(1f);
		// Transmission 8 keeps waiting until the item is picked up.
		Assert.Equal("Placeholder text for TUTORIAL_ITEMS8.", Shown());
		((CharacterStatus)avatar.GetComponent(typeof(CharacterStatus))).PickUpItem(battery);
		Host.Run(0.2f);
		GUITutorialArrow arrow = GUITutorialArrow.guiTutorialArrow;
		Assert.Equal("Placeholder text for TUTORIAL_ITEMS9.", Shown());
		Assert.Equal(arrow.arrowLocations[(int)TutorialArrowLocation.Item0].position, arrow.arrowSprite.transform.position);
		// Another tutorial's switch stops it: its item goes, its arrow is off.
		Switch(Tutorial<CameraTutorial>("Camera Tutorial"));
		Assert.False(battery);
		// targetObjects is expected to be emptied as well.
		Assert.Equal(0, items.targetObjects.length);
		Assert.False(arrow.arrowSprite.gameObject.activeSelf);
		Assert.Equal("Placeholder text for TUTORIAL_CAMERA1.", Shown());
	}
}
