/*
 * Registers one builder per prefab path with EngineHost: five moldie kinds, two spore projectiles,
 * three weapon kinds in two variants each, the laser grid, the boss grid and the twin static
 * effect. Every moldie goes through the shared Moldie setup, which each kind then overrides or
 * extends. The beast builds on the drone, and the twin builds on the spitter. The cannon, flamer
 * and rocket kinds share Weapon, which derives a damage range and adds the Rotatable child that
 * each kind's parts hang from.
 */
using UnityEngine;
using static Build;

/// <summary>
/// The prefabs the scripts load by path: one builder per kind, with the children and values their
/// scripts read. Animator events stand for the animations' own events.
/// </summary>
public static class Prefabs
{
	public static void Register()
	{
		// Registrations pass factories rather than built objects. The drone and spitter factories
		// create the concrete component first, so the shared builders only fill it in.
		EngineHost.RegisterPrefab(GameConstants.ENEMY_DRONE, () => Drone(new GameObject("MoldieDrone").AddComponent<MoldieDrone>()));
		EngineHost.RegisterPrefab(GameConstants.ENEMY_BEAST, () => Beast());
		EngineHost.RegisterPrefab(GameConstants.ENEMY_SPITTER, () => Spitter(new GameObject("MoldieSpitter").AddComponent<MoldieSpitter>()));
		EngineHost.RegisterPrefab(GameConstants.ENEMY_TWIN, () => Twin());
		EngineHost.RegisterPrefab(GameConstants.ENEMY_BLOB, () => Blob());
		// Both spore kinds go through Spore, which takes a MoldieSpore, so DisableSpore is passed
		// in as one. The path is the enemy prefab folder plus the object's name.
		EngineHost.RegisterPrefab(GameConstants.ENEMY_PREFAB_PATH + "moldSpore", () => Spore(new GameObject("moldSpore").AddComponent<MoldieSpore>()));
		EngineHost.RegisterPrefab(GameConstants.ENEMY_PREFAB_PATH + "goop", () => Spore(new GameObject("goop").AddComponent<DisableSpore>()));
		string w = GameConstants.WEAPON_PREFAB_PATH;
		// Cannon averages its min and max into the single damage value Weapon takes. For example,
		// 8 and 12 give 10, which Weapon turns back into a range of 8 to 12.
		EngineHost.RegisterPrefab(w + GameConstants.WEAPON_PREFAB_CANNON, () => Cannon(GameConstants.WEAPON_PREFAB_CANNON, 3, 8f, 12f));
		EngineHost.RegisterPrefab(w + GameConstants.WEAPON_PREFAB_CANNON_2, () => Cannon(GameConstants.WEAPON_PREFAB_CANNON_2, 4, 10f, 15f));
		EngineHost.RegisterPrefab(w + GameConstants.WEAPON_PREFAB_FLAME, () => Flamer(GameConstants.WEAPON_PREFAB_FLAME, 3, 10f));
		EngineHost.RegisterPrefab(w + GameConstants.WEAPON_PREFAB_FLAME_2, () => Flamer(GameConstants.WEAPON_PREFAB_FLAME_2, 4, 14f));
		EngineHost.RegisterPrefab(w + GameConstants.WEAPON_PREFAB_ROCKET, () => RocketLauncher(GameConstants.WEAPON_PREFAB_ROCKET, 2, 30f));
		EngineHost.RegisterPrefab(w + GameConstants.WEAPON_PREFAB_ROCKET_2, () => RocketLauncher(GameConstants.WEAPON_PREFAB_ROCKET_2, 3, 40f));
		// Laser and BossGrid are passed as method groups. The boss grid path is a literal string,
		// not a GameConstants path.
		EngineHost.RegisterPrefab(w + GameConstants.WEAPON_PREFAB_LASER, Laser);
		EngineHost.RegisterPrefab("Prefabs/Alpha2/Weapon/bosslevelgrid", BossGrid);
		EngineHost.RegisterPrefab("Prefabs/GUI/TwinStatic", () =>
		{
			GameObject g = new GameObject("TwinStatic");
			g.AddComponent<GlitchControl>();
			g.AddComponent<Animator>().AddEvent(null, 1.5f, "StopStatic");
			return g;
		});
	}

