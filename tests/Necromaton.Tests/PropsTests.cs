using UnityEngine;
using Xunit;

public class PropsTests
{
	public PropsTests () { Host.Reset(); }

	[Fact]
	public void J65_MuzzleFlashLightsItsChainAndSpinsTheMinigunForItsDuration ()
	{
		GameObject prefab = null;
		Host.Assets(() => {
			prefab = new GameObject("Gun");
			MuzzleAnimate muzzle = (MuzzleAnimate)prefab.AddComponent(typeof(MuzzleAnimate));
			prefab.AddComponent(typeof(MeshRenderer));
			prefab.AddComponent(typeof(Light));
			GameObject barrel = new GameObject("Barrel", typeof(MuzzleAnimate), typeof(MeshRenderer), typeof(MinigunSpin));
			barrel.transform.parent = prefab.transform;
			((MinigunSpin)barrel.GetComponent(typeof(MinigunSpin))).speed = 360;
			muzzle.chainedMuzzleRef = (MuzzleAnimate)barrel.GetComponent(typeof(MuzzleAnimate));
		});
		GameObject gun = (GameObject)Object.Instantiate(prefab);
		GameObject barrelClone = gun.transform.Find("Barrel").gameObject;
		Host.Step();
		Assert.False(gun.transform.renderer.enabled);

		((MuzzleAnimate)gun.GetComponent(typeof(MuzzleAnimate))).MuzzleFire(0.5f);
		Host.Run(0.2f);
		Assert.True(gun.transform.renderer.enabled && gun.transform.light.enabled && barrelClone.transform.renderer.enabled);
		Assert.NotEqual(0f, barrelClone.transform.localEulerAngles.z);

		Host.Run(0.5f);
		Assert.False(gun.transform.renderer.enabled || gun.transform.light.enabled || barrelClone.transform.renderer.enabled);
	}
}
