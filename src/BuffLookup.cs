/*
 * Builds a fixed catalogue of buff definitions and serves them by numeric ID. Awake fills buffData
 * with 111 BuffData entries. Each entry pairs a BuffID with a name string, two flags, a list of
 * stat changes, a list of event responses and a list of display attachments. Start then publishes
 * the component through the static buffLookup field. It also copies every entry into the data
 * array at the slot equal to its ID's number, so FindBuff can answer with one bounds check and one
 * index. The calls depend on Unity running Awake before Start on this component; lookups made
 * before Start see an empty table and get null.
 */
using UnityEngine;
using System;

/// <summary>
/// Both instance fields are private and carry no SerializeField attribute, so Unity keeps no saved
/// value for them and nothing set in the Inspector feeds the table. Every definition comes only
/// from the code in Awake, so changing a buff's numbers, flags or display strings means editing
/// that method. Any prefab or scene copy of this component therefore starts with the same
/// catalogue.
/// </summary>
[Serializable]
public class BuffLookup : MonoBehaviour
{
	/// <summary>
	/// Holds the definitions in the order Awake writes them. Start reads it twice, once to find the
	/// largest ID and once to fill data. FindBuff never reads it, so editing this array after Start
	/// does not change what lookups return. Array position has no meaning for lookups, because only
	/// each entry's buffID decides which slot of data it lands in. The two tables share the same
	/// BuffData objects rather than copies.
	/// </summary>
	private BuffData[] buffData;

	/// <summary>
	/// The ID-indexed table that FindBuff reads. It begins as an empty UnityScript Array whose
	/// length is 0, so FindBuff returns null for every non-negative ID until Start replaces it.
	/// After Start, slot n holds the entry whose buffID converts to the integer n, when such an
	/// entry exists. The Array stores plain object references, which is why FindBuff casts each
	/// slot back to BuffData. It is replaced wholesale in Start and never resized or edited
	/// anywhere else in this class.
	/// </summary>
	private UnityScript.Lang.Array data = new UnityScript.Lang.Array();

	/// <summary>
	/// Static handle through which other code can reach a loaded catalogue without a scene search.
	/// Within this class it is only assigned in Start, and each Start overwrites it. If two
	/// BuffLookup components exist, the handle points at whichever ran Start last, and callers
	/// using it see only that instance's table. The attributes keep this field out of serialization
	/// and out of the Inspector, so it carries no value over from the editor and is set only at run
	/// time.
	/// </summary>
	[NonSerialized]
	[HideInInspector]
	public static BuffLookup buffLookup;