	// --- moldies -------------------------------------------------------------------------------

	static T Moldie<T>(T e, MoldieType type, float hp, float min, float max, int parts) where T : BaseEnemy
	{
		GameObject g = e.gameObject;
		g.tag = "Moldie";
		// Moldies start at x -9, y -1, the same spot as the SpawnPoint object that Scenes.Hud
		// places.
		g.transform.position = new Vector3(-9f, -1f, 0f);
		e.type = type;
		e.hitPoints = hp; e.minDamage = min; e.maxDamage = max;
		e.attackSpeed = 1f; e.maxSpeed = 2f; e.acceleration = 0.1f; e.maxHits = 3;
		// There is one think value per difficulty, four in all. That matches the four distinct
		// stops of the settings difficulty carousel and the blob's four takeover times.
		e.thinkByDifficulty = new[] { 0.8f, 0.5f, 0.4f, 0.3f };
		e.baseOffset = 14; e.hitOffset = 17; e.deathOffset = 20; e.attackOffset = 23;
		e.specialAttackFrequency = 20f;
		e.sfxPlayer = Audio(g);
		// One clip is shared by spawn, hit, attack and die. It is named from the enum value, so a
		// drone's clip is DRONE_sound.
		e.spawnClip = e.hitClip = e.attackClip = e.dieClip = Clip(type + "_sound");
		e.variableParts = new SpriteRenderer[parts];
		// Parts become children part0 to part(parts-1); every kind built here passes three.
		for(int i = 0; i < parts; i++) e.variableParts[i] = Add<SpriteRenderer>(g, "part" + i);
		e.head = Add<SpriteRenderer>(g, "head");
		e.eliteFlag = Add<SpriteRenderer>(g, "eliteFlag");
		e.eliteFlag.gameObject.AddComponent<LayerControl>();
		e.flagSprite = new Sprite("elite");
		// There are three pips, matching the maxHits of 3 set above.
		e.healthPips = new[] { Add<SpriteRenderer>(g, "pip0"), Add<SpriteRenderer>(g, "pip1"), Add<SpriteRenderer>(g, "pip2") };
		e.activePip = new Sprite("pip"); e.inactivePip = new Sprite("pipOff");
		// Twin later looks up the ps_fire child created here by name, so renaming it breaks that
		// lookup.
		foreach(string ps in new[] { "ps_smoke", "ps_fire", "ps_spore_body_hit", "ps_heal" }) Particles(g, ps);
		g.AddComponent<Puppet2D_GlobalControl>();
		Box(g, 1f, 1.5f);
		Animator anim = g.AddComponent<Animator>();
		anim.AddEvent("triggerDeath", 1f, "Despawn");
		anim.AddEvent("boolHit", 0.3f, "StopHitAnimation");
		return e;
	}

	static GameObject Drone(MoldieDrone d)
	{
		Moldie(d, MoldieType.DRONE, 20f, 4f, 8f, 3);
		d.hat = Add<SpriteRenderer>(d.gameObject, "hat");
		d.specialModifier = 3f;
		d.GetComponent<Animator>().AddEvent("boolAttack", 1f, "AttackSplash", true);
		return d.gameObject;
	}

	static GameObject Beast()
	{
		// The beast is built as a drone carrying a MoldieBeast component, and then its type and
		// stats are overwritten. It keeps the drone's hat, special modifier and AttackSplash
		// event.
		GameObject g = Drone(new GameObject("MoldieBeast").AddComponent<MoldieBeast>());
		MoldieBeast b = g.GetComponent<MoldieBeast>();
		b.type = MoldieType.BEAST;
		b.hitPoints = 45f; b.minDamage = 8f; b.maxDamage = 12f; b.maxSpeed = 1.5f;
		GameObject t = g;
		// Each bone is nested under the previous one. The chain ends five levels deep at
		// s_head_walk, which gets the renderer.
		foreach(string bone in new[] { "b_spine_base", "b_spine_mid", "b_spine_top", "b_neck", "s_head_walk" }) t = Obj(bone, t);
		t.AddComponent<SpriteRenderer>();
		return g;
	}

