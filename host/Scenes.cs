/*
 * Builds each scene in code: Register maps build indices 0, 1 and 2 to the loading screen, the
 * menu and the fight, and the engine runs the matching builder when it switches scenes. Each
 * builder creates objects through the small helpers at the end, adds the game's components and
 * fills their public fields, including the cross-references between controllers. Objects meant to
 * start hidden are deactivated after their children exist. The fight's prefabs are taken out of
 * the scene with Engine.Prefab but stay reachable through the fields that hold them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The three scenes by build index, built in code with the objects and fields that Unity's scene files
/// would hold. Clips and sprites are blank placeholders.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The three spell arrays are parallel: entry i of each belongs to the button spelli, so they
	/// must keep the same order and length (8, matching the loops below). spellKeys has no spaces
	/// and is handed over as prefsNames; spellNames holds the display forms.
	/// </summary>
	static readonly string[] spellKeys = { "Earthshake", "LongClaw", "FrostyClub", "VampireTouch", "TremorTotem", "RapidHoof", "TotemMight", "TrueSight" };
	static readonly string[] spellNames = { "Earthshake", "Long Claw", "Frosty Club", "Vampire Touch", "Tremor Totem", "Rapid Hoof", "Totem Might", "True Sight" };
	static readonly string[] spellTexts =
	{
		"A smash that hurts every enemy near the spot ahead.",
		"One blow in four is critical.",
		"Freezes the enemy ahead for three seconds; bosses resist it.",
		"A killing blow heals half the enemy's health.",
		"Sets a totem ahead when no enemy is near.",
		"Runs twice as fast for ten seconds.",
		"Lightning strikes the base's attackers.",
		"The camera shows each boss as it comes.",
	};

	public static void Register()
	{
		// These indices must match those passed to LoadLevel and LoadLevelAsync; Game.Start loads
		// 0 first.
		Engine.RegisterScene(0, LoadingScreen);
		Engine.RegisterScene(1, Menu);
		Engine.RegisterScene(2, Fight);
	}

	static void LoadingScreen()
	{
		// A root object; the loader's fields below all point at this canvas or its children.
		GameObject canvas = Ui("loading", null);
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<AudioSource>();
		SceneController loader = canvas.AddComponent<SceneController>();
		Transform t = canvas.transform;
		loader.fx = Clips(2);
		loader.loadScreen = Picture("loadScreen", t, 0, 0);
		loader.bar = Ui("bar", t, 0, -200);
		loader.loadBar = Picture("loadBar", loader.bar.transform, 0, 0);
		// The bar starts empty; being below 1, it shows up in Game.Show as a bar.
		loader.loadBar.fillAmount = 0;
		loader.tapButton = Press("play", t, loader.OnStartScene, 0, -250).gameObject;
		// Inactive from the start, so a tap on play reports that it is not on the screen until
		// something activates it.
		loader.tapButton.SetActive(false);
		loader.help = Label("help", t, "", 0, 200);
		// The help label is disabled, so Game.Show leaves it out until it is enabled.
		loader.help.enabled = false;
		loader.sprites = new[] { new Sprite(), new Sprite(), new Sprite() };
		loader.helpText = new[]
		{
			"The hero runs the way he faces: push the stick to turn him.",
			"Enemies arm at the smithies before they storm the base.",
			"From level 5 on, the menu teaches spells.",
		};
	}

	static void Menu()
	{
		GameObject canvas = Ui("menu", null);
		canvas.AddComponent<Canvas>();
		SpellDes shop = canvas.AddComponent<SpellDes>();
		MenuController menu = canvas.AddComponent<MenuController>();
		canvas.AddComponent<AudioSource>();
		Transform t = canvas.transform;
		menu.gamePackageName = "com.example.game";
		menu.gameAccountName = "Example";
		menu.levelBar = Picture("levelBar", t, 0, 300);
		menu.playerLevelText = Label("level", t, "", -200, 300);
		menu.currExpText = Label("exp", t, "", -100, 260);
		menu.expForNextLevelText = Label("nextLevel", t, "", 100, 260);
		// Press adds the handler as the click listener. The review and more buttons are not stored
		// because nothing else needs to reach them.
		menu.startBtn = Press("start", t, menu.OnStartButton, 0, -300);
		Press("review", t, menu.BtnReviewApp, -300, -300);
		Press("more", t, menu.BtnMoreApps, 300, -300);

		shop.fxs = Clips(2);
		shop.spellNames = spellNames;
		shop.desriptions = spellTexts;
		shop.prefsNames = spellKeys;
		shop.lernSpell = new bool[8];
		shop.spellButtons = new GameObject[8];
		for (int i = 0; i < 8; i++)
		{
			// Copies i so each lambda captures its own value; capturing the loop variable itself
			// would hand 8 to every button once the loop has finished.
			int id = i;
			// Buttons sit in one row 100 apart, from x -350 for spell0 to x 350 for spell7.
			shop.spellButtons[i] = Press("spell" + i, t, () => shop.OnSpellButton(id), -350 + 100 * i, 150).gameObject;
			// The icon is a child of its button, so Game.Blocked never counts it as covering that
			// button.
			Picture("icon", shop.spellButtons[i].transform, 0, 0);
		}
		// descMenu stays active. dropMenu, built at the same spot, is hidden once its children
		// exist.
		shop.descMenu = Ui("descMenu", t, 0, 0);
		shop.spellNamesText = Label("spellName", shop.descMenu.transform, "", 0, 50);
		shop.spellDescription = Label("description", shop.descMenu.transform, "", 0, 0);
		shop.lernButton = Press("learn", shop.descMenu.transform, shop.OnLernButton, -100, -80);
		Press("drop", shop.descMenu.transform, shop.OnDropMenu, 100, -80);
		shop.dropMenu = Ui("dropMenu", t, 0, 0);
		shop.internetText = Label("internetText", shop.dropMenu.transform, "drop all skills?", 0, 50);
		Press("dropall", shop.dropMenu.transform, shop.OnDropAllSpells, -100, -120);
		Press("cancel", shop.dropMenu.transform, shop.OnExitDropMenu, 100, -120);
		// Deactivated after its children are made, so they exist but stay inactive in the
		// hierarchy until it is shown.
		shop.dropMenu.SetActive(false);

		// The hero model is a scene root outside the canvas; MenuController gets its Animator, and
		// RotateObject sits on the same object.
		GameObject model = Make("heroModel", null, 0, 0);
		menu.playerAnim = model.AddComponent<Animator>();
		model.AddComponent<RotateObject>();

		// The exit prompt gets a canvas of its own and starts hidden, so tapping exit or stay
		// reports that it is not on the screen until it opens.
		GameObject exitCanvas = Ui("exitCanvas", null);
		exitCanvas.AddComponent<Canvas>();
		menu.exitGameLayer = Ui("exitGameLayer", exitCanvas.transform, 0, 0);
		Label("question", menu.exitGameLayer.transform, "leave the game?", 0, 100);
		Press("exit", menu.exitGameLayer.transform, menu.OnExitGame, -100, 20);
		Press("stay", menu.exitGameLayer.transform, menu.OnCloseExit, 100, 20);
		menu.exitGameLayer.SetActive(false);
	}

	static void Fight()
	{
		// A solid, non-trigger collider under everything, centred half a unit below the origin.
		Cylinder(Make("ground", null, 0, 0), 100, 1, false, -0.5f);

		GameObject canvas = Ui("canvas", null);
		canvas.tag = "Canvas";
		Canvas mainCanvas = canvas.AddComponent<Canvas>();
		canvas.AddComponent<AudioSource>();
		CanvasController canvasTroller = canvas.AddComponent<CanvasController>();
		canvasTroller.buttonFx = new AudioClip();
		GameObject menuObject = Ui("menuCanvas", null);
		Canvas menuCanvas = menuObject.AddComponent<Canvas>();
		// Disabled from the start, so Game.Blocked reports every button under it as on a hidden
		// canvas until the canvas is enabled.
		menuCanvas.enabled = false;
		canvasTroller.menuCanvas = menuCanvas;

		// Starts at x 0, z -4, four units from the base at the origin; the myPlayer tag is what
		// Game.Show lists the hero by.
		GameObject hero = Make("hero", null, 0, -4, "myPlayer");
		Cylinder(hero, 0.5f, 2, false, 1);
		// Gravity is off, so the body does not fall under its own weight.
		hero.AddComponent<Rigidbody>().useGravity = false;
		hero.AddComponent<AudioSource>();
		Animator heroAnim = hero.AddComponent<Animator>();
		// Attack lasts 0.6 s and sends GetDmg at 0.3 s. Hit lasts 0.4 s. Die has no length, so
		// once entered it never ends. The stub Animator runs these when the trigger of the same
		// name is set.
		heroAnim.states.Add(new AnimatorState { name = "Attack", length = 0.6f, eventTime = 0.3f, eventName = "GetDmg", behaviour = new DropAttack() });
		heroAnim.states.Add(new AnimatorState { name = "Hit", length = 0.4f, behaviour = new DropDamaged() });
		heroAnim.states.Add(new AnimatorState { name = "Die" });
		heroAnim.states.Add(new AnimatorState { name = "Moo", length = 1 });
		PlayerController player = hero.AddComponent<PlayerController>();
		PlayerMoveController mover = hero.AddComponent<PlayerMoveController>();
		player.playerFx = Clips(2);
		player.canvas = canvas.transform;
		mover.playerFx = Clips(5);
		mover.speed = 3;
		mover.bloodDrops = Cloud("bloodDrops", hero.transform);
		mover.bloodDrops.GetComponent<CloudController>().blood = true;
		mover.bloodDrops.SetActive(false);
		mover.runLineRender = Make("runLine", hero.transform, 0, 0);
		// The run line exists from the start but stays inactive until shown.
		mover.runLineRender.SetActive(false);

		GameObject cam = Make("camera", null, 0, 0, "MainCamera");
		cam.AddComponent<Camera>();
		// Tilted 66 degrees about X; follow.target ties the camera to the hero.
		cam.transform.rotation = Quaternion.Euler(66, 0, 0);
		CameraFollow follow = cam.AddComponent<CameraFollow>();
		follow.target = hero.transform;
		follow.canvas = mainCanvas;

		GameObject control = Make("gameController", null, 0, 0, "GameController");
		control.AddComponent<AudioSource>();
		GameController game = control.AddComponent<GameController>();
		game.canvasTroller = canvasTroller;
		game.audiofxs = Clips(4);
		// Spawn points at opposite corners, (16, 16) and (-16, -16), each eight units beyond the
		// smithies' diagonal.
		game.RUSpawn = Make("RUSpawn", null, 16, 16).transform;
		game.LDSpawn = Make("LDSpawn", null, -16, -16).transform;
		game.playerTroller = player;
		game.rlyEnemies = new List<GameObject>();
		game.mainCanvas = mainCanvas;
		game.menuCanvas = menuCanvas;
		// Back-references: the canvas controller and the player reach the GameController through
		// these fields. They can only be set once all three objects exist.
		canvasTroller.troller = game;
		player.gameTroller = game;
		// Each smithy is a root at (-12, 12) or (12, -12) with an anvil child tagged WeaponUp. The
		// anvil's position is local, so it sits exactly on its smithy, with a trigger collider of
		// radius 1.
		Cylinder(Make("anvil", Make("LUSmith", null, -12, 12, "LUSmith").transform, 0, 0, "WeaponUp"), 1, 2, true, 1);
		Cylinder(Make("anvil", Make("RDSmith", null, 12, -12, "RDSmith").transform, 0, 0, "WeaponUp"), 1, 2, true, 1);

		// The base sits at the origin with a trigger collider of radius 1.5, tagged Base.
		GameObject home = Make("base", null, 0, 0, "Base");
		Cylinder(home, 1.5f, 2, true, 1);
		home.AddComponent<AudioSource>();
		LineRenderer lighting = home.AddComponent<LineRenderer>();
		// The lightning line renderer starts disabled.
		lighting.enabled = false;
		BaseController baseTroller = home.AddComponent<BaseController>();
		baseTroller.lighting = lighting;
		baseTroller.lightingFx = new AudioClip();
		baseTroller.baseFxTakeDmg = Clips(2);
		baseTroller.canvas = canvas.transform;
		baseTroller.player = hero.transform;
		baseTroller.gameTroller = game;
		baseTroller.playerTroller = mover;
		baseTroller.baseBody = Make("baseBody", home.transform, 0, 0);
		baseTroller.dieClouds = Make("dieClouds", home.transform, 0, 0);
		// The death clouds exist but stay inactive until the base needs them.
		baseTroller.dieClouds.SetActive(false);

		// The main canvas: the hero's health, the counters, the spell buttons under their cooldown covers.
		Transform t = canvas.transform;
		// Canvas units from the centre: health sits top left, the enemy counters and pause button
		// top right, and the attack and spell buttons bottom right.
		player.playerHpText = Label("hp", t, "", -400, 300);
		player.hpBar = Picture("hpBar", t, -300, 300);
		game.maxEnemyText = Label("enemies", t, "", 300, 300);
		game.currEnemyText = Label("enemiesLeft", t, "", 400, 300);
		Press("attack", t, mover.Attack, 400, -250);
		Press("pause", t, canvasTroller.OnPauseButton, 450, 300);
		// Three slot positions for the mover. slot0 shares frost's spot at (250, -250) and slot1
		// shares smash's at (400, -100).
		mover.spellsTransforms = new[] { Slot("slot0", t, 250, -250), Slot("slot1", t, 400, -100), Slot("slot2", t, 250, -100) };
		mover.spellsButtons = new[]
		{
			Press("frost", t, mover.FreezSmash, 250, -250).gameObject,
			Press("totem", t, mover.TotemBuild, 100, -250).gameObject,
			Press("run", t, mover.FastSpeed, 100, -100).gameObject,
			Press("smash", t, mover.AOESmash, 400, -100).gameObject,
		};
		// One cooldown cover per spell button, named after it with "CD" added, for example
		// frostCD. Each is placed at its button's spot but made outside it, so an enabled cover is
		// within Blocked's 1-unit distance and is not a child of the button. Covers start
		// disabled.
		mover.spellsCD = new Image[4];
		for (int i = 0; i < 4; i++)
		{
			Vector3 spot = mover.spellsButtons[i].transform.localPosition;
			mover.spellsCD[i] = Picture(mover.spellsButtons[i].name + "CD", t, spot.x, spot.y);
			mover.spellsCD[i].enabled = false;
		}
		baseTroller.BarGround = Ui("baseBar", t, 0, 100);
		// The cast holds because Ui creates every UI object with a RectTransform; popup and
		// BarGround are the same object.
		baseTroller.popup = (RectTransform)baseTroller.BarGround.transform;
		baseTroller.healthBar = Picture("baseHpBar", baseTroller.BarGround.transform, 0, 0);
		baseTroller.hpText = Label("baseHp", baseTroller.BarGround.transform, "", 0, 20);

		// The menu canvas: its animator turns on the win or the lose panel.
		Transform m = menuObject.transform;
		// Setting Win or Lose on this Animator activates the matching panel through turnsOn; both
		// panels start hidden.
		game.menuAnim = menuObject.AddComponent<Animator>();
		GameObject win = Ui("winPanel", m, 0, 0);
		Label("won", win.transform, "you won", 0, 150);
		Press("ok", win.transform, game.OnWinButton, -100, -100);
		game.rewBtn = Press("double", win.transform, game.OnRewarded, 100, -100).gameObject;
		game.internetText = Label("internetText", win.transform, "enable internet!", 0, -160).gameObject;
		// The internet notice sits on the win panel but stays inactive even when the panel opens.
		game.internetText.SetActive(false);
		win.SetActive(false);
		GameObject lose = Ui("losePanel", m, 0, 0);
		Label("lost", lose.transform, "you lost", 0, 150);
		Press("menu", lose.transform, canvasTroller.OnMenuButton, 0, -100);
		lose.SetActive(false);
		game.menuAnim.states.Add(new AnimatorState { name = "Win", turnsOn = win });
		game.menuAnim.states.Add(new AnimatorState { name = "Lose", turnsOn = lose });
		canvasTroller.pauseLayer = Ui("pauseLayer", m, 0, 0);
		Label("paused", canvasTroller.pauseLayer.transform, "paused", 0, 150);
		Press("resume", canvasTroller.pauseLayer.transform, canvasTroller.OnClosePauseButton, -100, -200);
		Press("menu", canvasTroller.pauseLayer.transform, canvasTroller.OnMenuButton, 100, -200);
		canvasTroller.pauseLayer.SetActive(false);
		// Kill and experience counters on the menu canvas start at "0".
		game.enemyDestroyText = Label("killed", m, "0", 0, 50);
		game.expCollectedText = Label("earned", m, "0", 0, 0);

		// Prefabs, kept out of the scene.
		GameObject popup = Ui("popup", null);
		Popup pop = popup.AddComponent<Popup>();
		Text damage = Label("damage", popup.transform, "", 0, 0);
		damage.enabled = false;
		pop.text = (RectTransform)damage.transform;
		// Prefab returns the same object, so player.popup is the prefab itself, and every enemy
		// below is given it too.
		player.popup = Engine.Prefab(popup);
		GameObject poof = Engine.Prefab(Cloud("poof", null));
		baseTroller.lightingParticle = Engine.Prefab(Cloud("lightning", null));
		mover.FreezEffect = Engine.Prefab(Cloud("freeze", null));
		// The smash effect and totem have their fields set before Prefab removes them; the fields
		// keep pointing at the removed objects.
		mover.AOEEffect = Make("smashEffect", null, 0, 0);
		mover.AOEEffect.AddComponent<SpellDamage>();
		Engine.Prefab(mover.AOEEffect);
		mover.tremorTotem = Make("totem", null, 0, 0);
		mover.tremorTotem.AddComponent<TotemController>();
		Engine.Prefab(mover.tremorTotem);
		GameObject axe = Make("axe", null, 0, 0);
		// The axe gets a light body (mass 0.25), a small trigger collider and a rotating blade
		// child before it becomes a prefab shared by all enemies.
		axe.AddComponent<Rigidbody>().mass = 0.25f;
		Cylinder(axe, 0.2f, 0.4f, true, 0);
		axe.AddComponent<FlyingAxe>();
		Make("blade", axe.transform, 0, 0).AddComponent<AxeRotation>();
		Engine.Prefab(axe);
		// Enemy types 0, 1 and 2 follow array order. The boss moves at 2 instead of 2.5, has
		// attackSpeed 3 instead of 2, and is wider (0.8) and taller (3).
		game.enemies = new[]
		{
			Enemy("enemy", 0, 2.5f, 2, 0.5f, 2, axe, poof, player.popup),
			Enemy("axeThrower", 1, 2.5f, 2, 0.5f, 2, axe, poof, player.popup),
			Enemy("boss", 2, 2, 3, 0.8f, 3, axe, poof, player.popup),
		};
	}

	/// <summary>
	/// Builds one enemy prefab. The collider is centred at half its height, so its bottom rests at
	/// y 0 (height 2 spans 0 to 2). Agent and AI get the same speed, and the obstacle starts
	/// disabled. Attack lasts 0.5 s and sends Attack at 0.25 s.
	/// </summary>
	static GameObject Enemy(string name, int type, float speed, float attackSpeed, float radius, float height, GameObject axe, GameObject poof, GameObject popup)
	{
		GameObject enemy = Make(name, null, 0, 0, "Enemy");
		Cylinder(enemy, radius, height, false, height / 2);
		enemy.AddComponent<NavMeshAgent>().speed = speed;
		enemy.AddComponent<NavMeshObstacle>().enabled = false;
		enemy.AddComponent<AudioSource>();
		enemy.AddComponent<Animator>().states.Add(new AnimatorState { name = "Attack", length = 0.5f, eventTime = 0.25f, eventName = "Attack" });
		EnemyAI ai = enemy.AddComponent<EnemyAI>();
		ai.enemyType = type;
		ai.speed = speed;
		ai.attackSpeed = attackSpeed;
		ai.enemyFx = Clips(2);
		ai.flyingAxePrefab = axe;
		ai.poof = poof;
		ai.popup = popup;
		ai.weapon = Make("weapon", enemy.transform, 0, 0);
		ai.weapon.SetActive(false);
		ai.iceCube = Make("iceCube", enemy.transform, 0, 0);
		ai.iceCubeAnim = ai.iceCube.AddComponent<Animator>();
		// Freez lasts 3 s and sends Stop at 3. The stub Animator checks the event before the
		// length in one step, so Stop fires in the same step that ends the state.
		ai.iceCubeAnim.states.Add(new AnimatorState { name = "Freez", length = 3, eventTime = 3, eventName = "Stop" });
		ai.iceCube.AddComponent<RefIceBlock>();
		ai.iceCube.SetActive(false);
		// Prefab takes the finished enemy out of the scene and returns it.
		return Engine.Prefab(enemy);
	}

	/// <summary>
	/// Parents first and then sets the local position, so (x, 0, z) is relative to the parent; the
	/// ground plane is x and z.
	/// </summary>
	static GameObject Make(string name, Transform parent, float x, float z, string tag = "Untagged")
	{
		GameObject go = new GameObject(name) { tag = tag };
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, 0, z);
		return go;
	}

	/// <summary>
	/// A capsule along Y; centerY lifts its centre, so the hero's height 2 with centre 1 spans y 0
	/// to 2.
	/// </summary>
	static void Cylinder(GameObject go, float radius, float height, bool trigger, float centerY)
	{
		CapsuleCollider c = go.AddComponent<CapsuleCollider>();
		c.radius = radius;
		c.height = height;
		c.isTrigger = trigger;
		c.center = new Vector3(0, centerY, 0);
	}

	// An effect whose particles play for a second.
	static GameObject Cloud(string name, Transform parent)
	{
		GameObject cloud = Make(name, parent, 0, 0);
		cloud.AddComponent<ParticleSystem>();
		cloud.AddComponent<CloudController>();
		return cloud;
	}

	/// <summary>
	/// UI objects use x and y as the canvas plane with z 0, unlike Make, which uses x and z on the
	/// ground.
	/// </summary>
	static GameObject Ui(string name, Transform parent, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// The cast holds because Ui always adds a RectTransform.
	/// </summary>
	static RectTransform Slot(string name, Transform parent, float x, float y) => (RectTransform)Ui(name, parent, x, y).transform;

	static Text Label(string name, Transform parent, string text, float x, float y)
	{
		Text label = Ui(name, parent, x, y).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Image Picture(string name, Transform parent, float x, float y) => Ui(name, parent, x, y).AddComponent<Image>();

	/// <summary>
	/// Each button gets its own Image, the one Game.Blocked starts its cover search after.
	/// </summary>
	static Button Press(string name, Transform parent, UnityAction click, float x, float y)
	{
		GameObject go = Ui(name, parent, x, y);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		button.onClick.AddListener(click);
		return button;
	}

	/// <summary>
	/// Every element is a new blank clip, so no slot is null.
	/// </summary>
	static AudioClip[] Clips(int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = new AudioClip();
		return clips;
	}
}
