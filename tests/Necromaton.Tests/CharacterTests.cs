using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Jobs C: the avatar of the start driven by the keys, clicks and mouse the host sets.
public class CharacterTests
{
	public CharacterTests () { Host.Reset(); }

	/// <summary>
	/// Set by Play or Cast. Every helper that places things relative to the avatar reads it, so it
	/// must be set first.
	/// </summary>
	static GameObject avatar;
	static CharacterStatus me;

	static void Play ()
	{
		avatar = Game.Play();
		me = Status(avatar);
	}

	static CharacterStatus Status (GameObject unit) { return (CharacterStatus)unit.GetComponent(typeof(CharacterStatus)); }
	static string Anim (GameObject unit) { return ((CharacterAnimation)unit.GetComponent(typeof(CharacterAnimation))).currentAnimString; }

	/// <summary>
	/// Turns a world point into the screen point the host reports as the mouse, through the main
	/// camera, so a click lands on that ground spot.
	/// </summary>
	static void Mouse (Vector3 ground) { Host.SetMouse(Camera.main.WorldToScreenPoint(ground)); }

	/// <summary>
	/// The key is down for one step and up for the next, so the press and the release are each seen
	/// on a step of their own.
	/// </summary>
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
		// Spawned relative to the avatar and given one step before the test acts on it.
		GameObject zombie = (GameObject)Network.Instantiate(Resources.Load("Characters/Tier1/Zombie"), avatar.transform.position + offset, Quaternion.identity, 0);
		Host.Step();
		return zombie;
	}

	/// <summary>
	/// a and b are copies, so zeroing their heights leaves the callers' vectors alone; the result
	/// is the distance on the ground plane.
	/// </summary>
	static float Flat (Vector3 a, Vector3 b) { a.y = b.y = 0; return Vector3.Distance(a, b); }

	[Fact]
	public void J21_ARightClickOnTheGroundWalksTheAvatarThereAndStops ()
	{
		Play();
		// The target is about 6.7 away on the ground, the square root of 36 plus 9. After 4.5
		// seconds in all, the avatar must be idle within 2.1 of it.
		Vector3 to = avatar.transform.position + new Vector3(6, 0, 3);
		Click(KeyCode.Mouse1, to);
		Host.Run(0.5f);
		Assert.Equal("walk", Anim(avatar));
		Host.Run(4f);
		Assert.Equal("idle", Anim(avatar));
		Assert.True(Flat(avatar.transform.position, to) < 2.1f);

		// a channel that pauses the walk leaves the avatar standing idle, not frozen in its walk
		PersistentManager channel = null;
		// The channel is built as an asset with one effect at timeOffset 10, no end effects and a
		// duration of 5. A copy is then made, so the test works on a scene instance.
		Host.Assets(() => {
			channel = Builder.Add<PersistentManager>("Channel", null);
			Persistent later = new Persistent();
			later.timeOffset = 10;
			channel.effectArray = new Persistent[] { later };
			channel.endEffects = new EffectClass[0];
			channel.duration = new float[] { 5 };
		});
		channel = (PersistentManager)((GameObject)Object.Instantiate(channel.gameObject)).GetComponent(typeof(PersistentManager));
		Click(KeyCode.Mouse1, to + new Vector3(-8, 0, 0));
		Host.Run(0.5f);
		Assert.Equal("walk", Anim(avatar));
		// The copy is Reset and handed to the avatar mid-walk. From then on the avatar's position
		// must not change, and its animation must read idle.
		channel.Reset();
		me.CommandChanneling(channel);
		Vector3 held = avatar.transform.position;
		Host.Run(0.5f);
		Assert.True(me.isChanneling());
		Assert.Equal(held, avatar.transform.position);
		Assert.Equal("idle", Anim(avatar));

		// Another player's avatar takes its moves from that player only.
		GameObject friend = (GameObject)Network.Instantiate(Resources.Load("Characters/Heroes/Demo"), avatar.transform.position + new Vector3(0, 0, 6.5f), Quaternion.identity, 0);
		Status(friend).networkPlayer = Host.ConnectPlayer();
		Host.Step();
		Vector3 at = friend.transform.position;
		friend.networkView.RPC("SendUserInput", RPCMode.Server, (int)InputKey.RightButton, true, at + new Vector3(6, 0, 3), Camera.main.transform.position, Status(friend).networkPlayer, NetworkViewID.unassigned);
		Host.Run(2f);
		Assert.Equal(at, friend.transform.position);
	}

	[Fact]
	public void J22_AClickOnAZombieClosesInFiresKillsItAndLevelsTheAvatarUp ()
	{
		Play();
		me.experience = 380;
		GameObject zombie = Zombie(new Vector3(12, 0, 0));
		int given = Status(zombie).experienceGiven;
		Vector3 start = avatar.transform.position;
		// Clicking one unit above the zombie targets the zombie itself. Experience starts at 380,
		// and after the kill's experienceGiven the avatar is expected at level 2 with 2 unspent
		// skill points.
		Click(KeyCode.Mouse1, zombie.transform.position + Vector3.up);
		Host.Run(10f);
		Assert.True(zombie == null);
		Assert.True(avatar.transform.position.x > start.x + 1);
		Assert.Equal(380 + given, me.experience);
		Assert.Equal(2, me.level);
		Assert.Equal(2, me.unusedSkillPoints);

		// a shot that is both pinpoint and piercing still flies at the zombie and hurts it
		Weapon gun = me.GetWeapon();
		// Both chances set to 1 make every shot pinpoint and piercing; a second later the zombie
		// must be dead or hurt.
		gun.pinpointChance = gun.piercingChance = 1;
		zombie = Zombie(new Vector3(5, 0, 0));
		float health = Status(zombie).health;
		Click(KeyCode.Mouse1, zombie.transform.position + Vector3.up);
		Host.Run(1f);
		Assert.True(zombie == null || Status(zombie).health < health);
	}

	[Fact]
	public void J23_AttackGroundHoldTauntFollowAndSprayAsTheKeysCommand ()
	{
		Play();
		GameObject zombie = Zombie(new Vector3(6, 0, 0));
		// A arms attack-ground, and the left click aims it at a spot 4 east and 8 south of the
		// avatar. After 3 seconds the zombie 6 east must be dead or hurt.
		Press(KeyCode.A);
		Click(KeyCode.Mouse0, avatar.transform.position + new Vector3(4, 0, -8));
		Host.Run(3f);
		Assert.True(zombie == null || Status(zombie).health < Status(zombie).maxHealth);

		Vector3 far = avatar.transform.position + new Vector3(-15, 0, 0);
		Click(KeyCode.Mouse1, far);
		Host.Run(0.5f);
		// S, pressed once the walk has started, holds position: the avatar must not move over the
		// next second.
		Press(KeyCode.S);
		Vector3 held = avatar.transform.position;
		Host.Run(1f);
		Assert.Equal(held, avatar.transform.position);

		Press(KeyCode.J);
		Host.Run(0.2f);
		Assert.Equal("taunt", Anim(avatar));

		GameObject friend = (GameObject)Network.Instantiate(Resources.Load("Characters/Heroes/Demo"), avatar.transform.position + new Vector3(0, 0, 6.5f), Quaternion.identity, 0);
		Status(friend).networkPlayer = Host.ConnectPlayer();
		Host.Step();
		// Right-clicking the friend must set it as the follow target at once, with no step
		// between. Three seconds later the avatar must be within 6 of it on the ground.
		Click(KeyCode.Mouse1, friend.transform.position + Vector3.up);
		Assert.Equal(friend, me.followTarget);
		Host.Run(3f);
		Assert.True(Flat(avatar.transform.position, friend.transform.position) < 6);

		// With these gameplay options off, the right button is held with the mouse 5 west. A dot
		// above 0.9 with Vector3.left means facing within about 26 degrees of west, and the zombie
		// 9 west must be hurt.
		NetworkLevelLoad.networkLevelLoad.SetGameplayOptions(false, false, false);
		zombie = Zombie(new Vector3(-9, 0, 0));
		Mouse(avatar.transform.position + new Vector3(-5, 0, 0));
		Host.KeyDown(KeyCode.Mouse1);
		Host.Run(1f);
		Assert.True(Vector3.Dot(avatar.transform.forward, Vector3.left) > 0.9f);
		Assert.True(Status(zombie).health < Status(zombie).maxHealth);
	}

	[Fact]
	public void J24_VitalsRegenerateAndHoldingRechargeTurnsEnergyIntoShields ()
	{
		Play();
		// All three vitals are drained, and each must have risen after 2 seconds of regeneration.
		me.health = 10;
		me.shields = 0;
		me.energy = 10;
		Host.Run(2f);
		Assert.True(me.health > 10 && me.shields > 0 && me.energy > 10);
		float shields = me.shields, energy = me.energy;
		// Holding F for a second must raise shields by more than 1 while energy falls.
		Host.KeyDown(KeyCode.F);
		Host.Run(1f);
		Host.KeyUp(KeyCode.F);
		Assert.True(me.shields > shields + 1 && me.energy < energy);
	}

	[Fact]
	public void J25_TheDownedAvatarIsRevivedAndAZombieDiesAsItsDamageCallsFor ()
	{
		Play();
		GameObject zombie = Zombie(new Vector3(20, 0, 0));
		// A -1000 bite from the zombie downs the avatar, and a right click then must not move it.
		me.StartCoroutine(me.ChangeVital(2, -1000, zombie, 0, zombie.transform.position, avatar.transform.position, (int)DamageType.Bite));
		Host.Run(0.5f);
		Assert.True(me.isDowned());
		Assert.Equal("downed", Anim(avatar));
		Vector3 downedAt = avatar.transform.position;
		Click(KeyCode.Mouse1, downedAt + new Vector3(5, 0, 0));
		Host.Run(1f);
		Assert.Equal(downedAt, avatar.transform.position);

		// A +20 change from the avatar itself must revive it within one step; after that, the same
		// click walks it east again.
		me.StartCoroutine(me.ChangeVital(5, 20, avatar, 0, downedAt, downedAt, 0));
		Host.Step();
		Assert.False(me.isDowned());
		Click(KeyCode.Mouse1, downedAt + new Vector3(5, 0, 0));
		Host.Run(1f);
		Assert.True(avatar.transform.position.x > downedAt.x + 1);

		// alwaysAllEffects is set on the prefab's death body, so every zombie spawned later in
		// this test dies with its full set of effects. The counts build up: melee gives one
		// ragdoll, one severed limb and one blood pool, and by the explosive death the severed
		// limbs must total 5.
		RagdollController body = (RagdollController)Status((GameObject)Resources.Load("Characters/Tier1/Zombie")).deathPrefab.GetComponent(typeof(RagdollController));
		body.alwaysAllEffects = true;
		Assert.Equal(0, Count("Ragdoll(Clone)"));
		Kill(zombie, DamageType.Melee);
		Assert.Equal(1, Count("Ragdoll(Clone)"));
		Assert.Equal(1, Count("Severed Limb(Clone)"));
		Assert.Equal(1, Count("BloodPool(Clone)"));
		Kill(Zombie(new Vector3(20, 0, 0)), DamageType.Shock);
		Assert.Equal(1, Count("ShockDeath(Clone)"));
		Kill(Zombie(new Vector3(20, 0, 0)), DamageType.Fire);
		Assert.Equal(1, Count("FireDeath(Clone)"));
		Kill(Zombie(new Vector3(20, 0, 0)), DamageType.Freeze);
		Assert.NotEqual(0, Count("FreezeDeath(Clone)"));
		Kill(Zombie(new Vector3(20, 0, 0)), DamageType.Explosive);
		Assert.Equal(5, Count("Severed Limb(Clone)"));

		// a body that lists no limbs of its own is still cut and still leaves its blood pool
		body.limbs = new Transform[0];
		// The limbs are emptied on the prefab's body too, yet the next death must still add one
		// pool to the count taken just before it.
		int pools = Count("BloodPool(Clone)");
		Kill(Zombie(new Vector3(20, 0, 0)), DamageType.Melee);
		Assert.Equal(pools + 1, Count("BloodPool(Clone)"));
	}

	[Fact]
	public void J26_TheCameraZoomsFollowsPansCentresAndShakes ()
	{
		Play();
		RTSCamera view = (RTSCamera)Camera.main.GetComponent(typeof(RTSCamera));
		// top is the camera's starting height, and Equals must bring it down by more than 1 within
		// a second.
		float top = view.nominalPosition.y;
		Press(KeyCode.Equals);
		Host.Run(1f);
		Assert.True(view.nominalPosition.y < top - 1);

		Click(KeyCode.Mouse1, avatar.transform.position + new Vector3(8, 0, 0));
		Host.Run(3f);
		Assert.Equal(avatar.transform.position.x, view.nominalPosition.x, 2);

		// Y unlocks the camera from the avatar, so the left arrow can pan it more than 2 west.
		// Space then centres it back on the avatar's x, to 2 decimals.
		Press(KeyCode.Y);
		Vector3 unlocked = view.nominalPosition;
		Host.KeyDown(KeyCode.LeftArrow);
		Host.Run(0.5f);
		Host.KeyUp(KeyCode.LeftArrow);
		Assert.True(view.nominalPosition.x < unlocked.x - 2);
		Press(KeyCode.Space);
		Assert.Equal(avatar.transform.position.x, view.nominalPosition.x, 2);

		GUIMinimap minimap = (GUIMinimap)Object.FindObjectOfType(typeof(GUIMinimap));
		Vector4 map = ((UITexture)minimap.GetComponent(typeof(UITexture))).drawingDimensions;
		UICamera.currentTouchID = -1;
		// A press is faked on the minimap. The touch id and hit are set by hand to half its drawn
		// width and height in its local space, and one step later the camera's x must sit at 50.
		UICamera.lastHit = new RaycastHit { collider = minimap.collider, point = minimap.transform.TransformPoint(new Vector3((map.z - map.x) / 2, (map.w - map.y) / 2, 0)) };
		minimap.SendMessage("OnPress", true);
		Host.Step();
		Assert.Equal(50, view.nominalPosition.x, 1);

		// During the shake the camera must be off its nominal spot, and 1.5 seconds after the
		// shake starts it must be back on it.
		view.StartShake(1, 2);
		Host.Run(0.5f);
		Assert.NotEqual(view.nominalPosition, Camera.main.transform.position);
		Host.Run(1f);
		Assert.Equal(view.nominalPosition, Camera.main.transform.position);
	}

	[Fact]
	public void J27_ModelColorRecoloursTheAvatarAndItsBarsShowItsVitals ()
	{
		Play();
		ModelColor color = (ModelColor)avatar.GetComponent(typeof(ModelColor));
		// The skin texture and both minimap icons must be the very objects Resources.Load returns
		// for the red paths, which Assert.Same checks.
		color.ChangeColor((int)TeamColor.Red);
		Assert.Same(Resources.Load("Textures/Marine/Red"), color.skinnedMeshRenderers[0].material.mainTexture);
		Assert.Same(Resources.Load("MinimapIcons/Marine/Red"), ((MinimapIcon)avatar.GetComponent(typeof(MinimapIcon))).icon);
		Assert.Same(Resources.Load("MinimapIcons/Ping/Red"), ((MinimapIcon)((CharacterInput)avatar.GetComponent(typeof(CharacterInput))).pingArrow.GetComponent(typeof(MinimapIcon))).icon);

		FloatingHealthBar bars = (FloatingHealthBar)avatar.GetComponent(typeof(FloatingHealthBar));
		me.health = me.maxHealth / 2;
		me.energy = 0;
		Host.Step();
		// With health at half, the health bar must be 20 wide, half of the 40 the shields bar
		// shows, and the energy bar must be empty.
		Assert.Equal(20, bars.healthBar.pixelInset.width, 0);
		Assert.Equal(40, bars.shieldsBar.pixelInset.width, 0);
		Assert.Equal(0, bars.energyBar.pixelInset.width, 0);
	}

	// The avatar of the spec that many steps down the lobby's list, its T skill cast on that ground point:
	// the thing of that script it puts down.
	static GameObject Cast (int spec, Vector3 offset, System.Type script)
	{
		Game.Offline();
		// Each Division click moves one place down the lobby's list before Start. The skill is
		// then cast from the avatar the level manager reports after 3 seconds.
		for (int i = 0; i < spec; i++) Game.Click("Division");
		Game.Click("Start");
		Host.Run(3f);
		avatar = LevelManager.levelManager.localPlayer.avatar;
		Mouse(avatar.transform.position + offset);
		Press(KeyCode.T);
		Host.Run(1f);
		return ((Component)Object.FindObjectOfType(script)).gameObject;
	}

	[Fact]
	public void J28_TheBotKeysTurnTheCameraAndTheLandMineArmsUncloaksAndBlowsOnADoubleClick ()
	{
		GameObject mine = Cast(1, new Vector3(0, 0, -4), typeof(LandMine));
		NetworkPlayer demo = Status(mine).networkPlayer;
		Status(mine).networkPlayer = Host.ConnectPlayer();
		// The mine's status is given a newly connected player before a Server-mode input with five
		// arguments reaches it. The mine must survive, and its own player is put back afterwards.
		mine.networkView.RPC("SendUserInput", RPCMode.Server, 1, mine.transform.position, Camera.main.transform.position, Status(mine).networkPlayer, NetworkViewID.unassigned);
		Host.Run(0.5f);
		Assert.True(mine);
		Status(mine).networkPlayer = demo;
		// Holding V while S is pressed must uncloak the mine and light it.
		Host.KeyDown(KeyCode.V);
		Press(KeyCode.S);
		Host.KeyUp(KeyCode.V);
		Assert.False(Status(mine).cloaked);
		Assert.NotEqual(0, ((Light)mine.GetComponentInChildren(typeof(Light))).intensity);
		Mouse(mine.transform.position);
		// Two left clicks half a second apart: the first must leave the mine standing, and the
		// second must blow it.
		Press(KeyCode.Mouse0);
		Host.Run(0.5f);
		Assert.True(mine);
		Press(KeyCode.Mouse0);
		Host.Run(0.5f);
		Assert.False(mine);

		GameObject bot = Cast(3, new Vector3(6, 0, 4), typeof(CyborgBot));
		RTSCamera view = (RTSCamera)Camera.main.GetComponent(typeof(RTSCamera));
		// With the camera unlocked, holding Space and V together for one step must centre it on
		// the bot.
		Press(KeyCode.Y);
		Host.KeyDown(KeyCode.Space);
		Host.KeyDown(KeyCode.V);
		Host.Step();
		Assert.Equal(bot.transform.position.x, view.nominalPosition.x, 2);
	}

	[Fact]
	public void DamageGoesThroughShieldArmorBleedsIntoHealthUnlessDodgedAndCritsDouble ()
	{
		Play();
		// The asserted numbers fit both armors halving damage. The 20 hit costs 10 shields,
		// leaving 20. The 60 hit halves to 30; the last 20 shields soak part of it, and the
		// remaining 10, halved again, leaves health at 55. With dodge at 1, the third hit must
		// change nothing.
		me.shieldArmor = me.healthArmor = 50;
		me.shields = 30;
		me.health = 60;
		Hit(-20);
		Assert.Equal(20, me.shields, 3);
		Hit(-60);
		Assert.Equal(0, me.shields);
		Assert.Equal(55, me.health, 3);
		me.dodge = 1;
		Hit(-60);
		Assert.Equal(55, me.health, 3);

		Weapon gun = me.GetWeapon();
		// Every shot hits, crits and is pinpoint, with damage 4. The loop steps up to 200 times
		// until the zombie is first hurt, and the loss must be about 8, twice the damage.
		gun.critChance = gun.critDamage = gun.accuracy = gun.pinpointChance = 1;
		gun.damage = 4;
		CharacterStatus zombie = Status(Zombie(new Vector3(4, 0, 0)));
		Click(KeyCode.Mouse1, zombie.transform.position + Vector3.up);
		for (int i = 0; i < 200 && zombie.health >= zombie.maxHealth; i++) Host.Step();
		Assert.InRange(zombie.health, zombie.maxHealth - 8.1f, zombie.maxHealth - 7.9f);
	}

	[Fact]
	public void HoldingPositionTheAvatarFiresAtAZombieInRangeWithoutMoving ()
	{
		Play();
		Press(KeyCode.S);
		Vector3 held = avatar.transform.position;
		GameObject zombie = Zombie(new Vector3(5, 0, 0));
		// Holding position with a zombie 5 east, the avatar must not move for 2 seconds, yet the
		// zombie must end up dead or hurt.
		Host.Run(2f);
		Assert.Equal(held, avatar.transform.position);
		Assert.True(zombie == null || Status(zombie).health < Status(zombie).maxHealth);
	}

	static void Hit (float amount)
	{
		// Callers assert right after Hit with no step, so the change must land before the
		// coroutine first yields.
		me.StartCoroutine(me.ChangeVital(2, amount, null, 0, avatar.transform.position, avatar.transform.position, (int)DamageType.Bullet));
	}

	static void Kill (GameObject zombie, DamageType type)
	{
		CharacterStatus status = Status(zombie);
		// A -1000 change from the avatar with the given damage type, then half a second for the
		// death effects to appear.
		status.StartCoroutine(status.ChangeVital(0, -1000, avatar, 0, avatar.transform.position, zombie.transform.position, (int)type));
		Host.Run(0.5f);
	}

	static int Count (string name)
	{
		int n = 0;
		// Counts every Transform whose name matches, which counts spawned clones by their names.
		foreach (Object o in Object.FindObjectsOfType(typeof(Transform)))
			if (o.name == name) n++;
		return n;
	}
}
