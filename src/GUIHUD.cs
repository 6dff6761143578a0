/*
 * Runs the in-game HUD for one avatar: per-frame bars, stats, skill and item slots, the selection
 * panel, zombie counters and the end-of-match window. Awake builds fixed icon tables indexed by
 * class, gun and slot. SetAvatar caches the avatar's components and creates seven item icons, and
 * SetSkills then creates twelve skill icons from those tables. Update reads the cached components
 * every frame, so SetAvatar and SetSkills must both have run before it. DestroyInstantiatedObjects
 * removes the icons that those two setup calls created.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public partial class GUIHUD : MonoBehaviour
{
	[HideInInspector]
	public GameObject avatar;

	public GameObject HUD_select;

	public Transform practiceButtonsMount;

	public GUITutorialArrow tutorialArrow;

	public GameObject HUD_right;

	public GameObject HUD_left;

	public GUIHealthBar avatarHealthBar;

	public GUIHealthBar avatarShieldsBar;

	public GUIHealthBar avatarEnergyBar;

	public GUIHealthBar avatarExpBar;

	public UITexture portrait;

	public UILabel[] statsLabels;

	public UILabel levelLabel;

	public GUIChat chatArea;

	public GUIMinimap minimap;

	public GUIMission missionText;

	public TweenAlpha infestationTween;

	public GUIHealthBar zombieCountBar;

	public GUIHealthBar zombieLevelBar;

	public GameObject hudItemPrefab;

	public Texture[] defaultItemIcons;

	public Transform[] itemIconPositions;

	/// <summary>
	/// Seven slots, matching the seven-iteration loops in SetAvatar and Update; only SetAvatar
	/// fills them.
	/// </summary>
	private GUIItem[] items = new GUIItem[7];

	public GameObject hudSkillPrefab;

	public Transform[] skillIconPositions;

	private SkillDisplay[] sprintIcons;

	private SkillDisplay[] chosenIcons;

	private SkillIconClass[] skillIcons;

	/// <summary>
	/// One entry per skill icon position: 0-4 are active skills, 5-6 and 7-9 are upgrade groups, 10
	/// is bound to G and 11 to D; only SetSkills fills them.
	/// </summary>
	private GUISkill[] skills = new GUISkill[12];

	public UIWidget victoryWindow;

	public UIWidget victoryWidget;

	public UIWidget defeatWidget;

	public UILabel victoryButtonLabel;

	private CharacterStatus avatarStatus;

	private CharacterMover avatarMover;

	private CharacterSkill avatarSkills;

	private CharacterInput avatarInput;

	/// <summary>
	/// Flipped by the Tab key in Update, which passes the inverted value to ExpandHUD.
	/// </summary>
	private bool hudExpanded = true;

	public virtual void Awake()
	{
		// Indexed by the same spec value as skillIcons in SetSkills, so these four entries must
		// stay in the same class order. Each SkillDisplay pairs an icon name with a tooltip key,
		// which are read back as icon and tooltipKey.
		sprintIcons = new SkillDisplay[]
		{
			new SkillDisplay("Sprint", "MARINE_SPRINT"),
			new SkillDisplay("Sprint", "DEMO_SPRINT"),
			new SkillDisplay("Sprint", "BLACKOPS_SPRINT"),
			new SkillDisplay("Sprint", "CYBORG_SPRINT")
		};
		// Indexed by the active argument of SetSkills for slot 10, so valid values are 0 to 8.
		chosenIcons = new SkillDisplay[]
		{
			new SkillDisplay("ChosenFirstAid", "CHOSEN_FIRSTAID"),
			new SkillDisplay("ChosenFlashBang", "CHOSEN_FLASHBANG"),
			new SkillDisplay("ChosenAutoTurret", "CHOSEN_AUTOTURRET"),
			new SkillDisplay("ChosenBoostConversion", "CHOSEN_BOOSTCONVERSION"),
			new SkillDisplay("ChosenReserveBattery", "CHOSEN_RESERVEBATTERY"),
			new SkillDisplay("ChosenParry", "CHOSEN_PARRY"),
			new SkillDisplay("ChosenEviscerate", "CHOSEN_EVISCERATE"),
			new SkillDisplay("ChosenGhostProtocol", "CHOSEN_GHOSTPROTOCOL"),
			new SkillDisplay("ChosenSpyCam", "CHOSEN_SPYCAM")
		};
		// The layout is skillIcons[spec].guns[gun].icons[slot]: four classes, two guns each and
		// ten slots per gun, read for skill slots 0 to 9. Several entries reuse another skill's
		// icon but keep their own tooltip key.
		skillIcons = new SkillIconClass[]
		{
			new SkillIconClass(new SkillIconGun[]
			{
				new SkillIconGun(new SkillDisplay[]
				{
					new SkillDisplay("MarineFragGrenade", "MARINE_FRAGGRENADE"),
					new SkillDisplay("MarineCripplingShot", "MARINE_CRIPPLINGSHOT"),
					new SkillDisplay("MarineStimPack", "MARINE_STIMPACK"),
					new SkillDisplay("MarineCauterization", "MARINE_CAUTERIZATION"),
					new SkillDisplay("MarineAdrenaline", "MARINE_ADRENALINE"),
					new SkillDisplay("MarineAR", "MARINE_AR"),
					new SkillDisplay("RechargeShields", "MARINE_SHIELDS"),
					new SkillDisplay("MarineMarksmanship", "MARINE_MARKSMANSHIP"),
					new SkillDisplay("MarineCombatTraining", "MARINE_COMBATTRAINING"),
					new SkillDisplay("MarineRangerSchool", "MARINE_RANGERSCHOOL")
				}),
				new SkillIconGun(new SkillDisplay[]
				{
					new SkillDisplay("MarineNitrogenGrenade", "MARINE_NITROGENGRENADE"),
					new SkillDisplay("MarineExplosiveBuck", "MARINE_EXPLOSIVEBUCK"),
					new SkillDisplay("MarineTearGasGrenade", "MARINE_TEARGASGRENADE"),
					new SkillDisplay("MarineCauterization", "MARINE_CAUTERIZATION"),
					new SkillDisplay("MarineAdrenaline", "MARINE_ADRENALINE"),
					new SkillDisplay("MarineShotgun", "MARINE_SHOTGUN"),
					new SkillDisplay("RechargeShields", "MARINE_SHIELDS"),
					new SkillDisplay("MarineMarksmanship", "MARINE_MARKSMANSHIP"),
					new SkillDisplay("MarineCombatTraining", "MARINE_COMBATTRAINING"),
					new SkillDisplay("MarineRangerSchool", "MARINE_RANGERSCHOOL")
				})
			}),
			new SkillIconClass(new SkillIconGun[]
			{
				new SkillIconGun(new SkillDisplay[]
				{
					new SkillDisplay("DemoConcussion", "DEMO_CONCUSSIONROCKET"),
					new SkillDisplay("DemoShrapnel", "DEMO_SHRAPNELROCKET"),
					new SkillDisplay("DemoBarrage", "DEMO_BARRAGE"),
					new SkillDisplay("DemoFlare", "DEMO_FLARE"),
					new SkillDisplay("DemoLandmine", "DEMO_LANDMINE"),
					new SkillDisplay("DemoLauncher", "DEMO_ROCKETLAUNCHER"),
					new SkillDisplay("RechargeShields", "DEMO_SHIELDS"),
					new SkillDisplay("DemoThermal", "DEMO_THERMALHARVESTING"),
					new SkillDisplay("DemoBlastSuit", "DEMO_BLASTSUIT"),
					new SkillDisplay("DemoCoolant", "DEMO_ENHANCEDCOOLANT")
				}),
				new SkillIconGun(new SkillDisplay[]
				{
					new SkillDisplay("DemoNapalm", "DEMO_NAPALM"),
					new SkillDisplay("DemoWildfire", "DEMO_WILDFIRE"),
					new SkillDisplay("DemoHeatShield", "DEMO_HEATSHIELD"),
					new SkillDisplay("DemoFlare", "DEMO_FLARE"),
					new SkillDisplay("DemoLandmine", "DEMO_LANDMINE"),
					new SkillDisplay("DemoFlamethrower", "DEMO_FLAMETHROWER"),
					new SkillDisplay("RechargeShields", "DEMO_SHIELDS"),
					new SkillDisplay("DemoThermal", "DEMO_THERMALHARVESTING"),
					new SkillDisplay("DemoBlastSuit", "DEMO_BLASTSUIT"),
					new SkillDisplay("DemoCoolant", "DEMO_ENHANCEDCOOLANT")
				})
			}),
			new SkillIconClass(new SkillIconGun[]
			{
				new SkillIconGun(new SkillDisplay[]
				{
					new SkillDisplay("BlackOpsPenetration", "BLACKOPS_PENETRATION"),
					new SkillDisplay("BlackOpsGyro", "BLACKOPS_GYROSTABILIZATION"),
					new SkillDisplay("BlackOpsInfrared", "BLACKOPS_INFRAREDBEACON"),
					new SkillDisplay("BlackOpsStealth", "BLACKOPS_STEALTH"),
					new SkillDisplay("BlackOpsDispel", "BLACKOPS_DISPEL"),
					new SkillDisplay("BlackOpsSniperUpgrade", "BLACKOPS_SNIPER"),
					new SkillDisplay("RechargeShields", "BLACKOPS_SHIELDS"),
					new SkillDisplay("BlackOpsNinjutsu", "BLACKOPS_NINJUTSU"),
					new SkillDisplay("BlackOpsInfiltration", "BLACKOPS_INFILTRATION"),
					new SkillDisplay("BlackOpsCombatReflexes", "BLACKOPS_COMBATREFLEXES")
				}),
				new SkillIconGun(new SkillDisplay[]
				{
					new SkillDisplay("BlackOpsMagazineDischarge", "BLACKOPS_MAGAZINEDISCHARGE"),
					new SkillDisplay("BlackOpsSmokeGrenade", "BLACKOPS_SMOKEGRENADE"),
					new SkillDisplay("BlackOpsTranquilizer", "BLACKOPS_TRANQUILIZER"),
					new SkillDisplay("BlackOpsStealth", "BLACKOPS_STEALTH"),
					new SkillDisplay("BlackOpsDispel", "BLACKOPS_DISPEL"),
					new SkillDisplay("MarineShotgun", "BLACKOPS_SMG"),
					new SkillDisplay("RechargeShields", "BLACKOPS_SHIELDS"),
					new SkillDisplay("BlackOpsNinjutsu", "BLACKOPS_NINJUTSU"),
					new SkillDisplay("BlackOpsInfiltration", "BLACKOPS_INFILTRATION"),
					new SkillDisplay("BlackOpsCombatReflexes", "BLACKOPS_COMBATREFLEXES")
				})
			}),
			new SkillIconClass(new SkillIconGun[]
			{
				new SkillIconGun(new SkillDisplay[]
				{
					new SkillDisplay("MarineFragGrenade", "CYBORG_ROCKETJUMP"),
					new SkillDisplay("CyborgIncendiaryRound", "CYBORG_INCENDIARY"),
					new SkillDisplay("MarineStimPack", "CYBORG_DISCHARGERAILGUN"),
					new SkillDisplay("MarineCauterization", "CYBORG_SIEGERAILGUN"),
					new SkillDisplay("CyborgFlameBot", "CYBORG_FLAMEBOT"),
					new SkillDisplay("RechargeShields", "CYBORG_ARMOR"),
					new SkillDisplay("RechargeShields", "CYBORG_SHIELDS"),
					new SkillDisplay("MarineMarksmanship", "CYBORG_SHIELDBURST"),
					new SkillDisplay("MarineCombatTraining", "CYBORG_ELECTROSTATIC"),
					new SkillDisplay("MarineRangerSchool", "CYBORG_SELFREPAIR")
				}),
				new SkillIconGun(new SkillDisplay[]
				{
					new SkillDisplay("MarineNitrogenGrenade", "CYBORG_BODYSLAM"),
					new SkillDisplay("CyborgTaunt", "CYBORG_TAUNT"),
					new SkillDisplay("MarineTearGasGrenade", "CYBORG_DISCHARGEMINIGUN"),
					new SkillDisplay("MarineCauterization", "CYBORG_SIEGEMINIGUN"),
					new SkillDisplay("CyborgFrostBot", "CYBORG_FROSTBOT"),
					new SkillDisplay("RechargeShields", "CYBORG_ARMOR"),
					new SkillDisplay("RechargeShields", "CYBORG_SHIELDS"),
					new SkillDisplay("MarineMarksmanship", "CYBORG_SHIELDBURST"),
					new SkillDisplay("MarineCombatTraining", "CYBORG_ELECTROSTATIC"),
					new SkillDisplay("MarineRangerSchool", "CYBORG_SELFREPAIR")
				})
			})
		};
	}

	/// <summary>
	/// Start and OnEnable both call Initialize, so it runs on the first start and again each time
	/// the component is re-enabled.
	/// </summary>
	public virtual void Start()
	{
		Initialize();
	}

	public new virtual void OnEnable()
	{
		Initialize();
	}

	public virtual void Update()
	{
		KeyCode[] keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
		// GetKeyUp fires once on release, so holding Tab toggles the HUD only once.
		if (Input.GetKeyUp(keyBindings[(int)InputKey.Tab]))
		{
			ExpandHUD(!hudExpanded);
		}
		avatarHealthBar.Set(avatarStatus.health, avatarStatus.maxHealth);
		avatarShieldsBar.Set(avatarStatus.shields, avatarStatus.maxShields);
		avatarEnergyBar.Set(avatarStatus.energy, avatarStatus.maxEnergy);
		int level = avatarStatus.level;
		// Experience is shown relative to the current level's span. Example: at level 2 with
		// levelUpPoints {0, 100, 250} and experience 160, the bar shows 60 of 150. The level must
		// be at least 1 and below the table's length.
		avatarExpBar.Set(avatarStatus.experience - avatarStatus.levelUpPoints[level - 1], avatarStatus.levelUpPoints[level] - avatarStatus.levelUpPoints[level - 1]);
		levelLabel.text = string.Empty + level;
		Weapon weapon = avatarStatus.GetWeapon();
		CharacterMover mover = avatarStatus.GetMover();
		statsLabels[0].text = string.Empty + Mathf.RoundToInt(weapon.damage);
		// Shows attacks per second cut to three characters; the two trailing spaces keep Substring
		// from throwing on short results. Example: attackPeriod 0.5 gives "2  ", 0.4 gives "2.5"
		// and 0.3 gives "3.3".
		statsLabels[1].text = (string.Empty + (1 / weapon.attackPeriod) + "  ").Substring(0, 3);
		// Walk speed is scaled by ten, so 0.47 shows as 5.
		statsLabels[2].text = string.Empty + Mathf.RoundToInt(10 * mover.walkSpeed);
		// Armor is shown as its base value times its effective multiplier, rounded.
		statsLabels[3].text = string.Empty + Mathf.RoundToInt(avatarStatus.healthArmor * avatarStatus.effectiveHealthArmor);
		statsLabels[4].text = string.Empty + Mathf.RoundToInt(avatarStatus.shieldArmor * avatarStatus.effectiveShieldArmor);
		// When there is no selection, null is passed to clear the selection panel.
		if (avatarInput.selectedUnit)
		{
			((GUISelection)HUD_select.GetComponent(typeof(GUISelection))).SetStats(avatarInput.selectedUnit);
		}
		else
		{
			((GUISelection)HUD_select.GetComponent(typeof(GUISelection))).SetStats(null);
		}
		int i;
		// These slot groups match the ones SetSkills creates.
		for (i = 0; i < 12; i++)
		{
			switch (i)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
					{
						// A skill can be upgraded while a point is unspent and its stored level is
						// more than one below the cap. Example: with maxSkillLevel 4, upgrades are
						// offered at stored levels 0, 1 and 2.
						if (avatarStatus.unusedSkillPoints >= 1 && avatarStatus.skillLevels[i] < avatarStatus.maxSkillLevel[i] - 1)
						{
							skills[i].SetAvailable(true);
						}
						else
						{
							skills[i].SetAvailable(false);
						}
						int cooldownLevel;
						int costLevel;
						if (i < Extensions.get_length(avatarStatus.skillLevels))
						{
							// Clamping keeps the stored level inside the cooldown and cost arrays.
							// Example: level 3 with three cooldown entries uses index 2.
							cooldownLevel = Mathf.Clamp(avatarStatus.skillLevels[i], 0, Extensions.get_length(avatarSkills.activeSkills[i].cooldown) - 1);
							costLevel = Mathf.Clamp(avatarStatus.skillLevels[i], 0, Extensions.get_length(avatarSkills.activeSkills[i].cost) - 1);
							// Stored levels are zero-based, so one is added for display.
							skills[i].SetLevel(avatarStatus.skillLevels[i] + 1);
						}
						else
						{
							cooldownLevel = 0;
							costLevel = 0;
						}
						// The ratio is positive while cooling down and zero or below once the
						// skill is ready. Example: a 10-second cooldown that ends in 4 seconds
						// gives 0.4.
						float cooldownRatio = (avatarSkills.activeSkills[i].cooldownEndTime - Time.time) / avatarSkills.activeSkills[i].cooldown[cooldownLevel];
						// Compares current energy against the cost at the clamped level.
						bool enoughEnergy = !(avatarStatus.energy < avatarSkills.activeSkills[i].cost[costLevel]);
						skills[i].SetCooldownMana(cooldownRatio, enoughEnergy);
						break;
					}
				case 5:
				case 6:
					{
						if (avatarStatus.unusedSkillPoints >= 1 && avatarStatus.skillLevels[i] < avatarStatus.maxSkillLevel[i] - 1)
						{
							skills[i].SetAvailable(true);
						}
						else
						{
							skills[i].SetAvailable(false);
						}
						if (i < Extensions.get_length(avatarStatus.skillLevels))
						{
							skills[i].SetLevel(avatarStatus.skillLevels[i] + 1);
						}
						// These slots pass a fixed -1 ratio with the energy flag set to true, so
						// no cooldown or energy state is fed to them.
						skills[i].SetCooldownMana(-1f, true);
						break;
					}
				case 7:
				case 8:
				case 9:
					{
						// Mastery slots spend mastery points instead of skill points.
						if (avatarStatus.unusedMasteryPoints >= 1 && avatarStatus.skillLevels[i] < avatarStatus.maxSkillLevel[i] - 1)
						{
							skills[i].SetAvailable(true);
						}
						else
						{
							skills[i].SetAvailable(false);
						}
						if (i < Extensions.get_length(avatarStatus.skillLevels) && avatarStatus.skillLevels[i] >= 0)
						{
							// Once the mastery has any level, it gets the same -100 level value
							// that slots 10 and 11 use.
							skills[i].SetLevel(-100);
						}
						skills[i].SetCooldownMana(-1f, true);
						break;
					}
				case 10:
					{
						// The G and D slots always read cooldown and cost at index 0 instead of at
						// a level.
						float cooldownRatio = (avatarSkills.activeSkills[(int)SkillSet.G].cooldownEndTime - Time.time) / avatarSkills.activeSkills[(int)SkillSet.G].cooldown[0];
						bool enoughEnergy = !(avatarStatus.energy < avatarSkills.activeSkills[(int)SkillSet.G].cost[0]);
						skills[i].SetLevel(-100);
						skills[i].SetCooldownMana(cooldownRatio, enoughEnergy);
						break;
					}
				case 11:
					{
						float cooldownRatio = (avatarSkills.activeSkills[(int)SkillSet.D].cooldownEndTime - Time.time) / avatarSkills.activeSkills[(int)SkillSet.D].cooldown[0];
						bool enoughEnergy = !(avatarStatus.energy < avatarSkills.activeSkills[(int)SkillSet.D].cost[0]);
						skills[i].SetLevel(-100);
						skills[i].SetCooldownMana(cooldownRatio, enoughEnergy);
						break;
					}
			}
		}
		// Null is passed when the slot is empty or its object has no Item component;
		// GUIItem.SetItem acts only when the item changes.
		for (i = 0; i < 7; i++)
		{
			GameObject itemObject = avatarStatus.items[i];
			if (itemObject && (Item)itemObject.GetComponent(typeof(Item)))
			{
				items[i].SetItem((Item)itemObject.GetComponent(typeof(Item)));
			}
			else
			{
				items[i].SetItem(null);
			}
		}
		// The zombie counters come from the shared LevelManager, not from the avatar.
		zombieCountBar.Set(LevelManager.levelManager.zombieCount, LevelManager.levelManager.zombieCap);
		zombieLevelBar.Set(LevelManager.levelManager.zombieLevel, LevelManager.levelManager.zombieMaxLevel);
	}

	/// <summary>
	/// Must run before SetSkills, which hands avatarInput to every skill icon, and before Update.
	/// Each call creates seven new item icons.
	/// </summary>
	public virtual void SetAvatar(GameObject _avatar)
	{
		avatar = _avatar;
		avatarStatus = (CharacterStatus)_avatar.GetComponent(typeof(CharacterStatus));
		avatarMover = (CharacterMover)_avatar.GetComponent(typeof(CharacterMover));
		avatarSkills = (CharacterSkill)_avatar.GetComponent(typeof(CharacterSkill));
		avatarInput = (CharacterInput)_avatar.GetComponent(typeof(CharacterInput));
		portrait.mainTexture = avatarStatus.portrait;
		minimap.SetAvatar(avatarInput);
		int i;
		for (i = 0; i < 7; i++)
		{
			GameObject itemIcon = (GameObject)Instantiate(hudItemPrefab, Vector3.zero, Quaternion.identity);
			// Parenting the icon under its mount and zeroing its local transform places it exactly
			// on the mount at unit scale.
			itemIcon.transform.parent = itemIconPositions[i];
			itemIcon.transform.localPosition = Vector3.zero;
			itemIcon.transform.localEulerAngles = Vector3.zero;
			itemIcon.transform.localScale = Vector3.one;
			items[i] = (GUIItem)itemIcon.GetComponent(typeof(GUIItem));
			switch (i)
			{
				case 0:
				case 1:
				case 2:
					{
						// Slots 0 to 2 get consecutive keys starting at Item1. Slots 3 to 6 have
						// no key, so hovering over them shows no binding.
						items[i].SetIcon(defaultItemIcons[i], i, avatarInput, (InputKey)((int)InputKey.Item1 + i));
						break;
					}
				case 3:
				case 4:
				case 5:
				case 6:
					{
						items[i].SetIcon(defaultItemIcons[i], i, avatarInput, InputKey.None);
						break;
					}
			}
		}
	}

	/// <summary>
	/// spec picks the class (0-3) in skillIcons and sprintIcons, gun picks one of the two gun
	/// tables, and active picks the chosenIcons entry for slot 10. Icons are created and positioned
	/// the same way as the item icons in SetAvatar.
	/// </summary>
	public virtual void SetSkills(int spec, int gun, int active)
	{
		for (int i = 0; i < 12; i++)
		{
			GameObject skillIcon = (GameObject)Instantiate(hudSkillPrefab, Vector3.zero, Quaternion.identity);
			skillIcon.transform.parent = skillIconPositions[i];
			skillIcon.transform.localPosition = Vector3.zero;
			skillIcon.transform.localEulerAngles = Vector3.zero;
			skillIcon.transform.localScale = Vector3.one;
			skills[i] = (GUISkill)skillIcon.GetComponent(typeof(GUISkill));
			switch (i)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
					{
						// SetIcon is a coroutine, so it is started here rather than called
						// directly. Slots 0 to 4 get the keys from Q onward in InputKey order.
						StartCoroutine(skills[i].SetIcon(skillIcons[spec].guns[gun].icons[i].icon, skillIcons[spec].guns[gun].icons[i].tooltipKey, 4, i, avatarInput, Color.green, (InputKey)((int)InputKey.Q + i)));
						break;
					}
				case 5:
					{
						// Avatars tagged Cyborg get no key on slot 5; all other avatars use A.
						if (avatar && avatar.tag == "Cyborg")
						{
							StartCoroutine(skills[i].SetIcon(skillIcons[spec].guns[gun].icons[i].icon, skillIcons[spec].guns[gun].icons[i].tooltipKey, 4, i, avatarInput, Color.cyan, InputKey.None));
						}
						else
						{
							StartCoroutine(skills[i].SetIcon(skillIcons[spec].guns[gun].icons[i].icon, skillIcons[spec].guns[gun].icons[i].tooltipKey, 4, i, avatarInput, Color.cyan, InputKey.A));
						}
						break;
					}
				case 6:
					{
						StartCoroutine(skills[i].SetIcon(skillIcons[spec].guns[gun].icons[i].icon, skillIcons[spec].guns[gun].icons[i].tooltipKey, 4, i, avatarInput, Color.cyan, InputKey.F));
						break;
					}
				case 7:
				case 8:
				case 9:
					{
						StartCoroutine(skills[i].SetIcon(skillIcons[spec].guns[gun].icons[i].icon, skillIcons[spec].guns[gun].icons[i].tooltipKey, 1, i, avatarInput, Color.red, InputKey.None));
						break;
					}
				case 10:
					{
						// Slot 10 shows the chosen skill picked by active and is bound to G. Its
						// level is then set to -100, matching what Update does every frame.
						StartCoroutine(skills[i].SetIcon(chosenIcons[active].icon, chosenIcons[active].tooltipKey, 1, i, avatarInput, Color.clear, InputKey.G));
						skills[i].SetLevel(-100);
						break;
					}
				case 11:
					{
						// Slot 11 shows the class's sprint icon and is bound to D.
						StartCoroutine(skills[i].SetIcon(sprintIcons[spec].icon, sprintIcons[spec].tooltipKey, 1, i, avatarInput, Color.clear, InputKey.D));
						skills[i].SetLevel(-100);
						break;
					}
			}
		}
	}

	public virtual void DestroyInstantiatedObjects()
	{
		// Unity's null check skips slots that were never filled and icons that are already
		// destroyed.
		foreach (GUISkill skill in skills)
		{
			if (skill && skill.gameObject)
			{
				UnityEngine.Object.Destroy(skill.gameObject);
			}
		}
		foreach (GUIItem item in items)
		{
			if (item && item.gameObject)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
		}
	}

	/// <summary>
	/// Shows the window with exactly one of the victory and defeat widgets active; the message goes
	/// on the window's button label.
	/// </summary>
	public virtual void DisplayVictoryWindow(bool isVictory, string message)
	{
		NGUITools.SetActive(victoryWindow.gameObject, true);
		if (isVictory)
		{
			NGUITools.SetActive(victoryWidget.gameObject, true);
			NGUITools.SetActive(defeatWidget.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(victoryWidget.gameObject, false);
			NGUITools.SetActive(defeatWidget.gameObject, true);
		}
		victoryButtonLabel.text = message;
	}

	/// <summary>
	/// Hides the window before leaving the game through NetworkLevelLoad.
	/// </summary>
	public virtual void VictoryButton()
	{
		NGUITools.SetActive(victoryWindow.gameObject, false);
		NetworkLevelLoad.networkLevelLoad.LeaveGame();
	}

	public virtual void Main()
	{
	}
}
