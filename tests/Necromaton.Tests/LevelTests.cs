using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests
{
	static LevelManager Level { get { return LevelManager.levelManager; } }

	static GameObject[] Tagged (string tag) { return GameObject.FindGameObjectsWithTag(tag); }

	[Fact]
	public void J9_TheAvatarSpawnsFromItsHeroTheCameraFollowsItAndGearLiesOnTheItemPoints ()
	{
		GameObject avatar = Game.Play();
		Assert.StartsWith("Marine", avatar.name);
		Assert.Equal(Level.playerSpawnLocation.transform.position, avatar.transform.position);
		Assert.Same(avatar, ((RTSCamera)Camera.main.GetComponent(typeof(RTSCamera))).yourDude);
		Vector3[] points = Tagged("SpawnItems").Select(p => p.transform.position).ToArray();
		Item[] gear = (Item[])Object.FindObjectsOfType(typeof(Item));
		Assert.Equal(3, gear.Length);
		Assert.All(gear, i => Assert.Contains(i.transform.position, points));
	}
}
