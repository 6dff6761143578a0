/*
 * Builds props in Host.Assets or Host.Build and checks what their components do to lights,
 * renderers, animations, particles and lifetimes as Host.Step and Host.Run move the game on.
 * Prefabs made in Host.Assets are instantiated afterwards, so the checks run against clones. The
 * static helpers fetch the first prefab a skill's effect creates, add a TimedSelfDestruct to a new
 * object, and give an object an Animation holding empty clips under the names asked for.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PropsTests
{
	/// <summary>
	/// xUnit makes a new instance for every test, so the host is reset before each one runs.
	/// </summary>
	public PropsTests () { Host.Reset(); }

	[Fact]
	public void J65_MuzzleFlashLightsItsChainAndSpinsTheMinigunForItsDuration ()
	{
		// The Assets callback sets this, and the Instantiate below relies on it having run by
		// then.
		GameObject prefab = null;
		Host.Assets(() => {
			prefab = new GameObject("Gun");
			MuzzleAnimate muzzle = (MuzzleAnimate)prefab.AddComponent(typeof(MuzzleAnimate));
			prefab.AddComponent(typeof(MeshRenderer));
			prefab.AddComponent(typeof(Light));
			GameObject barrel = new GameObject("Barrel", typeof(MuzzleAnimate), typeof(MeshRenderer), typeof(MinigunSpin));
			barrel.transform.parent = prefab.transform;
			((MinigunSpin)barrel.GetComponent(typeof(MinigunSpin))).speed = 360;
			// The chain points at the prefab's own barrel. Unity's Instantiate remaps references
			// inside the cloned hierarchy, so the clone's muzzle drives the clone's barrel, which
			// is what the checks read.
			muzzle.chainedMuzzleRef = (MuzzleAnimate)barrel.GetComponent(typeof(MuzzleAnimate));
		});
		GameObject gun = (GameObject)Object.Instantiate(prefab);
		GameObject barrelClone = gun.transform.Find("Barrel").gameObject;
		// One step before firing, so the muzzle has hidden its renderer before the first check.
		Host.Step();
		Assert.False(gun.transform.renderer.enabled);

		((MuzzleAnimate)gun.GetComponent(typeof(MuzzleAnimate))).MuzzleFire(0.5f);
		// Fired for 0.5 s: at 0.2 s the gun's renderer and light and the barrel's renderer are on
		// and the minigun has turned. At 0.7 s, past the duration, all three are off again.
		Host.Run(0.2f);
		Assert.True(gun.transform.renderer.enabled && gun.transform.light.enabled && barrelClone.transform.renderer.enabled);
		Assert.NotEqual(0f, barrelClone.transform.localEulerAngles.z);

		Host.Run(0.5f);
		Assert.False(gun.transform.renderer.enabled || gun.transform.light.enabled || barrelClone.transform.renderer.enabled);
	}

	/// <summary>
	/// The first entry of creationPrefab on the skill's effect, which is the object the skill puts
	/// down.
	/// </summary>
	static GameObject Dropped (ActiveSkill skill) { return ((EffectCreate)skill.effectGameObject.GetComponent(typeof(EffectCreate))).creationPrefab[0]; }

	[Fact]
	public void J65_ThePropsOfALevelLightAnimateFollowAndGoAsTheyAreMade ()
	{
		Game.Offline();
		GameObject flashlight = null, turret = null, sword = null, idleSword = null, bareSword = null, grenade = null, pool = null;
		// The Demo's flare and the chosen Spy Cam, as their skills put them down.
		CharacterSkill demo = (CharacterSkill)((GameObject)Resources.Load("Characters/Heroes/Demo")).GetComponent(typeof(CharacterSkill));
		GameObject flare = Dropped(demo.activeSkills[3]), spyCam = Dropped(((ActiveChooser)demo.chosenActivePrefab.GetComponent(typeof(ActiveChooser))).activeSkills[8]);
		Host.Assets(() => {
			flashlight = new GameObject("Flashlight", typeof(Light), typeof(FlashlightManager));
			turret = new GameObject("Mammoth Turret");
			MammothTurretOpen open = (MammothTurretOpen)turret.AddComponent(typeof(MammothTurretOpen));
			open.openAnimation = Clips(turret, "Open")["Open"].clip;
			open.openAnimationSpeed = 2;
			sword = new GameObject("Flying Sword", typeof(Rigidbody));
			// Kinematic at first, so the check after its death shows the drop has made it fall
			// freely.
			sword.rigidbody.isKinematic = true;
			Animation blade = Clips(sword, "Idle", "Slash", "Thrust");
			FlyingSword flying = (FlyingSword)sword.AddComponent(typeof(FlyingSword));
			flying.idleAnimation = blade["Idle"].clip;
			// Slot 0 holds Slash and slot 1 Thrust; CharAttackStart with 1 below expects Thrust,
			// so the message's number picks the slot.
			flying.attackAnimation = new AnimationClip[] { blade["Slash"].clip, blade["Thrust"].clip };
			// A sword with only its idle, its attack slots left empty, and one with no clips at all.
			idleSword = new GameObject("Idle Sword");
			Animation idleBlade = Clips(idleSword, "Idle");
			((FlyingSword)idleSword.AddComponent(typeof(FlyingSword))).idleAnimation = idleBlade["Idle"].clip;
			bareSword = new GameObject("Bare Sword", typeof(Animation), typeof(FlyingSword));
			grenade = new GameObject("Zombie Grenade");
			ZombieGrenade zombie = (ZombieGrenade)grenade.AddComponent(typeof(ZombieGrenade));
			zombie.flailingAnimation = Clips(grenade, "Flail")["Flail"].clip;
			zombie.flailingAnimationSpeed = 1.5f;
			TimedSelfDestruct burnOut = (TimedSelfDestruct)flare.GetComponent(typeof(TimedSelfDestruct));
			// Set on the loaded flare prefab itself, so the flare instantiated later lives 1 s and
			// then falls through the floor.
			burnOut.lifeSpan = 1;
			burnOut.fallThroughFloor = true;
			pool = new GameObject("Blood Pool", typeof(BloodPoolPositioner));
			((BloodPoolPositioner)pool.GetComponent(typeof(BloodPoolPositioner))).emissionDelay = 0.5f;
			// The pool's emitter is a child, found below with GetComponentInChildren.
			new GameObject("Drops", typeof(ParticleEmitter)).transform.parent = pool.transform;
		});
		// Built into the scene, not instantiated, so the counter is already running when its text
		// is read after the 1.5 s run.
		Host.Build(() => new GameObject("FPS", typeof(ShowFps)));
		// The City wants no flashlights; a level that wants them gets them on.
		GameObject off = (GameObject)Object.Instantiate(flashlight);
		Host.Step();
		Assert.False(off.transform.light.enabled);
		// Set between the two Instantiate calls, so only the second flashlight sees it.
		LevelManager.levelManager.flashlightsOn = true;
		GameObject on = (GameObject)Object.Instantiate(flashlight);
		GameObject cam = (GameObject)Object.Instantiate(spyCam), opened = (GameObject)Object.Instantiate(turret), flying = (GameObject)Object.Instantiate(sword), flailing = (GameObject)Object.Instantiate(grenade);
		GameObject lit = (GameObject)Object.Instantiate(flare, new Vector3(5, 1, 5), Quaternion.identity), bleeding = (GameObject)Object.Instantiate(pool, new Vector3(0, 0.1f, 0), Quaternion.identity);
		// The pool follows the chest it is given over the ground, and drips only after its delay.
		Transform chest = new GameObject("Chest").transform;
		((BloodPoolPositioner)bleeding.GetComponent(typeof(BloodPoolPositioner))).followTarget = chest;
		// The chest is at height 2, but the pool keeps its own y of 0.1 and takes only x and z,
		// giving (4, 0.1, 7).
		chest.position = new Vector3(4, 2, 7);
		Host.Step();
		Assert.True(on.transform.light.enabled);
		Assert.Equal(new Vector3(4, 0.1f, 7), bleeding.transform.position);
		ParticleEmitter drops = (ParticleEmitter)bleeding.GetComponentInChildren(typeof(ParticleEmitter));
		// The 0.5 s emission delay has not passed after a single step.
		Assert.False(drops.emit);
		// The sword idles, attacks as its character's animation tells it, and drops when it dies.
		Animation blade = (Animation)flying.GetComponent(typeof(Animation));
		Assert.True(blade["Idle"].enabled && blade["Idle"].wrapMode == WrapMode.Loop);
		flying.BroadcastMessage("CharAttackStart", 1);
		Assert.True(blade["Thrust"].enabled && !blade["Idle"].enabled);
		flying.BroadcastMessage("Die", Vector3.zero);
		GameObject idling = (GameObject)Object.Instantiate(idleSword), bare = (GameObject)Object.Instantiate(bareSword);
		// The idle-only sword, with its attack slots empty, and the bare sword, with no clips, get
		// the same messages; they only need to log no exception, and the idle one must loop.
		bare.BroadcastMessage("CharAttackStart", 1);
		Assert.True(((Animation)idling.GetComponent(typeof(Animation)))["Idle"].wrapMode == WrapMode.Loop);
		Assert.DoesNotContain(Host.Log, line => line.Contains("Exception"));
		Host.Run(1.5f);
		Assert.False(flying.GetComponent(typeof(Animation)) || flying.rigidbody.isKinematic);
		Assert.True(drops.emit);
		// The Spy Cam's light follows 1 + 2 sin(t) at the current time, checked to four decimal
		// places: 1 at t = 0, 3 where the sine is 1.
		Assert.Equal(1 + 2 * Mathf.Sin(Time.time), ((Light)cam.GetComponentInChildren(typeof(Light))).intensity, 4);
		AnimationState flail = ((Animation)flailing.GetComponent(typeof(Animation)))["Flail"];
		Assert.True(flail.enabled && flail.wrapMode == WrapMode.Loop && flail.speed == 1.5f);
		// The flare burns around its brightness, then, burnt out, loses its body and sinks through the floor.
		Assert.InRange(lit.transform.light.intensity, 6.7f, 7.3f);
		// The 1 s lifespan set above has passed after 1.5 s: no rigidbody or collider is left and
		// y is below the 1 it was placed at.
		Assert.True(!lit.rigidbody && !lit.collider && lit.transform.position.y < 1);
		// The fps counter shows the frames of the last second.
		string[] shown = ((GUIText)Object.FindObjectsOfType(typeof(GUIText)).Single()).text.Split(new[] { "ms ", "FPS" }, System.StringSplitOptions.None);
		Assert.InRange(float.Parse(shown[1], CultureInfo.InvariantCulture), 49f, 52f);
		Host.Run(1f);
		// A second later the flare is destroyed, and Unity's bool test of a destroyed object is
		// false.
		Assert.False(lit);
		// The turret opens at its speed and stays open.
		AnimationState open = ((Animation)opened.GetComponent(typeof(Animation)))["Open"];
		// A time past the clip's length shows it played through, and ClampForever holds it on its
		// last frame.
		Assert.True(open.enabled && open.speed == 2 && open.wrapMode == WrapMode.ClampForever && open.time > open.length);
		// A line drawn on the screen leaves the GUI's colour and matrix as they were.
		Color color = GUI.color;
		DrawLine.Draw(new Vector2(10, 10), new Vector2(40, 50), Color.red, 2);
		Assert.Equal(color, GUI.color);
		Assert.Equal(Matrix4x4.identity, GUI.matrix);
	}

	[Fact]
	public void TimedSelfDestruct_GoesAfterItsLifeSpanAsItsSettingsSay ()
	{
		// Reset again after the constructor; "Next" is registered as an empty scene so LoadScene
		// below has somewhere to go.
		Host.Reset();
		Host.RegisterScene("Next", () => {});
		GameObject smoke = null;
		Host.Assets(() => smoke = new GameObject("Smoke"));
		TimedSelfDestruct plain = null, hidden = null, faded = null, manual = null, kept = null, unloaded = null;
		// Every object here is a bare TimedSelfDestruct; the flags set on it choose what happens
		// when its life ends.
		Host.Build(() => {
			plain = Timed("Plain");
			plain.chainedPrefab = smoke;
			plain.transform.position = new Vector3(3, 0, 4);
			hidden = Timed("Hidden");
			hidden.setInactiveInstead = true;
			faded = Timed("Faded");
			faded.phaseOut = true;
			// The 0.5 s fade needs a renderer with a material to turn transparent, added next.
			faded.destroyEffectDuration = 0.5f;
			((Renderer)faded.gameObject.AddComponent(typeof(MeshRenderer))).sharedMaterials = new Material[] { new Material() };
			manual = Timed("Manual");
			manual.automatic = false;
			kept = Timed("Kept");
			// Kept and unloaded differ only in forceDestroyOnLoad; both are marked
			// DontDestroyOnLoad, and only kept survives the load below.
			kept.automatic = kept.forceDestroyOnLoad = false;
			Object.DontDestroyOnLoad(kept.gameObject);
			unloaded = Timed("Unloaded");
			unloaded.automatic = false;
			Object.DontDestroyOnLoad(unloaded.gameObject);
		});
		// At 0.4 s: plain is gone and has left its chained smoke at its own position (3, 0, 4),
		// hidden is deactivated rather than destroyed, and faded has switched to a transparent
		// shader with alpha below 1.
		Host.Run(0.4f);
		Assert.False(plain);
		Assert.Equal(new Vector3(3, 0, 4), GameObject.Find("Smoke(Clone)").transform.position);
		Assert.True(hidden && !hidden.gameObject.activeSelf);
		Assert.Equal("Transparent/Diffuse", faded.renderer.material.shader.name);
		Assert.True(faded.renderer.material.color.a < 1);
		// At 1 s the 0.5 s fade has ended and faded is gone; manual, not automatic, is still there
		// until DestroyObject is called.
		Host.Run(0.6f);
		Assert.False(faded);
		Assert.True(manual);
		manual.DestroyObject();
		Host.Run(0.4f);
		Assert.False(manual);
		// The scene change tests forceDestroyOnLoad: kept stays, unloaded goes despite
		// DontDestroyOnLoad.
		Host.LoadScene("Next");
		Host.Step();
		Assert.True(kept && !unloaded);
	}

	/// <summary>
	/// A new unparented object holding a TimedSelfDestruct, with its defaults.
	/// </summary>
	static TimedSelfDestruct Timed (string name) { return Builder.Add<TimedSelfDestruct>(name, null); }

	// An Animation with clips of those names.
	static Animation Clips (GameObject go, params string[] names)
	{
		Animation animation = (Animation)go.AddComponent(typeof(Animation));
		// The clips are empty; only their names matter to the states looked up later.
		foreach (string name in names) animation.AddClip(new AnimationClip(), name);
		return animation;
	}
}
