using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Jobs C: the avatar of the start driven by the keys, clicks and mouse the host sets.
public class CharacterTests
{
	public CharacterTests () { Host.Reset(); }

	static GameObject avatar;
	static CharacterStatus me;

	static void Play ()
	{
		avatar = Game.Play();
		me = Status(avatar);
	}

	static CharacterStatus Status (GameObject unit) { return (CharacterStatus)unit.GetComponent(typeof(CharacterStatus)); }
	static string Anim (GameObject unit) { return ((CharacterAnimation)unit.GetComponent(typeof(CharacterAnimation))).currentAnimString; }

	static void Mouse (Vector3 ground) { Host.SetMouse(Camera.main.WorldToScreenPoint(ground)); }

	static void Press (KeyCode key)
	{
		Host.KeyDown(key);
		Host.Step();
		Host.KeyUp(key);
		Host.Step();
	}

	static void Click (KeyCode button, Vector3 ground)
	{
		Mouse(ground);
		Press(button);
	}

	static GameObject Zombie (Vector3 offset)
	{
		GameObject zombie = (GameObject)Network.Instantiate(Resources.Load("Characters/Tier1/Zombie"), avatar.transform.position + offset, Quaternion.identity, 0);
		Host.Step();
		return zombie;
	}

	static float Flat (Vector3 a, Vector3 b) { a.y = b.y = 0; return Vector3.Distance(a, b); }

	[Fact]
	public void J21_ARightClickOnTheGroundWalksTheAvatarThereAndStops ()
	{
		Play();
		Vector3 to = avatar.transform.position + new Vector3(6, 0, 3);
		Click(KeyCode.Mouse1, to);
		Host.Run(0.5f);
		Assert.Equal("walk", Anim(avatar));
		Host.Run(4f);
		Assert.Equal("idle", Anim(avatar));
		Assert.True(Flat(avatar.transform.position, to) < 2.1f);
	}

	[Fact]
	public void J22_AClickOnAZombieClosesInFiresKillsItAndLevelsTheAvatarUp ()
	{
		Play();
		me.experience = 380;
		GameObject zombie = Zombie(new Vector3(12, 0, 0));
		int given = Status(zombie).experienceGiven;
		Vector3 start = avatar.transform.position;
		Click(KeyCode.Mouse1, zombie.transform.position + Vector3.up);
		Host.Run(10f);
		Assert.True(zombie == null);
		Assert.True(avatar.transform.position.x > start.x + 1);
		Assert.Equal(380 + given, me.experience);
		Assert.Equal(2, me.level);
		Assert.Equal(2, me.unusedSkillPoints);
	}
}
