using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AlliesTests
{
	static int Count (System.Type type) { return Object.FindObjectsOfType(type).Length; }

	[Fact]
	public void J51_ASecurityDroidPatrolsHoldsFireNearABadgeAndDropsItemsOnDeath ()
	{
		GameObject avatar = Game.Play();
		GameObject prefab = null;
		// The droid prefab is assembled as an asset inside Host.Assets and instantiated only
		// later, so each copy takes these settings: a ZOMBIE_TIER1 status that can't be revived,
		// one gun under the FBX child, no gun mounts, a radius indicator with its own material and
		// one possible drop.
		Host.Assets(() => {
			prefab = Builder.Obj("Security Droid", null, typeof(NetworkView), typeof(CharacterController), typeof(CharacterMover));
			Transform fbx = Builder.Obj("FBX", prefab.transform).transform;
			Weapon gun = Builder.Add<Weapon>("Gun", fbx);
			CharacterStatus status = (CharacterStatus)prefab.GetComponent(typeof(CharacterStatus));
			status.key = "ZOMBIE_TIER1";
			status.canBeRevived = false;
			SecurityDroidPatrol droid = (SecurityDroidPatrol)prefab.AddComponent(typeof(SecurityDroidPatrol));
			droid.fbx = fbx;
			droid.guns = new Transform[0];
			droid.weapons = new Weapon[] { gun };
			droid.radiusIndicator = Builder.Add<MeshRenderer>("Radius", prefab.transform);
			droid.radiusIndicator.material = new Material();
			droid.randomItemDrop = new GameObject[] { (GameObject)Resources.Load("Items/Gear/Green/BasicBoots") };
		});
		GameObject unit = (GameObject)Network.Instantiate(prefab, avatar.transform.position + 4 * Vector3.forward, Quaternion.identity, 0);
		SecurityDroidPatrol patrol = (SecurityDroidPatrol)unit.GetComponent(typeof(SecurityDroidPatrol));
		Vector3 far = avatar.transform.position + 40 * Vector3.forward;
		// The two-point route starts where the droid stands and ends at far, with
		// autoUpdateWaypoints turned on before FlyToNextWaypoint(2) sets it off.
		patrol.SetWaypoints(new Vector3[] { unit.transform.position, far });
		patrol.autoUpdateWaypoints = true;
		patrol.FlyToNextWaypoint(2);
		Host.Run(2.5f);
		// The droid starts 4 north of the avatar and far lies 40 north, 36 apart; ending under 25
		// from far after 2.5 seconds means it covered at least 11.
		Assert.True((unit.transform.position - far).magnitude < 25);
		// Away from any badge, the gun stays live.
		Assert.False(patrol.weapons[0].disabled);

		// The badge is a copy of the boots item whose gear buffs are replaced by the security
		// badge buff. The avatar picks it up before the droid is flown to the avatar's spot, and
		// the gun is then expected to be disabled.
		Item badge = (Item)((GameObject)Object.Instantiate(Resources.Load("Items/Gear/Green/BasicBoots"), avatar.transform.position, Quaternion.identity)).GetComponent(typeof(Item));
		badge.gearBuffIDs = new BuffID[] { BuffID.HardwareSecurityBadge };
		((CharacterStatus)avatar.GetComponent(typeof(CharacterStatus))).PickUpItem(badge.gameObject);
		patrol.FlyToWaypoint(avatar.transform.position, 0.5f);
		Host.Run(1.5f);
		Assert.True(patrol.weapons[0].disabled);

		// Shot down away from the badge, a droid drops four of one of its items around it.
		CharacterStatus other = (CharacterStatus)((GameObject)Network.Instantiate(prefab, far, Quaternion.identity, 0)).GetComponent(typeof(CharacterStatus));
		// The second droid spawns at far, away from the badge the avatar carries. The item count
		// is taken after it has run 1.5 seconds, so the difference below counts only its drop.
		Host.Run(1.5f);
		int items = Count(typeof(Item));
		// The -10000 change shoots it down. With BasicBoots as its only drop, four more items are
		// expected one second later.
		other.StartCoroutine(other.ChangeVital(2, -10000, avatar, 0, avatar.transform.position, far, (int)DamageType.Bullet));
		Host.Run(1f);
		Assert.Equal(items + 4, Count(typeof(Item)));
	}

	// A soldier of the prefab in that mode, that far north of the avatar.
	static CharacterStatus Soldier (GameObject avatar, SoldierAIMode mode, float distance)
	{
		((SoldierAI)((GameObject)Resources.Load("Characters/Allies/Soldier")).GetComponent(typeof(SoldierAI))).soldierAIMode = mode;
		// The mode is written on the prefab loaded by the first call and is expected to carry into
		// the instance made from the second load of the same path. A negative distance puts the
		// soldier south.
		return (CharacterStatus)((GameObject)Network.Instantiate(Resources.Load("Characters/Allies/Soldier"), avatar.transform.position + distance * Vector3.forward, Quaternion.identity, 0)).GetComponent(typeof(CharacterStatus));
	}

	[Fact]
	public void J53_ASoldierFollowsThePlayerThatMeetsItAndGuardsWhileAPlayerIsNear ()
	{
		GameObject avatar = Game.Play();
		// The follower starts 3 north of the avatar and the guard 20 north. After 3 seconds the
		// follower must have the avatar as its target, and the guard must wait invulnerable with
		// its weapon off.
		CharacterStatus follower = Soldier(avatar, SoldierAIMode.FollowDefensive, 3);
		CharacterStatus guard = Soldier(avatar, SoldierAIMode.GuardWhenPlayerNearby, 20);
		Host.Run(3f);
		Assert.Equal(avatar, follower.followTarget);
		Assert.True(guard.invulnerable && guard.GetWeapon().disabled);

		// Putting the avatar one unit beside the guard must switch it on: it is no longer
		// invulnerable and its weapon works, while the follower keeps following.
		avatar.transform.position = guard.transform.position + Vector3.right;
		Host.Run(1.5f);
		Assert.False(guard.invulnerable || guard.GetWeapon().disabled);
		Assert.Equal(avatar, follower.followTarget);
	}

	[Fact]
	public void SoldiersChaseAPlayerGoneFarTakeTheirPlaceInFormationOrDoNothing ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus aggressive = Soldier(avatar, SoldierAIMode.FollowAggressive, 3);
		CharacterStatus formation = Soldier(avatar, SoldierAIMode.FollowFormation, -3);
		CharacterStatus idle = Soldier(avatar, SoldierAIMode.JackingOff, 2);
		((SoldierAI)formation.GetComponent(typeof(SoldierAI))).formationOffset = 3 * Vector3.left;
		// still records the idle soldier's spot, which must stay unchanged through the whole test.
		Vector3 still = idle.transform.position;
		Host.Run(3f);
		Assert.Null(idle.followTarget);

		// Far enough to be chased, near enough for the formation soldier to be in its place in time.
		avatar.transform.position += 24 * Vector3.right;
		// After the 24-unit jump east, the aggressive soldier must close to within 10 of the
		// avatar in 10 seconds.
		Host.Run(10f);
		Assert.InRange((aggressive.transform.position - avatar.transform.position).magnitude, 0, 10);
		Assert.InRange((formation.transform.position - avatar.transform.TransformPoint(3 * Vector3.left)).magnitude, 0, 4);
		Assert.Equal(still, idle.transform.position);
	}

	[Fact]
	public void J52_ACivilianHidesTillFoundFollowsItsFinderAndWaitsToBoardAtTheLandingPad ()
	{
		GameObject avatar = Game.Play();
		Transform pad = null;
		// Host.Build puts the pad into the scene 30 east of the avatar, tagged
		// CivilianDestination.
		Host.Build(() => {
			pad = Builder.Obj("Landing Pad", null).transform;
			pad.gameObject.tag = "CivilianDestination";
			pad.position = avatar.transform.position + 30 * Vector3.right;
		});
		GameObject unit = (GameObject)Network.Instantiate(Resources.Load("Characters/Allies/Civilian"), avatar.transform.position + 20 * Vector3.forward, Quaternion.identity, 0);
		CharacterStatus civilian = (CharacterStatus)unit.GetComponent(typeof(CharacterStatus));
		CivilianAI ai = (CivilianAI)unit.GetComponent(typeof(CivilianAI));
		// Unfound, 20 north of the avatar, the civilian must stay invulnerable with no one to
		// follow.
		Host.Run(2f);
		Assert.True(civilian.invulnerable);
		Assert.Null(civilian.followTarget);

		// Moving the avatar 2 beside it counts as finding it: it loses invulnerability and follows
		// the avatar.
		avatar.transform.position = unit.transform.position + 2 * Vector3.right;
		Host.Run(2f);
		Assert.False(civilian.invulnerable);
		Assert.Equal(avatar, civilian.followTarget);

		// Brought near the pad, it walks onto it, shows its bubble and waits for a click to board.
		avatar.transform.position = pad.position + 8 * Vector3.forward;
		// The avatar stands 8 north of the pad and the civilian 10 north. After 8 seconds the
		// civilian must be within 4 of the pad, with its speech bubble on and its SwitchTrigger
		// unlocked.
		unit.transform.position = pad.position + 10 * Vector3.forward;
		Host.Run(8f);
		Assert.True((unit.transform.position - pad.position).magnitude < 4);
		Assert.True(ai.speechBubble.active);
		Assert.False(((SwitchTrigger)unit.GetComponent(typeof(SwitchTrigger))).switchLocked);
	}

	// A consumable of the start's picked up and used by its key, the mouse on a unit.
	static void UseOn (CharacterStatus status, string consumable, GameObject unit)
	{
		// The item is a fresh copy of the consumable. The mouse is put one unit above the unit's
		// feet, and Z is held for a single step; then one second is run for the effect to land.
		status.PickUpItem((GameObject)Object.Instantiate(Resources.Load("Items/Consumables/" + consumable)));
		Host.SetMouse(Camera.main.WorldToScreenPoint(unit.transform.position + Vector3.up));
		Host.KeyDown(KeyCode.Z);
		Host.Step();
		Host.KeyUp(KeyCode.Z);
		Host.Run(1f);
	}

	[Fact]
	public void J52_AGhillieSuitCloaksACivilianThatLightsUpAndAnExplosiveMakesItABombThatTwoClicksSetOff ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus status = (CharacterStatus)avatar.GetComponent(typeof(CharacterStatus));
		GameObject unit = (GameObject)Network.Instantiate(Resources.Load("Characters/Allies/Civilian"), avatar.transform.position + 2 * Vector3.right, Quaternion.identity, 0);
		CharacterStatus civilian = (CharacterStatus)unit.GetComponent(typeof(CharacterStatus));
		((CivilianAI)unit.GetComponent(typeof(CivilianAI))).lightUpGhillieSuit = true;
		Host.Run(2f);
		UseOn(status, "GhillieSuit", unit);
		Assert.True(civilian.cloaked);
		Host.Run(1f);
		Assert.True(civilian.HasBuff(BuffID.CivilianLightUp));

		// The avatar is moved 2 west of the civilian before the explosive is used on it.
		avatar.transform.position = unit.transform.position + 2 * Vector3.left;
		UseOn(status, "PlasticExplosive", unit);
		Assert.True(civilian.HasBuff(BuffID.CivilianDetonationBuff));
		// Two left clicks on the civilian, each made of a press step and a release step. A
		// BloodExplosion clone is expected once it goes off.
		for (int i = 0; i < 2; i++) {
			Host.SetMouse(Camera.main.WorldToScreenPoint(unit.transform.position + Vector3.up));
			Host.KeyDown(KeyCode.Mouse0);
			Host.Step();
			Host.KeyUp(KeyCode.Mouse0);
			Host.Step();
		}
		Host.Run(1f);
		Assert.NotNull(GameObject.Find("BloodExplosion(Clone)"));
	}

	[Fact]
	public void J50_TheLandingPadMinibossLevelsOnItsPostAttacksAPlayerNearAndReturnsWhenDrawnAway ()
	{
		GameObject avatar = Game.Play();
		Vector3 post = avatar.transform.position + 30 * Vector3.forward;
		CharacterStatus boss = (CharacterStatus)((GameObject)Network.Instantiate(Resources.Load("Characters/Special/LandingPadMiniboss"), post, Quaternion.identity, 0)).GetComponent(typeof(CharacterStatus));
		// The level is read right after spawning, so its rise over the next 2 seconds can be
		// checked. With no player near, the boss must stay exactly on its post.
		int level = boss.level;
		Host.Run(2f);
		Assert.True(boss.level > level);
		Assert.Null(boss.attackTarget);
		Assert.Equal(post, boss.transform.position);

		// At 10 east of the post, the avatar must become the attack target, and maxLevel must read
		// 0 at that point.
		avatar.transform.position = post + 10 * Vector3.right;
		Host.Run(1.5f);
		Assert.Equal(avatar, boss.attackTarget);
		Assert.Equal(0, boss.maxLevel);

		// The avatar is sent 60 west and the boss 35 west of its post, 25 apart. Within 10 seconds
		// the boss must be back within 6 of the post.
		avatar.transform.position = post + 60 * Vector3.left;
		boss.transform.position = post + 35 * Vector3.left;
		Host.Run(10f);
		Assert.True((boss.transform.position - post).magnitude < 6);
	}
}
