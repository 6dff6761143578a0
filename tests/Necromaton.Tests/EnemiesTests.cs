/*
 * Drives enemy units in a running level and checks their behaviour through the state it reads
 * back. Each test enters the level through Game.Play, places a unit with Near (or Special for the
 * rooted special enemies) some distance north of the avatar, and lets the host run for a few
 * seconds. It then asserts on the unit's targets, the avatar's health and shields, buffs or skill
 * cooldowns. The avatar field ties the helpers together, so it must hold the current avatar before
 * Near or Lost is called. Edits made through AI go into the loaded prefab, so units spawned after
 * an edit carry it.
 */
using UnityEngine;
using Xunit;

public class EnemiesTests
{
	/// <summary>
	/// Near and Lost read this field, so each test must set it, directly or through Special, before
	/// calling them.
	/// </summary>
	GameObject avatar;

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts with no global agro target,
	/// including the tests that run after one sets it.
	/// </summary>
	public EnemiesTests () { EnemyAI.globalAgroTarget = null; }

	// A unit of the prefab that far north of the avatar, made as the level makes its zombies.
	CharacterStatus Near (string prefab, float distance)
	{
		// The unit goes distance units along the world forward axis from the avatar, in network
		// group 0. For example, with the avatar at (0,0,0), Near(prefab, 5) spawns the unit at
		// (0,0,5).
		GameObject unit = (GameObject)Network.Instantiate(Resources.Load(prefab), avatar.transform.position + distance * Vector3.forward, Quaternion.identity, 0);
		return Status(unit);
	}

	static CharacterStatus Status (GameObject go) { return (CharacterStatus)go.GetComponent(typeof(CharacterStatus)); }
	static EnemyAI AI (GameObject unit) { return (EnemyAI)unit.GetComponent(typeof(EnemyAI)); }
	/// <summary>
	/// Adds health and shields, so damage counts whichever of the two it comes off.
	/// </summary>
	static float Vitals (GameObject go) { return Status(go).health + Status(go).shields; }

	[Fact]
	public void J39_AZombieGoesForTheClosestAvatarBitesItAndLevelsUpOverTime ()
	{
		avatar = Game.Play();
		// The period is set on the prefab before spawning, so the copy that Near makes inherits it
		// and gains several levels within the two-second run.
		AI((GameObject)Resources.Load("Characters/Tier1/Zombie")).levelUpPeriod = 1;
		CharacterStatus zombie = Near("Characters/Tier1/Zombie", 5);
		AI(zombie.gameObject).enemyAIMode = EnemyAIMode.SearchAndDestroy;
		float before = Vitals(avatar);
		Host.Run(2f);
		Assert.Equal(avatar, zombie.attackTarget);
		Assert.True((zombie.transform.position - avatar.transform.position).magnitude < 2.5f);
		Assert.True(Vitals(avatar) < before);
		Assert.True(zombie.level > 2);
	}

	[Fact]
	public void J40_AnExplosiveZombieBurstsOnTheAvatarWhenItDies ()
	{
		avatar = Game.Play();
		CharacterStatus zombie = Near("Characters/Tier2/ExplosiveZombie", 2);
		float before = 0;
		// Steps until the zombie's health reaches zero or 1000 steps pass. before keeps the vitals
		// read just ahead of the last step, so the burst is measured from that point.
		for (int i = 0; i < 1000 && zombie.health > 0; i++) {
			before = Vitals(avatar);
			Host.Step();
		}
		Host.Run(0.5f);
		Assert.True(Vitals(avatar) < before - 10);
	}

	[Fact]
	public void J41_ALeapingZombieLeapsOnTheWeakestAvatar ()
	{
		avatar = Game.Play();
		CharacterStatus zombie = Near("Characters/Tier3/LeapingZombie", 7);
		float before = Vitals(avatar);
		Host.Run(2f);
		// A Q skill on cooldown shows that the leap was cast.
		Assert.True(((CharacterSkill)zombie.GetComponent(typeof(CharacterSkill))).SkillOnCooldown(SkillSet.Q));
		Assert.True(Vitals(avatar) < before - 5);
	}

	// With no avatar it may attack, the zombie holds where it is (the agro target is out of reach).
	[Fact]
	public void AZombieWithNoAttackableTargetHolds ()
	{
		avatar = Game.Play();
		Status(avatar).invulnerable = true;
		// The shared agro target is the avatar, which is made invulnerable, so the zombie has a
		// target it may not attack.
		EnemyAI.globalAgroTarget = avatar;
		CharacterStatus zombie = Near("Characters/Tier2/ExplosiveZombie", 4);
		Vector3 post = zombie.transform.position;
		Host.Run(3f);
		Assert.Null(zombie.attackTarget);
		Assert.Equal(post, zombie.transform.position);
		// Checks that holding still did not come from an error: no line of the host log may
		// mention an exception.
		Assert.DoesNotContain(Host.Log, line => line.Contains("Exception"));
	}

