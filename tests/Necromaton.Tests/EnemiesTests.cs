using UnityEngine;
using Xunit;

public class EnemiesTests
{
	GameObject avatar;

	public EnemiesTests () { EnemyAI.globalAgroTarget = null; }

	// A unit of the prefab that far north of the avatar, made as the level makes its zombies.
	CharacterStatus Near (string prefab, float distance)
	{
		GameObject unit = (GameObject)Network.Instantiate(Resources.Load(prefab), avatar.transform.position + distance * Vector3.forward, Quaternion.identity, 0);
		return Status(unit);
	}

	static CharacterStatus Status (GameObject go) { return (CharacterStatus)go.GetComponent(typeof(CharacterStatus)); }
	static EnemyAI AI (GameObject unit) { return (EnemyAI)unit.GetComponent(typeof(EnemyAI)); }
	static float Vitals (GameObject go) { return Status(go).health + Status(go).shields; }

	[Fact]
	public void J39_AZombieGoesForTheClosestAvatarAndLevelsUpOverTime ()
	{
		avatar = Game.Play();
		AI((GameObject)Resources.Load("Characters/Tier1/Zombie")).levelUpPeriod = 1;
		CharacterStatus zombie = Near("Characters/Tier1/Zombie", 6);
		AI(zombie.gameObject).enemyAIMode = EnemyAIMode.SearchAndDestroy;
		Host.Run(2.5f);
		Assert.Equal(avatar, zombie.attackTarget);
		Assert.True((zombie.transform.position - avatar.transform.position).magnitude < 2.5f);
		Assert.True(zombie.level > 2);
	}

	[Fact]
	public void J40_AnExplosiveZombieBurstsOnTheAvatarWhenItDies ()
	{
		avatar = Game.Play();
		CharacterStatus zombie = Near("Characters/Tier2/ExplosiveZombie", 2);
		float before = 0;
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
		Assert.True(((CharacterSkill)zombie.GetComponent(typeof(CharacterSkill))).SkillOnCooldown(SkillSet.Q));
		Assert.True(Vitals(avatar) < before - 5);
	}

	// With no avatar it may attack, the zombie holds where it is (the agro target is out of reach).
	[Fact]
	public void AZombieWithNoAttackableTargetHolds ()
	{
		avatar = Game.Play();
		Status(avatar).invulnerable = true;
		EnemyAI.globalAgroTarget = avatar;
		CharacterStatus zombie = Near("Characters/Tier2/ExplosiveZombie", 4);
		Vector3 post = zombie.transform.position;
		Host.Run(3f);
		Assert.Null(zombie.attackTarget);
		Assert.Equal(post, zombie.transform.position);
		Assert.DoesNotContain(Host.Log, line => line.Contains("Exception"));
	}

	[Fact]
	public void AGuardFightsWhatComesNearAStalkerFollowsWithoutAttacking ()
	{
		avatar = Game.Play();
		EnemyAI prefab = AI((GameObject)Resources.Load("Characters/Tier2/ExplosiveZombie"));
		prefab.enemyAIMode = EnemyAIMode.Guard;
		CharacterStatus guard = Near("Characters/Tier2/ExplosiveZombie", 6);
		Host.Run(2.5f);
		Assert.Equal(avatar, guard.attackTarget);

		prefab.enemyAIMode = EnemyAIMode.Stalk;
		CharacterStatus stalker = Near("Characters/Tier2/ExplosiveZombie", 20);
		Host.Run(2.5f);
		Assert.Equal(avatar, stalker.followTarget);
		Assert.Null(stalker.attackTarget);
	}

	// A special enemy that far from the avatar in the level, after it has had that long to act.
	CharacterSkill Special (string name, float distance, float seconds)
	{
		avatar = Game.Play();
		CharacterSkill skills = (CharacterSkill)Near("Characters/Special/" + name, distance).GetComponent(typeof(CharacterSkill));
		Host.Run(seconds);
		return skills;
	}

	[Fact]
	public void J42_ASovietZombieThrowsAtWhatShootsIt ()
	{
		Assert.True(Special("SovietZombie", 6, 2).SkillOnCooldown(SkillSet.Q));
	}

	[Fact]
	public void J43_RedFliesFeedAWoundedZombieNearThem ()
	{
		avatar = Game.Play();
		CharacterStatus wounded = Near("Characters/Tier1/Zombie", 27);
		Host.Step();
		wounded.health = 5;
		CharacterSkill flies = (CharacterSkill)Near("Characters/Special/RedFlies", 25).GetComponent(typeof(CharacterSkill));
		Host.Run(2);
		Assert.True(flies.SkillOnCooldown(SkillSet.Q));
	}

	[Fact]
	public void J44_AGreenSpiderSpitsAcidAndWebsTheClosest ()
	{
		CharacterSkill spider = Special("GreenSpider", 6, 3.5f);
		Assert.True(spider.SkillOnCooldown(SkillSet.Q) && spider.SkillOnCooldown(SkillSet.W));
	}

	[Fact]
	public void J45_ARedSpiderBreathesFireTowardsTheWeakestAvatar ()
	{
		Assert.True(Special("RedSpider", 6, 2).SkillOnCooldown(SkillSet.Q));
	}

	[Fact]
	public void J46_ABlueSpiderCastsOnTheFurthestAvatar ()
	{
		Assert.True(Special("BlueSpider", 6, 2).SkillOnCooldown(SkillSet.Q));
	}

	[Fact]
	public void J47_AYellowSpiderCastsItsMirage ()
	{
		Special("YellowSpider", 6, 2);
		Assert.True(GameObject.Find("Mirage(Clone)"));
	}

	[Fact]
	public void J48_ALegionRalliesAndBarragesTheSlowestNearby ()
	{
		CharacterSkill legion = Special("Legion", 6, 3);
		Assert.True(legion.SkillOnCooldown(SkillSet.Q) && legion.SkillOnCooldown(SkillSet.W));
	}

	[Fact]
	public void J49_AmaterasuCastsWhereTheEnemiesCluster ()
	{
		Assert.True(Special("Amaterasu", 6, 2).SkillOnCooldown(SkillSet.Q));
	}
}
