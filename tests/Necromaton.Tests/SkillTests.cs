using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Skills, effects and buffs: cast from the keys, effects activated by their callers, buffs added by AddBuff.
public class SkillTests
{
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
		Host.SetMouse(Camera.main.WorldToScreenPoint(ground));
		Host.Step();
	}

	static T Get<T> (GameObject go) where T : Component { return (T)go.GetComponent(typeof(T)); }

	static CharacterStatus Zombie (Vector3 at)
	{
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
		Mouse(zombie.transform.position);
		Host.KeyDown(KeyCode.Q);
		Host.Step();
		Assert.True(skills.currentCursor.activeSelf && skills.rangeObject.activeSelf);
		Assert.Equal(CursorType.CircleAOE, (CursorType)System.Array.IndexOf(skills.skillCursorObjects, skills.currentCursor));
		float energy = status.energy;
		Host.KeyUp(KeyCode.Q);
		Host.Step();
		Assert.False(skills.currentCursor.activeSelf);
		Host.Run(1f);
		Assert.True(status.energy < energy - 14 && skills.SkillOnCooldown(SkillSet.Q));
		Assert.True(zombie.health < health);

		Host.KeyDown(KeyCode.Q);
		Host.Step();
		Assert.False(skills.currentCursor.activeSelf);
		Host.KeyUp(KeyCode.Q);
		int points = status.unusedSkillPoints;
		avatar.networkView.RPC("SendUserInput", RPCMode.Server, 52, true, Vector3.zero, Camera.main.transform.position, Network.player, NetworkViewID.unassigned);
		Assert.Equal(new[] { 1, points - 1 }, new[] { status.skillLevels[0], status.unusedSkillPoints });
	}

	[Fact]
	public void J30_TheChosenActiveIsBoundWithItsEffectAndItsRow ()
	{
		GameObject avatar = Game.Play();
		ActiveSkill chosen = Get<CharacterSkill>(avatar).activeSkills[7];
		Assert.Equal("CHOSEN_FIRSTAID", chosen.key);
		Assert.Equal(avatar.transform, chosen.effectGameObject.transform.parent.parent.parent);
		Assert.Equal(GoogleFu.GF_ActiveSkills.Instance.GetRow("CHOSEN_FIRSTAID")._COST0, chosen.cost[0]);
	}
}