	static GameObject Spitter(MoldieSpitter s)
	{
		Moldie(s, MoldieType.SPITTER, 25f, 4f, 6f, 3);
		s.specialModifier = 3f;
		s.GetComponent<Animator>().AddEvent("boolAttack", 1.5f, "Spit", true);
		return s.gameObject;
	}

	static GameObject Twin()
	{
		MoldieTwin t = new GameObject("MoldieTwin").AddComponent<MoldieTwin>();
		// The twin runs the spitter's setup, keeping its Spit event, then swaps in its own type
		// and hit points and adds lightning and pods.
		Spitter(t);
		t.type = MoldieType.TWIN;
		t.hitPoints = 35f;
		GameObject g = t.gameObject;
		// This second ps_smoke sits under the ps_fire child, not under the root. A Find for
		// ps_smoke on the root therefore still returns the one Moldie made.
		Particles(g.transform.Find("ps_fire").gameObject, "ps_smoke");
		Particles(g, "ps_lightning_buildup");
		GameObject bolt = Obj("ani_lightningbolt_attack_2", g);
		bolt.AddComponent<TwinGlitchTrigger>().twin = t;
		bolt.AddComponent<Animator>().AddEvent("triggerStrike", 0.3f, "TriggerGlitch");
		// The objects nest inside out: leech under the root, b_mold_tail under leech, b_mold_mid
		// under that, and the five pods under b_mold_mid, spaced 0.2 apart at x 0.2 to 1.0.
		GameObject pods = Obj("b_mold_mid", Obj("b_mold_tail", Obj("leech", g)));
		pods.AddComponent<Puppet2D_GlobalControl>();
		for(int i = 1; i <= 5; i++) Obj("s_pod" + i, pods, 0.2f * i, 0.5f);
		Animator anim = g.GetComponent<Animator>();
		// Three more events go on the same boolAttack parameter, at 0.5, 1 and 2, alongside the
		// Spit event the spitter added at 1.5.
		anim.AddEvent("boolAttack", 0.5f, "BuildUp");
		anim.AddEvent("boolAttack", 1f, "Strike");
		anim.AddEvent("boolAttack", 2f, "TriggerThink");
		return g;
	}

	static GameObject Blob()
	{
		MoldieBlob b = new GameObject("MoldieBlob").AddComponent<MoldieBlob>();
		Moldie(b, MoldieType.BLOB, 60f, 3f, 5f, 3);
		// Moldie still created the head child, but the blob's head field is cleared.
		b.head = null;
		b.specialModifier = 3f;
		b.maxSpeed = 1f;
		// There are four takeover times, one per difficulty, in the same count as
		// thinkByDifficulty.
		b.takeOverTimes = new[] { 20, 15, 12, 10 };
		b.takeOver = Particles(b.gameObject, "ps_takeover");
		Particles(b.gameObject, "ps_geyser_death");
		b.gameObject.AddComponent<BlobDeathTrigger>().blobController = b;
		b.GetComponent<Animator>().AddEvent("boolAttack", 1f, "StartOvertake");
		return b.gameObject;
	}

	static GameObject Spore(MoldieSpore s)
	{
		GameObject g = s.gameObject;
		g.transform.position = new Vector3(0f, -1f, 0f);
		g.AddComponent<SpriteRenderer>().sprite = new Sprite("spore");
		// Gravity is zeroed so the spore body does not fall.
		g.AddComponent<Rigidbody2D>().gravityScale = 0f;
		Box(g, 0.3f, 0.3f);
		s.step = 300f;
		s.disableDuration = 3f;
		return g;
	}

	// --- weapons -------------------------------------------------------------------------------

	static T Weapon<T>(string name, int attacks, float damage) where T : BaseWeapon
	{
		GameObject g = new GameObject(name) { tag = "Weapon" };
		T w = g.AddComponent<T>();
		w.totalAttacks = attacks;
		// Damage spreads 20 percent either side of the given value, so 10 gives 8 to 12 and 14
		// gives 11.2 to 16.8.
		w.minDamage = damage * 0.8f; w.maxDamage = damage * 1.2f;
		w.rateOfFire = 1f;
		w.queueSprite = new Sprite(name + "_icon");
		w.sfxPlayer = Audio(g);
		w.fireClip = Clip(name + "_fire");
		g.AddComponent<SpriteRenderer>();
		GameObject rot = Obj("Rotatable", g);
		// Rotatable is the pivot where each weapon kind attaches its muzzle, flame particles or
		// rocket.
		w.weaponPos = rot.transform;
		return w;
	}