	[Fact]
	public void AGuardFightsWhatComesNearAStalkerFollowsWithoutAttacking ()
	{
		avatar = Game.Play();
		EnemyAI prefab = AI((GameObject)Resources.Load("Characters/Tier2/ExplosiveZombie"));
		// The mode is set on the prefab, so the guard spawned next copies Guard. Switching the
		// prefab to Stalk later leaves that guard unchanged.
		prefab.enemyAIMode = EnemyAIMode.Guard;
		CharacterStatus guard = Near("Characters/Tier2/ExplosiveZombie", 6);
		Host.Run(2.5f);
		Assert.Equal(avatar, guard.attackTarget);

		prefab.enemyAIMode = EnemyAIMode.Stalk;
		// The stalker starts at 20 units, further off than the guard. After 2.5 s it must follow
		// the avatar without taking it as an attack target.
		CharacterStatus stalker = Near("Characters/Tier2/ExplosiveZombie", 20);
		Host.Run(2.5f);
		Assert.Equal(avatar, stalker.followTarget);
		Assert.Null(stalker.attackTarget);
	}

	// A special enemy that far from the avatar in the level, at that part of its health, rooted there (so
	// that only its skills reach the avatar), after it has had that long to act.
	CharacterSkill Special (string name, float distance, float seconds, float health = 1)
	{
		avatar = Game.Play();
		CharacterStatus unit = Near("Characters/Special/" + name, distance);
		// The factor scales the unit's current health, so 0.25 leaves it with a quarter.
		unit.health *= health;
		((CharacterMover)unit.GetComponent(typeof(CharacterMover))).rooted = true;
		Host.Run(seconds);
		return (CharacterSkill)unit.GetComponent(typeof(CharacterSkill));
	}

	// What the avatar has lost of its full health and shields.
	float Lost () { return Status(avatar).maxHealth + Status(avatar).maxShields - Vitals(avatar); }

	[Fact]
	public void J42_ASovietZombieThrowsAtWhatShootsItAndDrinksWhenWounded ()
	{
		CharacterStatus soviet = Status(Special("SovietZombie", 6, 1.5f).gameObject);
		Assert.True(Lost() > 5);
		// At 10 health, one step is enough for it to take the stim pack buff.
		soviet.health = 10;
		Host.Step();
		Assert.True(soviet.HasBuff(BuffID.MarineStimPack));
	}

	[Fact]
	public void J43_RedFliesFeedAWoundedZombieNearThem ()
	{
		avatar = Game.Play();
		CharacterStatus wounded = Near("Characters/Tier1/Zombie", 27);
		Host.Step();
		// The health is lowered only after one step. The flies spawn 2 units from this zombie and
		// must raise it above 15 within two seconds.
		wounded.health = 5;
		Near("Characters/Special/RedFlies", 25);
		Host.Run(2);
		Assert.True(wounded.health > 15);
	}

	[Fact]
	public void J44_AGreenSpiderSpitsAcidAndWebsTheClosest ()
	{
		Special("GreenSpider", 6, 3.5f);
		Assert.True(Status(avatar).HasBuff(BuffID.AcidZombieDOT) && Status(avatar).HasBuff(BuffID.SpiderRoot));
	}

	// Below 60% of its health it calls down its meteors too.
	[Fact]
	public void J45_ARedSpiderBreathesFireTowardsTheWeakestAvatarAndCallsDownMeteorsWhenWounded ()
	{
		Special("RedSpider", 6, 3, 0.25f);
		Assert.True(Lost() > 30);
	}

	[Fact]
	public void J46_ABlueSpiderCastsOnTheFurthestAvatar ()
	{
		Special("BlueSpider", 6, 2);
		Assert.True(Lost() > 5);
	}

	[Fact]
	public void J47_AYellowSpiderCastsItsMirage ()
	{
		Special("YellowSpider", 6, 2);
		Assert.True(GameObject.Find("Mirage(Clone)"));
		// With no avatar in its reach, only a soldier, it casts its mirage all the same.
		Network.Instantiate(Resources.Load("Characters/Allies/Soldier"), avatar.transform.position + 40 * Vector3.forward, Quaternion.identity, 0);
		// The spider sits 3 units from the soldier and 43 from the avatar, so the soldier is the
		// unit close to it.
		CharacterStatus lone = Near("Characters/Special/YellowSpider", 43);
		((CharacterMover)lone.GetComponent(typeof(CharacterMover))).rooted = true;
		Host.Run(2);
		Assert.True(((CharacterSkill)lone.GetComponent(typeof(CharacterSkill))).SkillOnCooldown(SkillSet.Q));
	}

	[Fact]
	public void J48_ALegionRalliesAndBarragesTheSlowestNearby ()
	{
		CharacterSkill legion = Special("Legion", 6, 4);
		Assert.True(Status(legion.gameObject).HasBuff(BuffID.MarineAdrenaline));
		Assert.True(Lost() > 5);
	}

	[Fact]
	public void J49_AmaterasuCastsWhereTheEnemiesCluster ()
	{
		Special("Amaterasu", 6, 2);
		Assert.True(Lost() > 5);
	}
}
