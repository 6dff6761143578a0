/*
 * Exercises the path from a key press to a cast, the effect components that read their values from
 * GoogleFu rows, and buffs on CharacterStatus. Game.Play supplies the avatar, and Zombie places
 * enemies from Resources at chosen points. Made builds a component on a prefab inside Host.Assets
 * and returns one instantiated copy, so the copy's waking code runs on values that set has already
 * put on the prefab. Effects are started by handing their Activate coroutine to StartCoroutine,
 * and Host.Run lets the coroutine play out before the checks.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Skills, effects and buffs: cast from the keys, effects activated by their callers, buffs added by AddBuff.
public class SkillTests
{
	/// <summary>
	/// xUnit builds a new instance for every fact, so this reset runs before each one.
	/// </summary>
	public SkillTests () { Host.Reset(); }

	static void Press (KeyCode key)
	{
		Host.KeyDown(key);
		Host.Step();
		Host.KeyUp(key);
		Host.Step();
	}

	// The mouse over a ground point, as the start moves it.
	static void Mouse (Vector3 ground)
	{
		// WorldToScreenPoint turns the ground point into the screen position for the host's mouse.
		// The step that follows lets the next frame read it.
		Host.SetMouse(Camera.main.WorldToScreenPoint(ground));
		Host.Step();
	}

	/// <summary>
	/// The cast of GetComponent's result is null when the object lacks the component.
	/// </summary>
	static T Get<T> (GameObject go) where T : Component { return (T)go.GetComponent(typeof(T)); }

	// An effect prefab made as the editor would, and its copy in the level.
	static T Made<T> (System.Action<T> set) where T : Component
	{
		GameObject prefab = null;
		Host.Assets(() => {
			T c = Builder.Add<T>(typeof(T).Name, null);
			set(c);
			prefab = c.gameObject;
		});
		// Only the instantiated copy is returned. The prefab built inside Host.Assets is left as
		// the source.
		return Get<T>((GameObject)Object.Instantiate(prefab));
	}

	/// <summary>
	/// Only the object's position is flattened to y = 0, and it must then lie within 0.5 units of
	/// the ground point. For example, an object at (2, 5, 0) is near (2, 0, 0).
	/// </summary>
	static bool Near (Vector3 ground, GameObject go) { return Vector3.Distance(ground, Vector3.Scale(go.transform.position, new Vector3(1, 0, 1))) < 0.5f; }

	static CharacterStatus Zombie (Vector3 at)
	{
		// Each call loads the Tier1 zombie and places a new copy at the given point.
		return Get<CharacterStatus>((GameObject)Object.Instantiate(Resources.Load("Characters/Tier1/Zombie"), at, Quaternion.identity));
	}

	[Fact]
	public void J29_AKeyShowsTheCursorAClickCastsForItsCostAndCooldownAndAnUpgradeSpendsAPoint ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus status = Get<CharacterStatus>(avatar);
		CharacterSkill skills = Get<CharacterSkill>(avatar);
		CharacterStatus zombie = Zombie(avatar.transform.position + new Vector3(4, 0, 4));
		float health = zombie.health;
		// The mouse is put over the zombie before Q, so the cast lands there.
		Mouse(zombie.transform.position);
		Host.KeyDown(KeyCode.Q);
		Host.Step();
		Assert.True(skills.currentCursor.activeSelf && skills.rangeObject.activeSelf);
		// The cursor shown is identified by its index in skillCursorObjects, and that index is
		// read as a CursorType.
		Assert.Equal(CursorType.CircleAOE, (CursorType)System.Array.IndexOf(skills.skillCursorObjects, skills.currentCursor));
		// Energy is read while Q is still held, before the release casts.
		float energy = status.energy;
		Host.KeyUp(KeyCode.Q);
		Host.Step();
		Assert.False(skills.currentCursor.activeSelf);
		Host.Run(1f);
		// One second after the release, energy is expected to be down by more than 14, Q to be on
		// cooldown and the zombie to be hurt.
		Assert.True(status.energy < energy - 14 && skills.SkillOnCooldown(SkillSet.Q));
		Assert.True(zombie.health < health);

		Host.KeyDown(KeyCode.Q);
		Host.Step();
		// Q pressed again during the cooldown is expected to show no cursor.
		Assert.False(skills.currentCursor.activeSelf);
		Host.KeyUp(KeyCode.Q);
		int points = status.unusedSkillPoints;
		// Code 52 sent through SendUserInput is expected to leave skill level 0 at 1 and one
		// unused point fewer.
		avatar.networkView.RPC("SendUserInput", RPCMode.Server, 52, true, Vector3.zero, Camera.main.transform.position, Network.player, NetworkViewID.unassigned);
		Assert.Equal(new[] { 1, points - 1 }, new[] { status.skillLevels[0], status.unusedSkillPoints });
	}

	[Fact]
	public void J30_TheChosenActiveIsBoundWithItsEffectAndItsRow ()
	{
		GameObject avatar = Game.Play();
		// Active slot 7 is expected to hold CHOSEN_FIRSTAID.
		ActiveSkill chosen = Get<CharacterSkill>(avatar).activeSkills[7];
		Assert.Equal("CHOSEN_FIRSTAID", chosen.key);
		// Its effect object sits three levels below the avatar's transform.
		Assert.Equal(avatar.transform, chosen.effectGameObject.transform.parent.parent.parent);
		Assert.Equal(GoogleFu.GF_ActiveSkills.Instance.GetRow("CHOSEN_FIRSTAID")._COST0, chosen.cost[0]);

		// A chooser that names fewer effects than it has skills still gives every skill its row.
		ActiveChooser fewer = Made<ActiveChooser>(c => {
			Builder.Obj("Aid", c.transform);
			ActiveSkill aid = new ActiveSkill(), flash = new ActiveSkill();
			aid.key = "CHOSEN_FIRSTAID";
			flash.key = "CHOSEN_FLASHBANG";
			c.activeSkills = new ActiveSkill[] { aid, flash };
			// There are two skills but only one effect name. The check is on index 1, past the end
			// of activeSkillStrings.
			c.activeSkillStrings = new string[] { "Aid" };
		});
		Assert.Equal(GoogleFu.GF_ActiveSkills.Instance.GetRow("CHOSEN_FLASHBANG")._COST0, fewer.activeSkills[1].cost[0]);
	}

	// The effect a hero's skill holds, activated as CharacterSkill activates it.
	static void Activate (GameObject avatar, int skill, Vector3 at)
	{
		CharacterSkill skills = Get<CharacterSkill>(avatar);
		EffectClass effect = Get<EffectClass>(skills.activeSkills[skill].effectGameObject);
		// The coroutine is started on the CharacterSkill component, with the avatar as the third
		// argument and 0 as the fourth.
		skills.StartCoroutine(effect.Activate(at, null, avatar, 0));
		Host.Run(0.5f);
	}

	[Fact]
	public void J31_VitalAndBuffEffectsTakeTheirRowsAndHitTheEnemiesInTheirRadius ()
	{
		GameObject avatar = Game.Play();
		Vector3 at = avatar.transform.position + new Vector3(0, 0, 30);
		// The near zombie is 2.5 units from the point and the far one 5, one inside the grenade's
		// radius and one outside, as the checks expect.
		CharacterStatus near = Zombie(at + new Vector3(2.5f, 0, 0)), far = Zombie(at + new Vector3(5, 0, 0));
		float health = near.health;
		GoogleFu.GF_EffectsRow row = GoogleFu.GF_Effects.Instance.GetRow("MARINE_FRAGGRENADE");
		EffectChangeVital grenade = Get<EffectChangeVital>(Get<CharacterSkill>(avatar).activeSkills[0].effectGameObject);
		// The hero's grenade is expected to carry the MARINE_FRAGGRENADE row's amount[0] and
		// radius[0].
		Assert.Equal(new[] { row._AMOUNT0, row._RADIUS0 }, new[] { grenade.amount[0], grenade.radius[0] });
		Activate(avatar, 0, at);
		Assert.True(near.health < health);
		Assert.Equal(health, far.health);

		Activate(avatar, 1, at);
		// Skill 1 at the same point is expected to put the crippling shot on the near zombie only.
		Assert.True(near.HasBuff(BuffID.MarineCripplingShot) && !far.HasBuff(BuffID.MarineCripplingShot));

		// Effects of more than four levels whose key has no row wake with their own values.
		Made<EffectChangeVital>(own => { own.key = "NO_SUCH_EFFECT"; own.amount = new float[] { -1, -2, -3, -4, -5 }; });
		Made<EffectApplyBuff>(own => { own.key = "NO_SUCH_EFFECT"; own.duration = new float[] { 1, 2, 3, 4, 5 }; });
		// A step lets both copies wake. No log line may then mention an exception.
		Host.Step();
		Assert.DoesNotContain(Host.Log, line => line.Contains("Exception"));
	}

	[Fact]
	public void AnEffectWhoseKeyHasNoRowKeepsItsOwnValuesAndSaysSo ()
	{
		EffectChangeVital effect = Made<EffectChangeVital>(own => {
			own.key = "NO_SUCH_EFFECT";
			own.amount = new float[] { -5 };
			own.radius = new float[] { 2 };
		});
		Host.Step();
		Assert.Equal(new[] { -5f, 2f }, new[] { effect.amount[0], effect.radius[0] });
		// The copy's name ends in "(Clone)", which Unity's Instantiate adds, and the log line
		// names the copy.
		Assert.Contains("couldn't find google fu row for EffectChangeVital(Clone)", Host.TakeLog());
	}

	[Fact]
	public void J32_CreateSpawnsItsCopiesAtTheirOffsetsUpToItsCapAndTheyFollowAndOrdersForceACommand ()
	{
		GameObject avatar = Game.Play();
		Vector3 at = avatar.transform.position + new Vector3(0, 0, 30);
		EffectCreate create = Made<EffectCreate>(c => {
			GameObject drone = new GameObject("Drone", typeof(CharacterStatus), typeof(CharacterController), typeof(CharacterMover), typeof(Seeker), typeof(NetworkView));
			drone.layer = LayerMask.NameToLayer("PlayersTeam1");
			c.creationPrefab = new GameObject[] { drone };
			// Three copies with two offsets: copies 0 and 1 are placed 2 units to either side
			// along x, and copy 2, which has no offset of its own, sits on the point. maxInstances
			// is 4.
			c.copies = 3;
			c.offsets = new Vector3[] { new Vector3(2, 0, 0), new Vector3(-2, 0, 0) };
			c.maxInstances = 4;
			c.useEffectLocationToSpawn = true;
			c.avoidanceLayers = new string[0];
		});
		EffectIssueOrders taunt = Made<EffectIssueOrders>(t => {
			t.key = "CYBORG_TAUNT";
			t.buffID = BuffID.CyborgTaunt;
		});
		Host.Step();
		create.StartCoroutine(create.Activate(at, null, avatar, 0));
		Host.Run(0.2f);
		GameObject first = create.GetCreations(0);
		Assert.True(Near(at + new Vector3(2, 0, 0), first) && Near(at - new Vector3(2, 0, 0), create.GetCreations(1)) && Near(at, create.GetCreations(2)));
		// The drone is expected to follow the avatar.
		Assert.Equal(avatar, Get<CharacterStatus>(first).followTarget);
		create.StartCoroutine(create.Activate(at, null, avatar, 0));
		Host.Run(0.2f);
		Assert.Equal(4, create.createdArray.length);
		// A second activation makes three more, six in all, against the cap of 4. createdArray
		// then holds 4, and the first drone has been destroyed, which Unity's object test reads as
		// false.
		Assert.False(first);

		CharacterStatus zombie = Zombie(at);
		taunt.StartCoroutine(taunt.Activate(at, null, avatar, 0));
		Host.Run(0.2f);
		Assert.Equal(avatar, zombie.attackTarget);
		// The taunt is expected to turn the zombie on the avatar, give it the taunt buff and set
		// blockCommand.
		Assert.True(zombie.HasBuff(BuffID.CyborgTaunt) && zombie.blockCommand);

		// A random creation with no spot of its tag in the level makes nothing.
		EffectCreate nowhere = Made<EffectCreate>(c => {
			c.creationPrefab = new GameObject[] { new GameObject("Orb") };
			c.randomSpawnLocation = true;
			c.spawnLocationTag = "OrbSpawn";
			c.avoidanceLayers = new string[0];
		});
		Host.Step();
		nowhere.StartCoroutine(nowhere.Activate(at, null, avatar, 0));
		Host.Run(0.2f);
		Assert.Equal(0, nowhere.createdArray.length);
		Assert.DoesNotContain(Host.Log, line => line.Contains("Exception"));
	}

	[Fact]
	public void ARandomCreationGoesToATaggedSpotWithNothingOfItsAvoidedLayersNear ()
	{
		GameObject avatar = Game.Play();
		// Taken shares its spot with a zombie and Clear stands 30 units along x. Both are tagged
		// OrbSpawn below.
		Vector3 at = avatar.transform.position + new Vector3(0, 0, 30), clear = at + new Vector3(30, 0, 0);
		Zombie(at);
		Builder.Obj("Taken", null).transform.position = at;
		Builder.Obj("Clear", null).transform.position = clear;
		GameObject.Find("Taken").tag = GameObject.Find("Clear").tag = "OrbSpawn";
		EffectCreate create = Made<EffectCreate>(c => {
			c.creationPrefab = new GameObject[] { new GameObject("Orb") };
			c.copies = 3;
			c.randomSpawnLocation = true;
			c.spawnLocationTag = "OrbSpawn";
			c.avoidanceLayers = new string[] { "Zombies" };
		});
		Host.Step();
		create.StartCoroutine(create.Activate(at, null, avatar, 0));
		Host.Run(0.2f);
		Assert.Equal(3, create.createdArray.length);
		// With Zombies as the avoided layer, all three copies are expected at Clear.
		for (int i = 0; i < 3; i++) Assert.True(Near(clear, create.GetCreations(i)));
	}

	[Fact]
	public void J33_KnockbackPushesAwayAndABulletsImpactRunsItsEffectsThenChainsToTheNext ()
	{
		GameObject avatar = Game.Play();
		Vector3 at = avatar.transform.position + new Vector3(0, 0, 30);
		CharacterStatus first = Zombie(at), next = Zombie(at + new Vector3(4, 0, 0));
		// Knockback amount 4 at level 0 is expected to leave the zombie more than 3 units farther
		// from the avatar.
		EffectKnockback push = Made<EffectKnockback>(k => k.amount = new float[] { 4 });
		EffectLaunchBullet launcher = Made<EffectLaunchBullet>(l => {
			Bullet bullet = Builder.Add<Bullet>("Bullet", l.transform);
			bullet.gameObject.AddComponent(typeof(NetworkView));
			bullet.speed = 60;
			bullet.maxChainedAttacks = 2;
			l.bulletObject = bullet.gameObject;
			EffectApplyBuff stun = Builder.Add<EffectApplyBuff>("Stun", bullet.transform);
			stun.buffList = new BuffID[] { BuffID.Stun };
			EffectLaunchBullet chain = Builder.Add<EffectLaunchBullet>("Chain", bullet.transform);
			chain.resetFireChain = false;
			chain.searchForLaunchRef = false;
			chain.bulletObject = bullet.gameObject;
			chain.radius = new float[] { 10 };
			// The bullet carries its own impact effects: a Stun buff and a second launcher that
			// fires the same bullet again within radius 10, with dontIncludeTarget set and
			// maxChainedAttacks at 2.
			chain.dontIncludeTarget = true;
		});
		Host.Step();
		float distance = Vector3.Distance(avatar.transform.position, first.transform.position);
		push.StartCoroutine(push.Activate(at, first.gameObject, avatar, 0));
		Host.Run(0.5f);
		Assert.True(Vector3.Distance(avatar.transform.position, first.transform.position) > distance + 3);

		launcher.StartCoroutine(launcher.Activate(first.transform.position, first.gameObject, avatar, 0));
		Host.Run(1f);
		// Fired at the first zombie, the bullet is expected to stun it and the one 4 units away.
		Assert.True(first.HasBuff(BuffID.Stun) && next.HasBuff(BuffID.Stun));

		// The bullet, reset when it finds no one to chain to, fires again with its effects.
		CharacterStatus lone = Zombie(avatar.transform.position - new Vector3(0, 0, 30)), last = Zombie(avatar.transform.position - new Vector3(30, 0, 0));
		// lone and last are about 42 units apart, since (0, -30) and (-30, 0) are 30√2 apart. The
		// chain from lone therefore finds no one within 10.
		launcher.StartCoroutine(launcher.Activate(lone.transform.position, lone.gameObject, avatar, 0));
		Host.Run(1f);
		launcher.StartCoroutine(launcher.Activate(last.transform.position, last.gameObject, avatar, 0));
		Host.Run(1f);
		Assert.True(last.HasBuff(BuffID.Stun));
	}

	[Fact]
	public void J34_APersistentHitsOnItsPeriodUntilTheChannelBreaksItsTimerShowsSicklesCircleTheirTargetAndTheCameraShakes ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus zombie = Zombie(avatar.transform.position + new Vector3(0, 0, 30));
		EffectPersistent channel = Made<EffectPersistent>(e => {
			e.channeling = true;
			PersistentManager manager = (PersistentManager)e.gameObject.AddComponent(typeof(PersistentManager));
			manager.periodic = true;
			manager.period = new float[] { 0.5f };
			manager.duration = new float[] { 5 };
			EffectChangeVital burn = Builder.Add<EffectChangeVital>("Burn", e.transform);
			burn.amount = new float[] { -1 };
			Persistent hit = new Persistent();
			hit.effectGO = burn.gameObject;
			hit.targetingTarget = TargetingTarget.Other;
			manager.effectArray = new Persistent[] { hit };
			manager.endEffects = new EffectClass[0];
			ReviveTimer timer = Builder.Add<ReviveTimer>("Timer", e.transform);
			timer.timerText = Builder.Add<TextMesh>("Text", timer.transform);
			// The manager is periodic at 0.5 s for 5 s, with Burn at -1 aimed at the other target.
			// The ReviveTimer is bound to the same manager.
			timer.revivePersistent = manager;
		});
		CameraShake shake = Made<CameraShake>(c => c.magnitude = 2);
		// The timer is taken from the copy, not from the prefab.
		ReviveTimer countdown = (ReviveTimer)channel.GetComponentInChildren(typeof(ReviveTimer));
		Host.Step();
		float health = zombie.health;
		channel.StartCoroutine(channel.Activate(zombie.transform.position, zombie.gameObject, avatar, 0));
		countdown.StartCoroutine(countdown.Activate(zombie.transform.position, zombie.gameObject, avatar, 0));
		Host.Run(1.2f);
		Assert.True(Get<CharacterStatus>(avatar).isChanneling());
		// With -1 per tick, a drop of more than 2 after 1.2 s means at least three ticks.
		Assert.True(zombie.health < health - 2);
		Assert.Equal(zombie.transform, countdown.timerText.transform.parent);
		// The text is moved under the zombie, and 5 − 1.2 = 3.8 is expected to read as "4".
		Assert.Equal("4", countdown.timerText.text);

		Get<CharacterStatus>(avatar).CommandHoldPosition();
		health = zombie.health;
		Host.Run(1f);
		// Holding position ends the channel, so health must not drop over the next second.
		Assert.True(zombie.health >= health);

		EffectCreate sickles = Made<EffectCreate>(c => {
			SickleOrbit orbit = Builder.Add<SickleOrbit>("Sickles", null);
			orbit.speed = 180;
			// The orbit's TimedSelfDestruct has automatic turned off. The sickle is still expected
			// to go once its target is destroyed.
			Get<TimedSelfDestruct>(orbit.gameObject).automatic = false;
			EffectApplyBuff stun = Builder.Add<EffectApplyBuff>("Stun", orbit.transform);
			stun.buffList = new BuffID[] { BuffID.Stun };
			orbit.activateEffects = new EffectClass[] { stun };
			c.creationPrefab = new GameObject[] { orbit.gameObject };
		});
		Host.Step();
		sickles.StartCoroutine(sickles.Activate(zombie.transform.position, zombie.gameObject, avatar, 0));
		Host.Run(0.2f);
		GameObject sickle = sickles.GetCreations(0);
		// Moving the zombie 3 units along x checks that the sickle follows it and stays within
		// Near's half unit.
		zombie.transform.position += new Vector3(3, 0, 0);
		Host.Run(0.2f);
		Assert.True(zombie.HasBuff(BuffID.Stun) && Near(Vector3.Scale(zombie.transform.position, new Vector3(1, 0, 1)), sickle));
		Assert.NotEqual(Quaternion.identity, sickle.transform.rotation);
		Object.Destroy(zombie.gameObject);
		Host.Run(0.5f);
		// Destroying the zombie is expected to remove the sickle within half a second.
		Assert.False(sickle);

		Vector3 view = Camera.main.transform.position;
		shake.StartCoroutine(shake.Activate(view, null, avatar, 0));
		Host.Run(0.3f);
		// A shake of magnitude 2 is expected to move the camera off its place within 0.3 s.
		Assert.NotEqual(view, Camera.main.transform.position);
	}

	static bool Shows (GameObject unit, string name)
	{
		// GetComponentsInChildren includes the unit itself. Buff visuals are looked for as objects
		// named with "(Clone)".
		foreach (Component t in unit.GetComponentsInChildren(typeof(Transform))) if (t.name == name) return true;
		return false;
	}

	static void Add (CharacterStatus status, BuffID id, float duration)
	{
		Buff buff = new Buff();
		buff.buffID = id;
		// endTime is absolute: Time.time plus the duration.
		buff.endTime = Time.time + duration;
		status.AddBuff(buff);
	}

	[Fact]
	public void J35_ABuffChangesItsStatsForItsDurationShowsFiresOnAttackAndADispelRemovesTheBad ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus status = Get<CharacterStatus>(avatar);
		Weapon gun = status.GetWeapon();
		float period = gun.attackPeriod;
		Add(status, BuffID.MarineStimPack, 1);
		// The stim pack divides the attack period by 2.5, compared to 4 decimal places. With a 1 s
		// buff, 1.2 s of running brings both the period and the visual back.
		Assert.Equal(period / 2.5f, gun.attackPeriod, 4);
		Assert.True(Shows(avatar, "MarineStimPack(Clone)"));
		Host.Run(1.2f);
		Assert.Equal(period, gun.attackPeriod, 4);
		Assert.False(Shows(avatar, "MarineStimPack(Clone)"));

		Add(status, BuffID.MarineMarksmanshipPassive, 60);
		status.StartCoroutine(status.CommandAttackTarget(Zombie(avatar.transform.position + new Vector3(0, 0, 4)).gameObject));
		Host.Run(2f);
		// With the passive on, attacking a zombie 4 units away is expected to add the separate
		// buff within two seconds.
		Assert.True(status.HasBuff(BuffID.MarineMarksmanshipBuff));

		Add(status, BuffID.MarineCripplingShot, 60);
		Add(status, BuffID.BlackOpsDispel, 60);
		// Adding the dispel removes the crippling shot at once, with no host run between.
		Assert.False(status.HasBuff(BuffID.MarineCripplingShot));

		// two bites in one frame take the cloak off once, and the buff added after it stays
		Add(status, BuffID.Cloak, 60);
		Add(status, BuffID.ReserveBattery, 60);
		GameObject biter = Zombie(avatar.transform.position + new Vector3(0, 0, 30)).gameObject;
		// Both coroutines are started before any host run, so the two bites fall in the same
		// frame.
		status.StartCoroutine(status.ChangeVital(2, -1, biter, 0, biter.transform.position, avatar.transform.position, (int)DamageType.Bite));
		status.StartCoroutine(status.ChangeVital(2, -1, biter, 0, biter.transform.position, avatar.transform.position, (int)DamageType.Bite));
		Host.Run(0.2f);
		Assert.False(status.HasBuff(BuffID.Cloak));
		Assert.True(status.HasBuff(BuffID.ReserveBattery));
	}

	[Fact]
	public void ASkillWaitsForItsEnergyItsLevelItsCooldownAndSilence ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus status = Get<CharacterStatus>(avatar);
		CharacterSkill skills = Get<CharacterSkill>(avatar);
		Assert.True(skills.ActiveSkillAvailable(0));
		// Energy one below cost[0] is enough to block the skill.
		status.energy = skills.activeSkills[0].cost[0] - 1;
		Assert.False(skills.ActiveSkillAvailable(0));
		status.energy = 100;
		skills.StartCooldown(SkillSet.Q);
		Assert.False(skills.ActiveSkillAvailable(0));
		// The check waits cooldown[0] plus 0.1 s after StartCooldown.
		Host.Run(skills.activeSkills[0].cooldown[0] + 0.1f);
		Assert.True(skills.ActiveSkillAvailable(0));
		skills.silenced = true;
		Assert.False(skills.ActiveSkillAvailable(0));
		skills.silenced = false;
		// A skill level of -1 blocks the skill too.
		status.skillLevels[0] = -1;
		Assert.False(skills.ActiveSkillAvailable(0));

		status.skillLevels[0] = status.maxSkillLevel[0] - 1;
		int points = status.unusedSkillPoints;
		// At maxSkillLevel[0] - 1, code 52 is expected to change nothing, so that level is the
		// highest an upgrade reaches.
		avatar.networkView.RPC("SendUserInput", RPCMode.Server, 52, true, Vector3.zero, Camera.main.transform.position, Network.player, NetworkViewID.unassigned);
		Assert.Equal(new[] { status.maxSkillLevel[0] - 1, points }, new[] { status.skillLevels[0], status.unusedSkillPoints });
	}

	[Fact]
	public void ABuffAddedAgainOnlyLastsLongerAndTheCodesFrom100ScaleTheSkillsOfTheirKey ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus status = Get<CharacterStatus>(avatar);
		CharacterSkill skills = Get<CharacterSkill>(avatar);
		Weapon gun = status.GetWeapon();
		float period = gun.attackPeriod;
		Add(status, BuffID.MarineStimPack, 1);
		Host.Run(0.8f);
		// Worked through: the first buff ends at 1 s, and adding it again at 0.8 s moves the end
		// to 1.8 s. At 1.3 s it still holds, and the period is divided once by 2.5, not twice. By
		// 1.9 s the period is back.
		Add(status, BuffID.MarineStimPack, 1);
		Assert.Equal(period / 2.5f, gun.attackPeriod, 4);
		Host.Run(0.5f);
		Assert.True(status.HasBuff(BuffID.MarineStimPack));
		Host.Run(0.6f);
		Assert.Equal(period, gun.attackPeriod, 4);

		float q = skills.activeSkills[0].cooldown[0], e = skills.activeSkills[2].cooldown[0];
		// The factor is amount[0] of the boost's second stat change. It is expected to multiply
		// cooldown[0] of skills 0 and 2 while the 1 s buff lasts, and to be undone after it.
		float scale = BuffLookup.buffLookup.FindBuff(BuffID.ItemEngineeringBoost).statChange[1].amount[0];
		Add(status, BuffID.ItemEngineeringBoost, 1);
		Assert.Equal(new[] { q * scale, e * scale }, new[] { skills.activeSkills[0].cooldown[0], skills.activeSkills[2].cooldown[0] });
		Host.Run(1.2f);
		Assert.Equal(new[] { q, e }, new[] { skills.activeSkills[0].cooldown[0], skills.activeSkills[2].cooldown[0] });
	}

	[Fact]
	public void ASearchFindsItsTeamInItsShapeUpToItsCount ()
	{
		GameObject avatar = Game.Play();
		Vector3 at = avatar.transform.position + new Vector3(0, 0, 30);
		// Three zombies stand in a row along z, 4 units apart, starting from the point.
		CharacterStatus a = Zombie(at), b = Zombie(at + new Vector3(0, 0, 4)), c = Zombie(at + new Vector3(0, 0, 8));
		EffectApplyBuff slow = Made<EffectApplyBuff>(e => {
			e.buffList = new BuffID[] { BuffID.MarineCripplingShot };
			e.duration = new float[] { 60 };
			e.radius = new float[] { 1 };
			e.searchShape = SearchShape.CapsuleTargLoc;
			e.maxCount = 2;
		});
		EffectApplyBuff ally = Made<EffectApplyBuff>(e => {
			e.buffList = new BuffID[] { BuffID.MarineStimPack };
			e.duration = new float[] { 60 };
			e.radius = new float[] { 3 };
			e.targetTeam = TargetTeam.Allies;
			e.searchShape = SearchShape.SphereTarget;
		});
		Host.Step();
		// c stands at 8 units, short of the point at 10 passed to Activate, yet with maxCount 2
		// only a and b are expected to get the buff.
		slow.StartCoroutine(slow.Activate(at + new Vector3(0, 0, 10), a.gameObject, avatar, 0));
		Host.Run(0.2f);
		Assert.Equal(new[] { true, true, false }, new[] { a.HasBuff(BuffID.MarineCripplingShot), b.HasBuff(BuffID.MarineCripplingShot), c.HasBuff(BuffID.MarineCripplingShot) });
		// The ally search around the avatar, with radius 3, is expected to buff the avatar but not
		// zombie a, 30 units away.
		ally.StartCoroutine(ally.Activate(at, avatar, avatar, 0));
		Host.Run(0.2f);
		Assert.True(Get<CharacterStatus>(avatar).HasBuff(BuffID.MarineStimPack) && !a.HasBuff(BuffID.MarineStimPack));
	}

	[Fact]
	public void TheCursorsFollowTheMouseTheLineStopsAtTheRangeAndTheRangeCircleGrowsToIt ()
	{
		GameObject avatar = Game.Play();
		CharacterSkill skills = Get<CharacterSkill>(avatar);
		// Skill 1's cursor is switched to LineAOE for this check only.
		skills.activeSkills[1].cursor.cursorType = CursorType.LineAOE;
		Vector3 mouse = avatar.transform.position + new Vector3(0, 0, 20);
		Mouse(mouse);
		Host.KeyDown(KeyCode.Q);
		Host.Step();
		Assert.True(Near(mouse, skills.currentCursor));
		Host.KeyDown(KeyCode.W);
		Host.Run(0.8f);
		LineRenderer line = (LineRenderer)skills.currentCursor.GetComponent(typeof(LineRenderer));
		// With W held for 0.8 s after Q, the line's second point is expected at range[0] ahead of
		// the avatar along z, while the mouse stands 20 units out.
		Assert.True(Vector3.Distance(avatar.transform.position + new Vector3(0, 0, skills.activeSkills[1].range[0]), line.positions[1]) < 0.01f);
		// The range object's x scale is expected to equal range[0], to 2 decimal places.
		Assert.Equal(skills.activeSkills[1].range[0], skills.rangeObject.transform.localScale.x, 2);
	}

	[Fact]
	public void EveryKindOfBulletReachesItsTargetAndRunsItsImpact ()
	{
		GameObject avatar = Game.Play();
		BulletType[] kinds = { BulletType.Ballistic, BulletType.Beam, BulletType.Missile, BulletType.Particles };
		CharacterStatus[] targets = new CharacterStatus[kinds.Length];
		for (int i = 0; i < kinds.Length; i++) {
			// Copying the kind into a local keeps each lambda's own value even if the lambda runs
			// after i has moved on.
			BulletType kind = kinds[i];
			EffectLaunchBullet launcher = Made<EffectLaunchBullet>(l => {
				Bullet bullet = Builder.Add<Bullet>("Bullet", l.transform);
				bullet.gameObject.AddComponent(typeof(NetworkView));
				bullet.bulletType = kind;
				bullet.speed = 60;
				bullet.lifeSpan = 0.5f;
				l.bulletObject = bullet.gameObject;
				// Here the stun sits on the bullet's own object, not on a child.
				EffectApplyBuff stun = (EffectApplyBuff)bullet.gameObject.AddComponent(typeof(EffectApplyBuff));
				stun.buffList = new BuffID[] { BuffID.Stun };
				stun.duration = new float[] { 60 };
			});
			// The zombies stand 30 units ahead at x = -15, -5, 5 and 15. All four bullets are
			// launched before one shared 2 s run.
			targets[i] = Zombie(avatar.transform.position + new Vector3(10 * i - 15, 0, 30));
			Host.Step();
			launcher.StartCoroutine(launcher.Activate(targets[i].transform.position, targets[i].gameObject, avatar, 0));
		}
		Host.Run(2f);
		foreach (CharacterStatus target in targets) Assert.True(target.HasBuff(BuffID.Stun));
	}
}