	static GameObject Cannon(string name, int attacks, float min, float max)
	{
		WeaponCannon c = Weapon<WeaponCannon>(name, attacks, (min + max) / 2);
		c.type = UpgradeInstance.UpgradeCategory.Cannon;
		GameObject muzzle = Obj("muzzle", c.weaponPos.gameObject);
		muzzle.AddComponent<Animator>();
		muzzle.AddComponent<WeaponFireController>();
		return c.gameObject;
	}

	static GameObject Flamer(string name, int attacks, float damage)
	{
		WeaponFlamer f = Weapon<WeaponFlamer>(name, attacks, damage);
		f.type = UpgradeInstance.UpgradeCategory.Flamer;
		f.flameDuration = 1f; f.dotDamage = 3f; f.dotDuration = 3; f.radius = 1.5f;
		Particles(f.weaponPos.gameObject, "WeaponFire_long");
		return f.gameObject;
	}

	static GameObject RocketLauncher(string name, int attacks, float damage)
	{
		WeaponRocket w = Weapon<WeaponRocket>(name, attacks, damage);
		w.type = UpgradeInstance.UpgradeCategory.Rocket;
		// Launchers fire at half the rate of 1 that Weapon sets by default.
		w.rateOfFire = 0.5f;
		w.rotatablePiece = w.weaponPos;
		// The rocket starts as a child of the launcher's pivot, slightly below it. It gets a
		// kinematic body, and the launcher and rocket reference each other.
		GameObject r = Obj("Rocket", w.weaponPos.gameObject, 0f, -0.4349999f);
		// The rocket's nose points along its own x axis, a quarter turn from the launcher's.
		r.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
		Rocket rocket = r.AddComponent<Rocket>();
		w.rocket = rocket;
		rocket.launcher = w;
		rocket.sfxPlayer = Audio(r);
		rocket.rocketRB = r.AddComponent<Rigidbody2D>();
		rocket.rocketRB.isKinematic = true;
		Box(r, 0.3f, 0.3f);
		rocket.rocketSprite = r.AddComponent<SpriteRenderer>();
		rocket.exhaust = Particles(r, "exhaust");
		rocket.boom = Particles(r, "boom");
		rocket.radius = 3f;
		rocket.step = 400f;
		return w.gameObject;
	}

	static GameObject Laser()
	{
		GameObject g = new GameObject(GameConstants.WEAPON_PREFAB_LASER) { tag = "Weapon" };
		g.transform.position = new Vector3(3f, 0f, 0f);
		LaserGrid l = g.AddComponent<LaserGrid>();
		// The laser does not go through Weapon. It has no Rotatable child, sets one totalDamage
		// instead of a min and max, and starts with its renderer and collider disabled.
		l.type = UpgradeInstance.UpgradeCategory.Rocket;
		l.instant = true;
		l.totalAttacks = 1;
		l.totalDamage = 300f;
		l.velocity = 400f;
		l.step = 5f;
		l.queueSprite = new Sprite("laser_icon");
		l.sfxPlayer = Audio(g);
		l.fireClip = Clip("laser_fire");
		l.animator = g.AddComponent<Animator>();
		g.AddComponent<SpriteRenderer>().enabled = false;
		g.AddComponent<Rigidbody2D>().gravityScale = 0f;
		Box(g, 0.5f, 10f).enabled = false;
		return g;
	}

	static GameObject BossGrid()
	{
		GameObject g = new GameObject("bosslevelgrid");
		// The boss grid uses the laser's position and collider size, but its collider stays
		// enabled.
		g.transform.position = new Vector3(3f, 0f, 0f);
		g.AddComponent<BossLevelGrid>();
		g.AddComponent<SpriteRenderer>();
		Box(g, 0.5f, 10f);
		return g;
	}
}