	/// <summary>
	/// Unity calls Awake on a component before its Start, and that order is what lets Start read a
	/// filled buffData. This method only allocates definitions and does no indexing. Every record
	/// is created with new, so two BuffLookup components hold separate objects with equal contents.
	/// Some definitions share content: Stun and Sleep carry the same Root, Disable and Silence
	/// changes, but their flags differ and Sleep adds a Hit response. The display string
	/// MarineCripplingShot is used by MarineCripplingShot, BladeRunnerDisable and
	/// DemoShrapnelDisable, so anything keyed to that string affects all three.
	/// </summary>
	public virtual void Awake()
	{
		// A C# array initializer must list exactly the declared count, so adding or removing an
		// entry also means changing 111, or the code will not compile. Entry order is free because
		// Start places entries by ID. If two entries share a BuffID, Start keeps the one later in
		// this list. Stat changes use either the three-argument form with a text key and a value
		// array, or the two-argument form with values only. Some value arrays hold four numbers
		// and others one. Each new float[1] written without an initializer holds a single 0.
		buffData = new BuffData[111]
		{
			new BuffData(BuffID.Sprint, "Sprint", false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.MovementSpeed, "SPRINT", new float[1]
				{
					0.5f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[2]
			{
				new BuffDisplayInfo("Sprint", AttachRef.FootL),
				new BuffDisplayInfo("Sprint", AttachRef.FootR)
			}),
			new BuffData(BuffID.MarineNitrogenGrenade, "Nitrogen Grenade", true, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.MovementSpeed, "MARINE_NITROGENGRENADE", new float[4]
				{
					-0.6f,
					-0.75f,
					-0.85f,
					-0.95f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("NitrogenGrenadeDebuff", AttachRef.Chest)
			}),
			new BuffData(BuffID.MarineCripplingShot, "Crippling Shot", true, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.MovementSpeed, "MARINE_CRIPPLINGSHOT", new float[1]
				{
					-0.6f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("MarineCripplingShot", AttachRef.FootL)
			}),
			new BuffData(BuffID.MarineExplosiveBuck, "Armed Explosive Buck", false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.BulletLevel, "MARINE_EXPLOSIVEBUCK", new float[4]
				{
					1f,
					2f,
					3f,
					4f
				})
			}, new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Attack, string.Empty, string.Empty, true, true)
			}, new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("MarineExplosiveBuck", AttachRef.Weapon)
			}),
			new BuffData(BuffID.MarineStimPack, "Stim Pack", false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.AttackSpeed, "MARINE_STIMPACK", new float[4]
				{
					1.5f,
					1.8f,
					2.1f,
					2.4f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("MarineStimPack", AttachRef.Weapon)
			}),
			new BuffData(BuffID.MarineTearGasGrenade, string.Empty, true, false, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.Accuracy, "MARINE_TEARGASGRENADE_BLIND", new float[1]
				{
					-0.5f
				}),
				new BuffStatChange(BuffType.HealthRegen, "MARINE_TEARGASGRENADE_REGEN", new float[4]
				{
					0f,
					-10f,
					-25f,
					-40f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("TearGasDebuff", AttachRef.Head)
			}),
			new BuffData(BuffID.MarineAdrenaline, "Adrenaline Shot", false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.MovementSpeed, "MARINE_ADRENALINE", new float[4]
				{
					0.25f,
					0.3f,
					0.35f,
					0.4f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[2]
			{
				new BuffDisplayInfo("MarineAdrenaline", AttachRef.FootL),
				new BuffDisplayInfo("MarineAdrenaline", AttachRef.FootR)
			}),
			new BuffData(BuffID.MarineAssualtRifleUpgrade, string.Empty, false, true, new BuffStatChange[4]
			{
				new BuffStatChange(BuffType.Damage, "MARINE_ASSUALTRIFLEUPGRADE_DAMAGE", new float[4]
				{
					0.1f,
					0.2f,
					0.3f,
					0.4f
				}),
				new BuffStatChange(BuffType.Range, "MARINE_ASSUALTRIFLEUPGRADE_RANGE", new float[4]
				{
					0.12f,
					0.18f,
					0.24f,
					0.3f
				}),
				new BuffStatChange(BuffType.CritChance, "MARINE_ASSUALTRIFLEUPGRADE_CRITCHANCE", new float[4]
				{
					0.04f,
					0.08f,
					0.12f,
					0.16f
				}),
				new BuffStatChange(BuffType.AttackSpeed, "MARINE_ASSUALTRIFLEUPGRADE_ATTACKSPEED", new float[4]
				{
					-0.1f,
					-0.2f,
					-0.3f,
					-0.4f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.MarineShotgunUpgrade, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.ConeAngle, "MARINE_SHOTGUNUPGRADE_CONEANGLE", new float[4]
				{
					-0.2f,
					-0.35f,
					-0.45f,
					-0.5f
				}),
				new BuffStatChange(BuffType.Piercing, "MARINE_SHOTGUNUPGRADE_PIERCING", new float[4]
				{
					0.1f,
					0.2f,
					0.3f,
					0.4f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.MarineShieldUpgrade, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.ShieldArmor, "MARINE_SHIELDUPGRADE_ARMOR", new float[4]
				{
					15f,
					30f,
					45f,
					60f
				}),
				new BuffStatChange(BuffType.ShieldEfficiency, "MARINE_SHIELDUPGRADE_EFFICIENCY", new float[4]
				{
					0.1f,
					0.2f,
					0.3f,
					0.4f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.MarineMarksmanshipPassive, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Attack, string.Empty, "ExtraData/PassiveSkills/MarksmanshipPersistent", true, false)
			}, new BuffDisplayInfo[0]),
			new BuffData(BuffID.MarineMarksmanshipBuff, "Marksmanship", false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.CritChance, "MARINE_MARKSMANSHIPBUFF", new float[1]
				{
					1f
				})
			}, new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Attack, string.Empty, string.Empty, true, true)
			}, new BuffDisplayInfo[2]
			{
				new BuffDisplayInfo("MarineMarksmanship", AttachRef.HandL),
				new BuffDisplayInfo("MarineMarksmanship", AttachRef.HandR)
			}),
			new BuffData(BuffID.MarineCombatTraining, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.ExpBoostBonus, "MARINE_COMBATTRAINING", new float[1]
				{
					0.2f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.MarineRangerSchool, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.MaxHealth, "MARINE_RANGERSCHOOL_HEALTH", new float[1]
				{
					150f
				}),
				new BuffStatChange(BuffType.MovementSpeed, "MARINE_RANGERSCHOOL_MOVESPEED", new float[1]
				{
					0.05f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.Cloak, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.Cloaked, new float[1])
			}, new BuffOnResponse[3]
			{
				new BuffOnResponse(BuffResponseType.Attack, string.Empty, string.Empty, true, true),
				new BuffOnResponse(BuffResponseType.Hit, string.Empty, string.Empty, true, true),
				new BuffOnResponse(BuffResponseType.Skill, string.Empty, string.Empty, true, true)
			}, new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("Cloaked", AttachRef.Chest)
			}),
			new BuffData(BuffID.Stun, string.Empty, true, false, new BuffStatChange[3]
			{
				new BuffStatChange(BuffType.Root, new float[1]),
				new BuffStatChange(BuffType.Disable, new float[1]),
				new BuffStatChange(BuffType.Silence, new float[1])
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("Stun", AttachRef.Head)
			}),
			new BuffData(BuffID.ReserveBattery, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.EnergyRegen, "CHOSENACTIVE_RESERVEBATTERY", new float[1]
				{
					100f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("ReserveBattery", AttachRef.Below)
			}),
			new BuffData(BuffID.BoostConversion, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.ShieldArmor, "CHOSENACTIVE_BOOSTCONVERSION_ARMOR", new float[1]
				{
					200f
				}),
				new BuffStatChange(BuffType.CrowdControlReduction, "CHOSENACTIVE_BOOSTCONVERSION_CCREDUCTION", new float[1]
				{
					1f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("BoostConversion", AttachRef.Chest)
			}),
			new BuffData(BuffID.Eviscerate, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("Eviscerate", AttachRef.HandL)
			}),
			new BuffData(BuffID.GhostProtocol, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.Cloaked, new float[1]),
				new BuffStatChange(BuffType.MovementSpeed, "CHOSENACTIVE_GHOSTPROTOCOL_MOVESPEED", new float[1]
				{
					0.3f
				})
			}, new BuffOnResponse[3]
			{
				new BuffOnResponse(BuffResponseType.Attack, string.Empty, string.Empty, true, true),
				new BuffOnResponse(BuffResponseType.Hit, string.Empty, string.Empty, true, true),
				new BuffOnResponse(BuffResponseType.Skill, string.Empty, string.Empty, true, true)
			}, new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("Cloaked", AttachRef.Below)
			}),
			new BuffData(BuffID.ItemGhillieSuit, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.Cloaked, new float[1])
			}, new BuffOnResponse[2]
			{
				new BuffOnResponse(BuffResponseType.Attack, string.Empty, string.Empty, true, true),
				new BuffOnResponse(BuffResponseType.Skill, string.Empty, string.Empty, true, true)
			}, new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("GhillieSuit", AttachRef.Chest)
			}),
			new BuffData(BuffID.ItemBloodPack, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.HealthRegen, "ITEM_BLOODPACK", new float[1]
				{
					15f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("BloodPack", AttachRef.Chest)
			}),
			new BuffData(BuffID.ItemCombatBoost, string.Empty, false, true, new BuffStatChange[3]
			{
				new BuffStatChange(BuffType.AttackSpeed, "ITEM_COMBATBOOST_ATTACKSPEED", new float[1]
				{
					0.2f
				}),
				new BuffStatChange(BuffType.Damage, "ITEM_COMBATBOOST_DAMAGE", new float[1]
				{
					0.2f
				}),
				new BuffStatChange(BuffType.ShieldArmor, "ITEM_COMBATBOOST_SHIELDARMOR", new float[1]
				{
					20f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("CombatBoost", AttachRef.Below)
			}),
			new BuffData(BuffID.ItemEngineeringBoost, string.Empty, false, true, new BuffStatChange[6]
			{
				new BuffStatChange(BuffType.EnergyRegen, "ITEM_ENGINEERINGBOOST_REGEN", new float[1]
				{
					10f
				}),
				new BuffStatChange(BuffType.QCooldown, "ITEM_ENGINEERINGBOOST_QCOOLDOWN", new float[1]
				{
					0.8f
				}),
				new BuffStatChange(BuffType.WCooldown, "ITEM_ENGINEERINGBOOST_WCOOLDOWN", new float[1]
				{
					0.8f
				}),
				new BuffStatChange(BuffType.ECooldown, "ITEM_ENGINEERINGBOOST_ECOOLDOWN", new float[1]
				{
					0.8f
				}),
				new BuffStatChange(BuffType.RCooldown, "ITEM_ENGINEERINGBOOST_RCOOLDOWN", new float[1]
				{
					0.8f
				}),
				new BuffStatChange(BuffType.TCooldown, "ITEM_ENGINEERINGBOOST_TCOOLDOWN", new float[1]
				{
					0.8f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("EngineeringBoost", AttachRef.Below)
			}),
			new BuffData(BuffID.ItemMobilityBoost, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.MovementSpeed, "ITEM_MOBILITYBOOST_MOVESPEED", new float[1]
				{
					0.15f
				}),
				new BuffStatChange(BuffType.Dodge, "ITEM_MOBILITYBOOST_DODGE", new float[1]
				{
					0.15f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("MobilityBoost", AttachRef.Below)
			}),
			new BuffData(BuffID.ItemIdiotProofBoots, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.MovementSpeed, "ITEM_IDIOTPROOFBOOTS", new float[1]
				{
					0.05f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemIdiotProofGloves, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.AttackSpeed, "ITEM_IDIOTPROOFGLOVES", new float[1]
				{
					0.2f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemIdiotProofVest, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.HealthArmor, "ITEM_IDIOTPROOFVEST", new float[1]
				{
					13f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemIdiotProofHelmet, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.EnergyRegen, "ITEM_IDIOTPROOFHELMET", new float[1]
				{
					5f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemBasicBoots, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.MovementSpeed, "ITEM_BASICBOOTS", new float[1]
				{
					0.08f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemBasicGloves, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.AttackSpeed, "ITEM_BASICGLOVES", new float[1]
				{
					0.3f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemBasicVest, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.HealthArmor, "ITEM_BASICVEST", new float[1]
				{
					20f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemBasicHelmet, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.EnergyRegen, "ITEM_BASICHELMET", new float[1]
				{
					8f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemRangersTreads, string.Empty, false, true, new BuffStatChange[4]
			{
				new BuffStatChange(BuffType.MovementSpeed, "ITEM_RANGERTREADS_MOVESPEED", new float[1]
				{
					0.1f
				}),
				new BuffStatChange(BuffType.MaxHealth, "ITEM_RANGERTREADS_MAXHEALTH", new float[1]
				{
					100f
				}),
				new BuffStatChange(BuffType.Dodge, "ITEM_RANGERTREADS_DODGE", new float[1]
				{
					0.05f
				}),
				new BuffStatChange(BuffType.Damage, "ITEM_RANGERTREADS_DAMAGE", new float[1]
				{
					-0.1f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemGunnersGauntlets, string.Empty, false, true, new BuffStatChange[3]
			{
				new BuffStatChange(BuffType.AttackSpeed, "ITEM_GUNNERSGAUNTLETS_ATTACKSPEED", new float[1]
				{
					0.6f
				}),
				new BuffStatChange(BuffType.Damage, "ITEM_GUNNERSGAUNTLETS_DAMAGE", new float[1]
				{
					0.1f
				}),
				new BuffStatChange(BuffType.MovementSpeed, "ITEM_GUNNERSGAUNTLETS_MOVESPEED", new float[1]
				{
					-0.05f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemEngineersChestplate, string.Empty, false, true, new BuffStatChange[4]
			{
				new BuffStatChange(BuffType.HealthArmor, "ITEM_ENGINEERSCHESTPLATE_HEALTHARMOR", new float[1]
				{
					20f
				}),
				new BuffStatChange(BuffType.ShieldArmor, "ITEM_ENGINEERSCHESTPLATE_SHIELDARMOR", new float[1]
				{
					7f
				}),
				new BuffStatChange(BuffType.EnergyRegen, "ITEM_ENGINEERSCHESTPLATE_ENERGYREGEN", new float[1]
				{
					5f
				}),
				new BuffStatChange(BuffType.AttackSpeed, "ITEM_ENGINEERSCHESTPLATE_ATTACKSPEED", new float[1]
				{
					-0.2f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemAssassinsHeadgear, string.Empty, false, true, new BuffStatChange[5]
			{
				new BuffStatChange(BuffType.EnergyRegen, "ITEM_ASSASSINSHEADGEAR_REGEN", new float[1]
				{
					10f
				}),
				new BuffStatChange(BuffType.CritChance, "ITEM_ASSASSINSHEADGEAR_CRITCHANCE", new float[1]
				{
					0.05f
				}),
				new BuffStatChange(BuffType.CritDamage, "ITEM_ASSASSINSHEADGEAR_CRITDAMAGE", new float[1]
				{
					0.5f
				}),
				new BuffStatChange(BuffType.HealthArmor, "ITEM_ASSASSINSHEADGEAR_HEALTHARMOR", new float[1]
				{
					-10f
				}),
				new BuffStatChange(BuffType.ShieldArmor, "ITEM_ASSASSINSHEADGEAR_SHIELDARMOR", new float[1]
				{
					-10f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemVelocitron, string.Empty, false, true, new BuffStatChange[4]
			{
				new BuffStatChange(BuffType.MovementSpeed, "ITEM_VELOCITRON_MOVESPEED", new float[1]
				{
					0.15f
				}),
				new BuffStatChange(BuffType.MaxShields, "ITEM_VELOCITRON_SHIELDS", new float[1]
				{
					100f
				}),
				new BuffStatChange(BuffType.ShieldArmor, "ITEM_VELOCITRON_ARMOR", new float[1]
				{
					10f
				}),
				new BuffStatChange(BuffType.MaxEnergy, "ITEM_VELOCITRON_ENERGY", new float[1]
				{
					100f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemAssuraCoil, string.Empty, false, true, new BuffStatChange[4]
			{
				new BuffStatChange(BuffType.AttackSpeed, "ITEM_ASSURACOIL_ATTACKSPEED", new float[1]
				{
					0.6f
				}),
				new BuffStatChange(BuffType.QCost, "ITEM_ASSURACOIL_QCOST", new float[1]
				{
					0.85f
				}),
				new BuffStatChange(BuffType.WCost, "ITEM_ASSURACOIL_WCOST", new float[1]
				{
					0.85f
				}),
				new BuffStatChange(BuffType.HealthArmor, "ITEM_ASSURACOIL_ARMOR", new float[1]
				{
					10f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemGalvanicIsolator, string.Empty, false, true, new BuffStatChange[3]
			{
				new BuffStatChange(BuffType.ShieldArmor, "ITEM_GALVANICISOLATOR_ARMOR", new float[1]
				{
					40f
				}),
				new BuffStatChange(BuffType.Dodge, "ITEM_GALVANICISOLATOR_DODGE", new float[1]
				{
					0.1f
				}),
				new BuffStatChange(BuffType.ShieldRegen, "ITEM_GALVANICISOLATOR_REGEN", new float[1]
				{
					10f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemVirtuoso, string.Empty, false, true, new BuffStatChange[3]
			{
				new BuffStatChange(BuffType.EnergyRegen, "ITEM_VIRTUOSO_REGEN", new float[1]
				{
					15f
				}),
				new BuffStatChange(BuffType.CritChance, "ITEM_VIRTUOSO_CRITCHANCE", new float[1]
				{
					0.05f
				}),
				new BuffStatChange(BuffType.ExpBoostBonus, "ITEM_VIRTUOSO_EXPBONUS", new float[1]
				{
					1f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemTeslasTorrent, string.Empty, false, true, new BuffStatChange[5]
			{
				new BuffStatChange(BuffType.HealthArmor, "ITEM_TESLASTORRENT_HEALTHARMOR", new float[1]
				{
					20f
				}),
				new BuffStatChange(BuffType.ShieldArmor, "ITEM_TESLASTORRENT_SHIELDARMOR", new float[1]
				{
					20f
				}),
				new BuffStatChange(BuffType.EnergyRegen, "ITEM_TESLASTORRENT_REGEN", new float[1]
				{
					10f
				}),
				new BuffStatChange(BuffType.CritDamage, "ITEM_TESLASTORRENT_CRITDAMAGE", new float[1]
				{
					0.25f
				}),
				new BuffStatChange(BuffType.ECooldown, "ITEM_TESLASTORRENT_ECOOLDOWN", new float[1]
				{
					0.85f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.ItemTeslasTorrentBuff, string.Empty, false, true, new BuffStatChange[3]
			{
				new BuffStatChange(BuffType.AttackSpeed, "ITEM_TESLASTORRENTBUFF_ATTACKSPEED", new float[1]
				{
					1f
				}),
				new BuffStatChange(BuffType.Damage, "ITEM_TESLASTORRENTBUFF_DAMAGE", new float[1]
				{
					0.3f
				}),
				new BuffStatChange(BuffType.ShieldRegen, "ITEM_TESLASTORRENTBUFF_SHIELDREGEN", new float[1]
				{
					-30f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("TeslasTorrent", AttachRef.Weapon)
			}),
			new BuffData(BuffID.ZombieExplosionOnDeath, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[2]
			{
				new BuffOnResponse(BuffResponseType.Death, string.Empty, "ExtraData/ExplosionEffect", true, false),
				new BuffOnResponse(BuffResponseType.Attack, string.Empty, "ExtraData/AttackEffect", true, false)
			}, new BuffDisplayInfo[0]),
			new BuffData(BuffID.AcidZombieDOT, string.Empty, false, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.HealthRegen, "ENEMY_ACIDZOMBIEDOT", new float[4]
				{
					-10f,
					-25f,
					-30f,
					-35f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("AcidDOT", AttachRef.Chest)
			}),
			new BuffData(BuffID.TwinZombieCreateOnDeath, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Death, string.Empty, "ExtraData/CreateTwin", true, false)
			}, new BuffDisplayInfo[0]),
			new BuffData(BuffID.SpiderRoot, string.Empty, true, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.Root, new float[1])
			}, new BuffOnResponse[0], new BuffDisplayInfo[2]
			{
				new BuffDisplayInfo("SpiderRoot", AttachRef.FootL),
				new BuffDisplayInfo("SpiderRoot", AttachRef.FootR)
			}),
			new BuffData(BuffID.SpiderLifestealApplySelf, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Attack, string.Empty, "ExtraData/Lifesteal", true, false)
			}, new BuffDisplayInfo[0]),
			new BuffData(BuffID.BladeRunnerDisable, string.Empty, true, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.Disable, new float[1])
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("MarineCripplingShot", AttachRef.HandR)
			}),
			new BuffData(BuffID.BigHeadCreateOnDeath, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Death, string.Empty, "ExtraData/CreateHead", true, false)
			}, new BuffDisplayInfo[0]),
			new BuffData(BuffID.Blind50, string.Empty, true, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.Accuracy, "BLIND50", new float[1]
				{
					-0.5f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("BlindDebuff", AttachRef.Head)
			}),
			new BuffData(BuffID.FireflyEnergyRegen, string.Empty, false, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.EnergyRegen, "ENEMY_PURPLEFLIESREGEN", new float[4]
				{
					-10f,
					-25f,
					-30f,
					-35f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("FireflyEnergyDrain", AttachRef.Chest)
			}),
			new BuffData(BuffID.Silence, string.Empty, false, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.Silence, new float[1]
				{
					1f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("SilenceDebuff", AttachRef.Head)
			}),
			new BuffData(BuffID.BlackFliesZeroCritChance, string.Empty, false, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.CritChance, "ENEMY_BLACKFLIES_CRIT", new float[1]
				{
					-1f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.BlackOpsDispel, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.Dispel, new float[1])
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.BlackOpsGyroStabilization, string.Empty, false, true, new BuffStatChange[3]
			{
				new BuffStatChange(BuffType.Pinpoint, "BLACKOPS_GYROSTABILIZATION_PINPOINT", new float[1]
				{
					1f
				}),
				new BuffStatChange(BuffType.CritChance, "BLACKOPS_GYROSTABILIZATION_CRITCHANCE", new float[1]
				{
					1f
				}),
				new BuffStatChange(BuffType.Range, "BLACKOPS_GYROSTABILIZATION_RANGE", new float[1]
				{
					1f
				})
			}, new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Attack, string.Empty, string.Empty, true, true)
			}, new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("GyroStabilization", AttachRef.Head)
			}),
			new BuffData(BuffID.BlackOpsCloak, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.Cloaked, new float[1]),
				new BuffStatChange(BuffType.MovementSpeed, "BLACKOPS_CLOAK_MOVEMENTSPEED", new float[4]
				{
					0f,
					0.05f,
					0.1f,
					0.15f
				})
			}, new BuffOnResponse[3]
			{
				new BuffOnResponse(BuffResponseType.Attack, string.Empty, string.Empty, true, true),
				new BuffOnResponse(BuffResponseType.Hit, string.Empty, string.Empty, true, true),
				new BuffOnResponse(BuffResponseType.Skill, string.Empty, string.Empty, true, true)
			}, new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("Cloaked", AttachRef.Below)
			}),
			new BuffData(BuffID.BlackOpsMagazineDischarge, string.Empty, true, false, new BuffStatChange[3]
			{
				new BuffStatChange(BuffType.Damage, "BLACKOPS_MAGAZINEDISCHARGE_DAMAGE", new float[1]
				{
					0.5f
				}),
				new BuffStatChange(BuffType.AttackSpeed, "BLACKOPS_MAGAZINEDISCHARGE_ATTACKSPEED", new float[4]
				{
					1.5f,
					2f,
					2.5f,
					3f
				}),
				new BuffStatChange(BuffType.ConeAngle, "BLACKOPS_MAGAZINEDISCHARGE_CONEANGLE", new float[1]
				{
					-0.8f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("MagazineDischarge", AttachRef.Weapon)
			}),
			new BuffData(BuffID.BlackOpsMagazineDischargeDisable, "Disabled", true, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.Disable, new float[1])
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.BlackOpsSmokeGrenade, string.Empty, true, false, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.Accuracy, "BLACKOPS_SMOKEGRENADE_ACCURACY", new float[1]
				{
					-0.5f
				}),
				new BuffStatChange(BuffType.MovementSpeed, "BLACKOPS_SMOKEGRENADE_MOVESPEED", new float[1]
				{
					-0.3f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.Sleep, string.Empty, false, true, new BuffStatChange[3]
			{
				new BuffStatChange(BuffType.Root, new float[1]),
				new BuffStatChange(BuffType.Disable, new float[1]),
				new BuffStatChange(BuffType.Silence, new float[1])
			}, new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Hit, string.Empty, string.Empty, true, true)
			}, new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("Sleep", AttachRef.Head)
			}),
			new BuffData(BuffID.BlackOpsTranquilizerPoison, string.Empty, false, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.HealthRegen, "BLACKOPS_TRANQUILIZER", new float[4]
				{
					-10f,
					-25f,
					-40f,
					-60f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.BlackOpsSmokeGrenadeRoot, string.Empty, true, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.Root, new float[1])
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.BlackOpsInfraredBeacon, string.Empty, false, false, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.Dodge, "BLACKOPS_INFRAREDBEACON_DODGE", new float[4]
				{
					-0.1f,
					-0.1f,
					-0.2f,
					-0.2f
				}),
				new BuffStatChange(BuffType.HealthArmor, "BLACKOPS_INFRAREDBEACON_ARMOR", new float[4]
				{
					0f,
					-10f,
					-10f,
					-20f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("InfraredBeacon", AttachRef.Head)
			}),
			new BuffData(BuffID.BlackOpsInfraredBeaconReveal, string.Empty, false, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.Reveal, new float[1])
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.BlackOpsSniperUpgrade, string.Empty, false, true, new BuffStatChange[3]
			{
				new BuffStatChange(BuffType.CritDamage, "BLACKOPS_SNIPERUPGRADE_CRITDAMAGE", new float[4]
				{
					0.35f,
					0.65f,
					1f,
					1.35f
				}),
				new BuffStatChange(BuffType.SightRange, "BLACKOPS_SNIPERUPGRADE_SIGHTRANGE", new float[4]
				{
					0.05f,
					0.1f,
					0.15f,
					0.2f
				}),
				new BuffStatChange(BuffType.AttackSpeed, "BLACKOPS_SNIPERUPGRADE_ATTACKSPEED", new float[4]
				{
					0.05f,
					0.1f,
					0.15f,
					0.2f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.BlackOpsSMGUpgrade, string.Empty, false, true, new BuffStatChange[3]
			{
				new BuffStatChange(BuffType.ConeAngle, "BLACKOPS_SMGUPGRADE_CONEANGLE", new float[4]
				{
					0.1f,
					0.18f,
					0.25f,
					0.3f
				}),
				new BuffStatChange(BuffType.Damage, "BLACKOPS_SMGUPGRADE_DAMAGE", new float[4]
				{
					0.1f,
					0.2f,
					0.3f,
					0.4f
				}),
				new BuffStatChange(BuffType.MovementSpeed, "BLACKOPS_SMGUPGRADE_MOVESPEED", new float[4]
				{
					0.03f,
					0.05f,
					0.07f,
					0.08f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.BlackOpsShieldUpgrade, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.ShieldArmor, "BLACKOPS_SHIELDUPGRADE_ARMOR", new float[4]
				{
					10f,
					20f,
					30f,
					40f
				}),
				new BuffStatChange(BuffType.ShieldEfficiency, "BLACKOPS_SHIELDUPGRADE_EFFICIENCY", new float[4]
				{
					0.1f,
					0.2f,
					0.3f,
					0.4f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.BlackOpsNinjutsu, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Kill, string.Empty, "ExtraData/PassiveSkills/NinjutsuApplyBuff", true, false)
			}, new BuffDisplayInfo[0]),
			new BuffData(BuffID.BlackOpsNinjutsuCloak, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.Cloaked, new float[1])
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.BlackOpsCombatReflexes, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.Dodge, "BLACKOPS_COMBATREFLEXES_DODGE", new float[1]
				{
					0.2f
				}),
				new BuffStatChange(BuffType.Awareness, "BLACKOPS_COMBATREFLEXES_AWARENESS", new float[1]
				{
					10f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.BlackOpsInfiltration, string.Empty, false, true, new BuffStatChange[5]
			{
				new BuffStatChange(BuffType.QCost, "BLACKOPS_INFILTRATION_QCOST", new float[1]
				{
					0.75f
				}),
				new BuffStatChange(BuffType.WCost, "BLACKOPS_INFILTRATION_WCOST", new float[1]
				{
					0.75f
				}),
				new BuffStatChange(BuffType.ECost, "BLACKOPS_INFILTRATION_ECOST", new float[1]
				{
					0.75f
				}),
				new BuffStatChange(BuffType.RCost, "BLACKOPS_INFILTRATION_RCOST", new float[1]
				{
					0.75f
				}),
				new BuffStatChange(BuffType.TCost, "BLACKOPS_INFILTRATION_TCOST", new float[1]
				{
					0.75f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.DemoNapalm, "Napalm", true, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.MovementSpeed, "DEMO_NAPALM", new float[4]
				{
					-0.4f,
					-0.45f,
					-0.5f,
					-0.6f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.DemoWildfire, "Wildfire", false, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.EffectiveHealthArmor, "DEMO_WILDFIRE", new float[4]
				{
					0.6f,
					0.55f,
					0.5f,
					0.45f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("Wildfire", AttachRef.Chest)
			}),
			new BuffData(BuffID.DemoHeatShield, "Heat Shield", true, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.ShieldArmor, "DEMO_HEATSHIELD", new float[4]
				{
					0f,
					20f,
					40f,
					60f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("HeatShield", AttachRef.Below)
			}),
			new BuffData(BuffID.DemoShrapnelBuff, "Armed Shrapnel Rocket", false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.BulletLevel, new float[1]
				{
					5f
				})
			}, new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Attack, string.Empty, string.Empty, true, true)
			}, new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("MarineExplosiveBuck", AttachRef.Weapon)
			}),
			new BuffData(BuffID.DemoShrapnelDisable, "Disabled", true, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.Disable, new float[1])
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("MarineCripplingShot", AttachRef.HandR)
			}),
			new BuffData(BuffID.DemoLauncherUpgrade, "Demolitions Rocket Launcher Upgrade", false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.BulletLevel, "DEMO_ROCKETLAUNCHERUPGRADE", new float[4]
				{
					1f,
					2f,
					3f,
					4f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.DemoFlamethrowerUpgrade, "Demolitions Flamethrower Upgrade", false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.CritDamage, "DEMO_FLAMETHROWERUPGRADE_PIERCEWIDTH", new float[4]
				{
					0.25f,
					0.5f,
					0.75f,
					1f
				}),
				new BuffStatChange(BuffType.Damage, "DEMO_FLAMETHROWERUPGRADE_DAMAGE", new float[4]
				{
					0.05f,
					0.1f,
					0.15f,
					0.2f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.DemoShieldUpgrade, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.ShieldArmor, "DEMO_SHIELDUPGRADE_ARMOR", new float[4]
				{
					20f,
					40f,
					60f,
					80f
				}),
				new BuffStatChange(BuffType.ShieldEfficiency, "DEMO_SHIELDUPGRADE_EFFICIENCY", new float[4]
				{
					0.1f,
					0.2f,
					0.3f,
					0.4f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.DemoBlastSuit, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.EffectiveShieldArmor, "DEMO_BLASTSUIT_ARMOR", new float[1]
				{
					1.2f
				}),
				new BuffStatChange(BuffType.EnergyRegen, "DEMO_BLASTSUIT_REGEN", new float[1]
				{
					10f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.DemoEnhancedCoolant, string.Empty, false, true, new BuffStatChange[5]
			{
				new BuffStatChange(BuffType.QCooldown, "DEMO_ENHANCEDCOOLANT_QCOOLDOWN", new float[1]
				{
					0.75f
				}),
				new BuffStatChange(BuffType.WCooldown, "DEMO_ENHANCEDCOOLANT_WCOOLDOWN", new float[1]
				{
					0.75f
				}),
				new BuffStatChange(BuffType.ECooldown, "DEMO_ENHANCEDCOOLANT_ECOOLDOWN", new float[1]
				{
					0.75f
				}),
				new BuffStatChange(BuffType.RCooldown, "DEMO_ENHANCEDCOOLANT_RCOOLDOWN", new float[1]
				{
					0.75f
				}),
				new BuffStatChange(BuffType.TCooldown, "DEMO_ENHANCEDCOOLANT_TCOOLDOWN", new float[1]
				{
					0.75f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.DemoThermalHarvestingPassive, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Skill, string.Empty, "ExtraData/PassiveSkills/ThermalHarvestingBuff", true, false)
			}, new BuffDisplayInfo[0]),
			new BuffData(BuffID.DemoThermalHarvestingBuff, "Thermal Harvesting", false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.AttackSpeed, "DEMO_THERMALHARVESTING_ATTACKSPEED", new float[1]
				{
					0.3f
				}),
				new BuffStatChange(BuffType.EnergyRegen, "DEMO_THERMALHARVESTING_REGEN", new float[1]
				{
					10f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("MarineStimPack", AttachRef.Weapon)
			}),
			new BuffData(BuffID.CyborgTaunt, string.Empty, true, false, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.BlockCommand, new float[1]),
				new BuffStatChange(BuffType.Damage, "CYBORG_TAUNT", new float[4]
				{
					-0.3f,
					-0.37f,
					-0.44f,
					-0.5f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.CyborgDischarge, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Hit, string.Empty, "ExtraData/PassiveSkills/DischargeDamage", true, true)
			}, new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("CyborgDischargeBuff", AttachRef.Below)
			}),
			new BuffData(BuffID.CyborgSiegeMinigun, string.Empty, false, true, new BuffStatChange[4]
			{
				new BuffStatChange(BuffType.Piercing, "CYBORG_SIEGEMINIGUN_PIERCING", new float[4]
				{
					0.12f,
					0.25f,
					0.37f,
					0.5f
				}),
				new BuffStatChange(BuffType.EnergyRegen, "CYBORG_SIEGEMINIGUN_REGEN", new float[4]
				{
					-10f,
					-15f,
					-20f,
					-25f
				}),
				new BuffStatChange(BuffType.AttackSpeed, "CYBORG_SIEGEMINIGUN_ATTACKSPEED", new float[4]
				{
					0.2f,
					0.3f,
					0.4f,
					0.5f
				}),
				new BuffStatChange(BuffType.WeaponEffectLevel, new float[1]
				{
					1f
				})
			}, new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Move, string.Empty, string.Empty, true, true)
			}, new BuffDisplayInfo[2]
			{
				new BuffDisplayInfo("CyborgSiegeMode", AttachRef.FootL),
				new BuffDisplayInfo("CyborgSiegeMode", AttachRef.FootR)
			}),
			new BuffData(BuffID.CyborgSprint, "Sprint", false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.MovementSpeed, "CYBORG_SPRINT", new float[1]
				{
					0.8f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[4]
			{
				new BuffDisplayInfo("Sprint", AttachRef.FootL),
				new BuffDisplayInfo("Sprint", AttachRef.FootR),
				new BuffDisplayInfo("CyborgTireSparks", AttachRef.FootL),
				new BuffDisplayInfo("CyborgTireSparks", AttachRef.FootR)
			}),
			new BuffData(BuffID.CyborgRocketJump, "Rocket Jump", true, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.MovementSpeed, "CYBORG_ROCKETJUMP", new float[4]
				{
					-0.45f,
					-0.55f,
					-0.63f,
					-0.7f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.CyborgIncendiaryRound, "Incendiary Round", false, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.HealthArmor, "CYBORG_INCENDIARYROUND", new float[4]
				{
					-5f,
					-15f,
					-23f,
					-30f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("IncendiaryDebuff", AttachRef.Chest)
			}),
			new BuffData(BuffID.CyborgSiegeRailgun, string.Empty, false, true, new BuffStatChange[4]
			{
				new BuffStatChange(BuffType.Range, "CYBORG_SIEGERAILGUN_RANGE", new float[4]
				{
					0.25f,
					0.5f,
					0.75f,
					1f
				}),
				new BuffStatChange(BuffType.EnergyRegen, "CYBORG_SIEGERAILGUN_REGEN", new float[4]
				{
					-10f,
					-15f,
					-20f,
					-25f
				}),
				new BuffStatChange(BuffType.AttackSpeed, "CYBORG_SIEGERAILGUN_ATTACKSPEED", new float[4]
				{
					0.25f,
					0.5f,
					0.75f,
					1f
				}),
				new BuffStatChange(BuffType.SightRange, "CYBORG_SIEGERAILGUN_SIGHTRANGE", new float[4]
				{
					0.3f,
					0.4f,
					0.5f,
					0.6f
				})
			}, new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Move, string.Empty, string.Empty, true, true)
			}, new BuffDisplayInfo[2]
			{
				new BuffDisplayInfo("CyborgSiegeMode", AttachRef.FootL),
				new BuffDisplayInfo("CyborgSiegeMode", AttachRef.FootR)
			}),
			new BuffData(BuffID.CyborgFrostBeam, "Frost Beam", true, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.MovementSpeed, "CYBORG_FROSTBEAM", new float[1]
				{
					-0.7f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("NitrogenGrenadeDebuff", AttachRef.Chest)
			}),
			new BuffData(BuffID.CyborgShieldUpgrade, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.ShieldArmor, "CYBORG_SHIELDUPGRADE_ARMOR", new float[4]
				{
					25f,
					50f,
					75f,
					100f
				}),
				new BuffStatChange(BuffType.ShieldEfficiency, "CYBORG_SHIELDUPGRADE_EFFICIENCY", new float[4]
				{
					0.1f,
					0.2f,
					0.3f,
					0.4f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.CyborgArmorUpgrade, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.HealthArmor, "CYBORG_ARMORUPGRADE_ARMOR", new float[4]
				{
					25f,
					50f,
					75f,
					100f
				}),
				new BuffStatChange(BuffType.EffectiveHealthArmor, "CYBORG_ARMORUPGRADE_EFFECTIVE", new float[4]
				{
					1.1f,
					1.2f,
					1.3f,
					1.4f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.CyborgSelfRepair, string.Empty, false, true, new BuffStatChange[2]
			{
				new BuffStatChange(BuffType.MaxHealth, "CYBORG_SELFREPAIR_MAXHEALTH", new float[1]
				{
					200f
				}),
				new BuffStatChange(BuffType.HealthRegen, "CYBORG_SELFREPAIR_REGEN", new float[1]
				{
					8f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.CyborgShieldBurstPassive, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Hit, string.Empty, "ExtraData/PassiveSkills/ShieldBurstPersistent", true, false)
			}, new BuffDisplayInfo[0]),
			new BuffData(BuffID.CyborgShieldBurstBuff, "Shield Burst", false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.EffectiveShieldArmor, "CYBORG_SHIELDBURST_EFFECTIVE", new float[1]
				{
					3f
				})
			}, new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Hit, string.Empty, string.Empty, true, true)
			}, new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("ShieldBurst", AttachRef.Chest)
			}),
			new BuffData(BuffID.CyborgElectrostaticArmor, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Hit, string.Empty, "ExtraData/PassiveSkills/ElectrostaticArmorDamage", false, false)
			}, new BuffDisplayInfo[0]),
			new BuffData(BuffID.Tier3SovietMolotov, "Molotov", false, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.EffectiveHealthArmor, "ENEMY_SOVIETMOLOTOV", new float[1]
				{
					0.5f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("IncendiaryDebuff", AttachRef.Chest)
			}),
			new BuffData(BuffID.BFGTOnHit, "Slowed When Hit", true, false, new BuffStatChange[0], new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Hit, string.Empty, "ExtraData/PassiveSkills/SlowedEffect", true, false)
			}, new BuffDisplayInfo[0]),
			new BuffData(BuffID.BFGTSlow, "Slow When Hit", true, false, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.MovementSpeed, "BFGT_SLOW", new float[1]
				{
					-0.5f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.CivilianDetonationBuff, "Double Click Me... Please!!!", false, true, new BuffStatChange[0], new BuffOnResponse[1]
			{
				new BuffOnResponse(BuffResponseType.Death, string.Empty, "ExtraData/GloriousExplosion", false, false)
			}, new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("CivilianDetonationBuff", AttachRef.Chest)
			}),
			new BuffData(BuffID.CivilianLightUp, "don't forget to bring a towel", false, true, new BuffStatChange[0], new BuffOnResponse[0], new BuffDisplayInfo[1]
			{
				new BuffDisplayInfo("CivilianLightUp", AttachRef.Head)
			}),
			new BuffData(BuffID.HardwareMobility, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.MovementSpeed, "ITEM_HARDWAREMOBILITY", new float[1]
				{
					0.05f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.HardwareAttack, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.AttackSpeed, "ITEM_HARDWAREATTACK", new float[1]
				{
					0.2f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.HardwareDefense, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.HealthArmor, "ITEM_HARDWAREDEFENSE", new float[1]
				{
					13f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.HardwareEngineering, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.EnergyRegen, "ITEM_HARDWAREENGINEERING", new float[1]
				{
					5f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.HardwareMagneticBoots, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.HardwareRadiationShield, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.HardwareSecurityBadge, string.Empty, false, true, new BuffStatChange[0], new BuffOnResponse[0], new BuffDisplayInfo[0]),
			new BuffData(BuffID.RadiationKill, string.Empty, false, true, new BuffStatChange[1]
			{
				new BuffStatChange(BuffType.HealthRegen, string.Empty, new float[1]
				{
					-200f
				})
			}, new BuffOnResponse[0], new BuffDisplayInfo[0])
		};
	}

	/// <summary>
	/// Does the one-time indexing. It first publishes this instance, then builds data only if
	/// buffData has at least one element. Indexing lives here rather than in Awake, so it always
	/// follows the array's construction; moving either step must keep that order. The cost is one
	/// pass to find the maximum plus one full pass over all entries for every slot. With 111
	/// entries and a highest ID of, say, 110, that is 111 slots times 111 entries, or 12,321
	/// comparisons, run once per Start.
	/// </summary>
	public virtual void Start()
	{
		// Assigned before the emptiness check, so the static handle is set even when no table is
		// built. Callers reaching it then get null from FindBuff rather than a null handle. The
		// assignment is in Start rather than Awake, so another component can rely on buffLookup
		// only after this Start has run. Unity's default ordering of Start calls across different
		// objects does not by itself promise which component's Start comes first.
		buffLookup = this;
		// Guards the indexing against an empty definitions array. With zero entries the maximum
		// search would leave highestID at 0 and produce a one-slot table holding nothing. The
		// check skips that case, so data keeps its length of 0 and FindBuff keeps returning null
		// for every non-negative ID.
		if (UnityScript.Lang.Extensions.get_length(buffData) > 0)
		{
			// Starts at 0, so the table always gets at least one slot once any entry exists. An
			// entry whose ID converts to a negative number never raises this value. It is also
			// never stored, since the fill loop below starts at index 0. Example: entries with IDs
			// 0, 3 and 7 leave highestID at 7 and produce an eight-slot table.
			int highestID = 0;
			// First pass, a running maximum over the numeric ID values. The order of entries has
			// no effect on the result, and entries that share an ID are harmless here.
			foreach (BuffData entry in buffData)
			{
				// Compares the enum's underlying integer, not the entry's position in buffData.
				// Strict greater-than means a repeated ID never changes the maximum, so duplicates
				// only matter in the fill step. Example: IDs 2, 9 and 9 give 9.
				if ((int)entry.buffID > highestID)
				{
					// Records the new maximum; after the loop it is the largest ID number among
					// all entries, or 0 if none is positive.
					highestID = (int)entry.buffID;
				}
			}
			// Sized highestID + 1 so the largest ID is itself a valid index. A highest ID of 7
			// gives slots 0 through 7. The size follows the largest ID, not the entry count: a
			// lone entry with ID 1000 would still produce 1001 slots. The new Array replaces the
			// empty initial one entirely, so nothing from before Start carries over.
			data = new UnityScript.Lang.Array(highestID + 1);
			// Walks every slot index from 0 up to the table's length. For each index, the inner
			// loop scans the whole definitions list again, which is what makes the cost slots
			// times entries instead of one pass.
			for (int id = 0; id < data.length; id++)
			{
				// The inner scan does not stop at the first match. When two entries share an ID,
				// each match overwrites the slot, and the entry later in buffData wins. Example:
				// if the entries at positions 10 and 50 both have ID 4, slot 4 ends up holding the
				// one at position 50.
				foreach (BuffData candidate in buffData)
				{
					// Matches on the ID's integer value. An index that no entry's ID equals is
					// never assigned in this loop, so FindBuff returns whatever that slot already
					// holds for an ID with no definition.
					if ((int)candidate.buffID == id)
					{
						// FindBuff's result can be null, which makes BuffData a reference type.
						// This slot and buffData therefore point at the same object. Any change
						// made through a BuffData returned by FindBuff is seen by every later
						// lookup of that ID for the life of this component.
						data[id] = candidate;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the definition for one ID by converting the ID to its integer and using it directly
	/// as an index into data, after a single upper-bound check. The result is null whenever that
	/// integer is not below the table's length. That includes every call made before Start has
	/// built the table, and every call when buffData was empty. Callers should check the result for
	/// null before using it, since a missing or out-of-range ID yields no exception here.
	/// </summary>
	public BuffData FindBuff(BuffID buff)
	{
		// The bounds test comes before the index, so an ID past the end gives null instead of
		// reading outside the table. Trace with an eight-slot table: ID 7 gives 7 < 8, so slot 7
		// is cast to BuffData and returned. ID 8 gives 8 < 8, which is false, so null is returned.
		// Only the upper bound is tested.
		return ((int)buff < data.length) ? ((BuffData)data[(int)buff]) : null;
	}

	/// <summary>
	/// Has an empty body, so a call returns at once and changes neither the table nor the static
	/// handle.
	/// </summary>
	public virtual void Main()
	{
	}
}
