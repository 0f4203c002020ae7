// Level 0, built in code as the scene file would hold it (no Unity scene is written): the objects that the
// scripts look up by name, tag or inspector field, and the buttons wired to what the game calls on them.
// Built under an inactive root and then activated, so every field is set before Awake, as in a loaded scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Sizes every per-skin array built below: select clips, names, visible names, skin templates,
	/// colours and photo sprites.
	/// </summary>
	public const int SkinCount = 40;
	/// <summary>
	/// An absolute file URI to MoreGames/feed.json under the program's directory;
	/// MoreGamesController resolves the icon address relative to it.
	/// </summary>
	public static readonly string FeedUrl = new Uri(Path.Combine(AppContext.BaseDirectory, "MoreGames", "feed.json")).AbsoluteUri;

	/// <summary>
	/// Parents without keeping world position, so x and y are local to the parent; a null parent
	/// makes a root. An object left active still stays inactive in the hierarchy while any ancestor
	/// is inactive.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, bool active = true, string tag = "Untagged")
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.SetParent(parent?.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// set runs right after AddComponent, while the object is still under the inactive root.
	/// </summary>
	static T With<T>(GameObject go, Action<T> set = null) where T : Component, new()
	{
		var component = go.AddComponent<T>();
		set?.Invoke(component);
		return component;
	}

	static GameObject Label(string name, GameObject parent, string text = "", bool active = true)
	{
		var go = Make(name, parent, active: active);
		With<UILabel>(go, l => l.text = text);
		return go;
	}

	/// <summary>
	/// Only the click action is passed on; the clicked GameObject that UIEventListener supplies is
	/// dropped.
	/// </summary>
	static GameObject Button(string name, GameObject parent, Action onClick, bool active = true)
	{
		var go = Make(name, parent, active: active);
		UIEventListener.Get(go).onClick = delegate { onClick(); };
		return go;
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };

	static BoxCollider2D Box(GameObject go, float x, float y, float width, float height, bool trigger = false) =>
		With<BoxCollider2D>(go, b => { b.offset = new Vector2(x, y); b.size = new Vector2(width, height); b.isTrigger = trigger; });

	static ParticleSystem Particle(string name, GameObject parent, string tag = "Untagged") => With<ParticleSystem>(Make(name, parent, tag: tag));

	public static void Load(int level)
	{
		// Prefabs stays inactive even after the scene root is switched on at the end, so
		// everything under it (skin templates, leaderboard rows, spike sets) never runs and serves
		// only as a template.
		var scene = Make("Scene", null, active: false);
		var prefabs = Make("Prefabs", scene, active: false);

		var music = Make("SoundManager", scene);
		With<AudioSource>(music, a => a.clip = Clip("Music"));
		With<AudioLowPassFilter>(music, f => f.enabled = false);
		With<SoundManager>(music);
		var effects = Make("SoundEffects", scene);
		With<AudioSource>(effects);
		With<SoundEffectsScript>(effects, s =>
		{
			// Clip k sits at index k-1, so "Select 1" is at index 0, which matches
			// ButtonScript.number for skin 1.
			s.selectClips = Enumerable.Range(1, SkinCount).Select(k => Clip("Select " + k)).ToArray();
			s.coin = Clip("Coin"); s.draw = Clip("Draw"); s.celebration = Clip("Celebration"); s.dead = Clip("Dead");
			s.unStick = Clip("UnStick"); s.jelly = Clip("Jelly"); s.stick = Clip("Stick");
		});
		With<FacebookController>(Make("Facebook", scene));
		With<GooglePlayController>(Make("GooglePlay", scene));
		With<MoreGamesController>(Make("MoreGames", scene), m => m.url = FeedUrl);
		With<FlurryController>(Make("Flurry", scene));
		var shop = With<ShopController>(Make("Shop Controller", scene));
		var notifications = With<ELANController>(Make("Notifications", scene), n =>
			n.notification = new ELANNotification { title = "Your jelly misses you", message = "Come back for a run!", delay = 86400 });

		// GameManager and AwesomeGenerator share one object.
		var generatorObject = Make("GameManager", scene);
		var gm = With<GameManager>(generatorObject);
		var generator = With<AwesomeGenerator>(generatorObject);
		// Placed at (-14, -2.5) on the Start segment, with a 1-unit box whose bottom at -3 touches
		// the floor top. WorldElement recognises it by the "Player" tag, and Host.Show finds it by
		// the name "Player".
		var player = Make("Player", scene, -14, -2.5f, tag: "Player");
		// Added without a set action; their fields are filled further down, still before the scene
		// is switched on.
		var skinChanger = player.AddComponent<SkinChanger>();
		var movement = player.AddComponent<MovementV2>();
		var rate = With<RateGame>(Make("RateGame", scene), r => r.url = r.altUrl = "market://details?id=com.example.jelly");
		var photo = Make("ScorePhoto", scene, 0, 200);
		var scorePhoto = photo.AddComponent<ScorePhotto>();
		var draw = With<DrawScript>(Make("DrawScript", scene), d =>
		{
			d.player = player;
			// Range(14, 27) yields 14 to 40, giving the 27 names "JellySkin_14" to "JellySkin_40".
			d.Unlockable = Enumerable.Range(14, 27).Select(k => "JellySkin_" + k.ToString("00")).ToArray();
		});

		// The interface.
		var ui = Make("UI Root", scene);
		Label("Title", Make("99 - Static", ui), "Tap Play to run");
		// Game starts hidden, and MainMenu's animation targets it, so playing that animation
		// forward shows the game panel.
		var game = Make("Game", ui, active: false);
		var mainMenu = Make("MainMenu", ui);
		With<UIPlayAnimation>(mainMenu, a => a.target = game);
		var menu = Make("Menu", ui);
		var firstGame = Make("FirstGame", ui);
		Label("Hint", firstGame, "Tap to jump, tap in the air to jump again");
		var pause = Make("PausePanel", ui, active: false);
		var quit = Make("QuitPrompt", ui, active: false);
		// Hides the menu and the first-game hint and shows the game panel before PlayGame runs.
		var play = Button("Play", menu, () =>
		{
			menu.SetActive(false);
			firstGame.SetActive(false);
			game.SetActive(true);
			gm.PlayGame();
		});
		// The menu and pause mute buttons both call the same gm.Mute.
		var menuMute = Button("Mute", menu, gm.Mute);
		var best = Label("BestScore", menu);
		var watchVideo = Make("BTN_Video", menu);
		var leaderboards = Make("BTN_Leaderboards", menu);
		var moreGames = Make("BTN_MoreGames", menu, active: false);
		With<UITexture>(moreGames);
		var restore = Make("Restore", menu);
		Button("Notify", menu, notifications.Send);
		Button("CancelNotify", menu, notifications.Cancel);

		var currentScore = Label("CurrentScore", game, "0");
		// Pause stops the game before showing the panel; Resume hides the panel before resuming.
		Button("Pause", game, () => { gm.Pause(); pause.SetActive(true); });
		Button("Resume", pause, () => { pause.SetActive(false); gm.Resume(); });
		var pauseMute = Button("PauseMute", pause, gm.Mute);
		Button("PauseReload", pause, gm.Reload);
		Button("QuitYes", quit, gm.Quit);
		Button("QuitNo", quit, gm.HideQuit);

		var ratePopup = Make("RatePopup", ui, active: false);
		Button("Rate", ratePopup, rate.Rate);
		rate.ratePopup = ratePopup;
		var reward = Make("Reward", ui, active: false);
		Label("RewardText", reward, "Thanks for watching: here is your reward!");
		var rewardOk = Make("RewardOk", reward);
		var stats = Make("Stats", ui);
		With<UnityEngine.UI.Text>(stats);
		With<ShowScore>(stats);

		var gameOver = Make("GameOver", ui, active: false);
		// With no target, Play shows or hides GameOver itself. onFinished then runs one frame
		// later, and only while GameOver is active, taking the score photo before offering the
		// rate popup.
		With<UIPlayAnimation>(gameOver, a => a.onFinished = () => { scorePhoto.takePhoto(); rate.Show(); });
		var score = Label("Score", gameOver);
		var highScore = Label("HighScoreLabel", gameOver);
		var coinCount = Label("CoinCount", gameOver);
		Label("ICO_NewHighscore", gameOver, "New record!");
		var share = Make("BTN_Share Android", gameOver);
		Make("BTN_WatchAd", gameOver);
		Button("Reload", gameOver, gm.Reload);
		Button("Restart", gameOver, gm.Restart);
		var sharedTexture = With<UITexture>(Make("SharedTexture", gameOver));
		var bestLabel = Label("Best", gameOver);
		var invite = Make("Invite", gameOver);
		var board = Make("Leaderboard", gameOver);
		// The row template for HighScore; under Prefabs it is never active.
		var row = Make("Row", prefabs);
		Label("Name", row); Label("Rank", row); Label("RowScore", row);
		With<UITexture>(Make("Picture", row));
		// Array order decides the field each placeholder fills: index 0 is myScore, and so on
		// through adfs.
		var placeholders = new[] { "MyScore", "DefaultScore", "AltDefaultScore", "DFS", "ADFS" }.Select(n => Label(n, board, "Log in to see your friends")).ToArray();
		var login = Make("Login", board);
		With<UIGrid>(board);
		With<HighScore>(board, h =>
		{
			h.hiscorePrefab = row; h.loginButton = login; h.inviteButton = invite; h.score = bestLabel.GetComponent<UILabel>();
			h.myScore = placeholders[0]; h.defaultScore = placeholders[1]; h.altDefaultScore = placeholders[2]; h.dfs = placeholders[3]; h.adfs = placeholders[4];
		});

		// The skin shop, in the menu: the list centres the tapped skin on DefPoint, as a centre-on-click list does.
		var shopPanel = Make("Shop", menu);
		// Sits at the shop panel's origin, the point a tapped skin is moved to.
		Make("DefPoint", shopPanel);
		var nameLabel = Label("SkinName", shopPanel);
		var message = Label("SkinMessage", shopPanel, active: false);
		// Submit runs first and SkinChange second.
		var submit = Button("Submit", shopPanel, () => { skinChanger.Submit(); skinChanger.SkinChange(); });
		var buy = Make("Buy", shopPanel);
		var price = Label("Price", buy);
		With<ShopButton>(buy, b => b.label = price.GetComponent<UILabel>());
		var link = Make("Link", shopPanel);
		With<UnlockableManager>(link);
		var unlocked = Label("Unlocked", shopPanel);
		Button("ShowUnlocked", shopPanel, skinChanger.ShowUnlockedNumber);
		Button("Draw", shopPanel, draw.Draw);
		Button("PlaySelected", shopPanel, draw.PlaySelected);
		Make("New Jelly", shopPanel);
		draw.label = Label("DrawnName", shopPanel);
		With<ShowMoney>(Label("Money", shopPanel));
		var list = Make("Skins", shopPanel);
		Material hidden = new Material("Hidden"), shown = new Material("Shown");
		// "JellySkin_01" to "JellySkin_40" name the buttons; "Jelly 1" to "Jelly 40" are the names
		// shown to the player.
		var names = Enumerable.Range(1, SkinCount).Select(k => "JellySkin_" + k.ToString("00")).ToArray();
		var visibleNames = Enumerable.Range(1, SkinCount).Select(k => "Jelly " + k).ToArray();
		var skins = new GameObject[SkinCount];
		for (int i = 0; i < SkinCount; i++)
		{
			// i is zero-based for arrays and numbers; k is the one-based skin number used in names
			// and unlock rules.
			int k = i + 1;
			skins[i] = Make("Skin " + k, prefabs);
			With<Animator>(skins[i]);
			With<SpriteRenderer>(skins[i]);
			// Buttons sit 0.3 apart along x: skin 1 at 0, skin 11 at 3.0, skin 40 at 11.7.
			var skinButton = Make(names[i], list, 0.3f * i, 0);
			With<UISprite>(skinButton);
			var jelly = Make("Jelly", skinButton);
			With<Animator>(jelly);
			With<SpriteRenderer>(jelly);
			With<SpriteRenderer>(Make("Eyes", jelly));
			var script = With<ButtonScript>(skinButton, b =>
			{
				b.number = i;
				// Worlds cycle through seven values: i = 9 gives world 2, and enviro is the same
				// value as an AwesomeGenerator.Worlds.
				b.worldNumber = i % 7;
				b.enviro = (AwesomeGenerator.Worlds)(i % 7);
				// Skins 2, 4 and 5 unlock by link; 6 to 13 and 40 unlock by action; all others are
				// for sale. The message checks the link case first.
				b.googleUnlock = k == 2 || k == 4 || k == 5;
				b.googleUrl = b.googleUnlock ? "https://example.com/jelly/" + k : "";
				b.actionUnlock = (k >= 6 && k <= 13) || k == 40;
				b.message = b.googleUnlock ? "Follow the link to get it" : b.actionUnlock ? "Win it in a draw" : "Buy it or win it in a draw";
				// Every skin button shares the same message label, submit, buy and link objects
				// and the same two materials.
				b.label = message; b.button = submit; b.buy = buy; b.google = link; b.nameLabel = nameLabel;
				b.hidden = hidden; b.shown = shown;
			});
			UIEventListener.Get(skinButton).onClick = delegate
			{
				// Moves the list by minus the button's position, so the tapped button lands on
				// DefPoint: skin 11 at x 3.0 puts the list at -3.0. skinButton and script are
				// declared inside the loop, so each delegate keeps its own.
				list.transform.localPosition = -skinButton.transform.localPosition;
				script.Changer();
			};
		}

		var pluginsUI = Make("PluginsUI", scene);
		With<PluginsUI>(pluginsUI, p =>
		{
			p.leaderboards = leaderboards; p.ads = watchVideo; p.share = share; p.moreGames = moreGames; p.restore = restore;
			p.reward = reward; p.rewardOk = rewardOk; p.sharedTexture = sharedTexture;
		});
		var plugins = Make("Plugins", scene);
		With<AdcolonyController>(plugins);
		With<ChartBoostController>(plugins);
		With<AdmobController>(plugins);
		// Plugins is added after the three ad controllers on the same object it reads its networks
		// from.
		With<Plugins>(plugins);

		// The player, its particles and the cameras.
		var dieParticle = Particle("DieParticle", scene);
		With<Rigidbody2D>(player, r => { r.gravityScale = 5; r.mass = 0.5f; });
		Box(player, 0, 0, 1, 1);
		With<Score>(player);
		movement.linearVelocity = 8;
		movement.gameOverInterface = gameOver; movement.gameInterface = game;
		movement.score = score; movement.highScore = highScore; movement.coinCount = coinCount;
		movement.dieParticle = dieParticle;
		// Only these three particles carry the "Particle" tag.
		movement.runParticle = Particle("RunParticle", player, "Particle");
		movement.jumpParticle = Particle("JumpParticle", player, "Particle");
		movement.doubleJumpParticle = Particle("DoubleJumpParticle", player, "Particle");
		movement.jumpParticleTop = Particle("JumpParticleTop", player);
		movement.jumpParticleBot = Particle("JumpParticleBot", player);
		movement.runParticleTop = Particle("RunParticleTop", player);
		movement.runParticleBot = Particle("RunParticleBot", player);
		movement.runParticleLeft = Particle("RunParticleLeft", player);
		movement.runParticleRight = Particle("RunParticleRight", player);
		skinChanger.numberLabel = unlocked;
		skinChanger.Skins = skins;
		skinChanger.NamesList = names;
		skinChanger.visibleNames = visibleNames;
		// Each channel is (i times a factor, mod 100) / 100, so it lies in 0 to 0.99; for i = 3
		// that gives (0.11, 0.77, 0.49).
		skinChanger.Colors = Enumerable.Range(0, SkinCount).Select(i => new Color((i * 37 % 100) / 100f, (i * 59 % 100) / 100f, (i * 83 % 100) / 100f)).ToArray();
		// Empty arrays, not null.
		skinChanger.Worlds = new SkinChanger.WorldList[0];
		skinChanger.Obstacles = new Material[0];

		var camera = Make("Main Camera", scene, 0, 0, tag: "MainCamera");
		// Moves the camera to z = -10, after Make has placed it at z = 0.
		camera.transform.localPosition = new Vector3(0, 0, -10);
		var mainCamera = With<Camera>(camera);
		With<CamFollow>(camera, c => { c.player = player.transform; c.particles = Make("CamParticles", scene).transform; });
		var viewport = Make("ViewportCamera", scene);
		With<Camera>(viewport);
		With<UIViewport>(viewport, v =>
		{
			v.sourceCamera = mainCamera;
			// The view corners are children of the camera, so they move with it.
			v.topLeft = Make("ViewTopLeft", camera, -8, 4).transform;
			v.bottomRight = Make("ViewBottomRight", camera, -4, 1).transform;
		});
		var background = Make("Background", scene);
		With<MeshRenderer>(background, r => r.sharedMaterial = new Material("Background"));
		With<FlipTexture>(background);

		With<Camera>(Make("PhotoCamera", photo));
		// Takes the first Camera under ScorePhoto, inactive ones included, which is PhotoCamera.
		scorePhoto.cam = photo.GetComponentsInChildren<Camera>(true)[0];
		scorePhoto.sharetex = new RenderTexture();
		scorePhoto.current = With<UITexture>(Make("PhotoJelly", photo));
		scorePhoto.score = Label("PhotoScore", photo).GetComponent<UILabel>();
		scorePhoto.particle = Particle("PhotoParticle", photo);
		scorePhoto.particleSmall = Particle("PhotoParticleSmall", photo);
		scorePhoto.mesh1 = With<MeshRenderer>(Make("Glow1", photo), r => r.sharedMaterial = new Material("Glow"));
		scorePhoto.mesh2 = With<MeshRenderer>(Make("Glow2", photo), r => r.sharedMaterial = new Material("Glow"));
		// One 64×64 texture per skin, named to match visibleNames.
		scorePhoto.sprites = Enumerable.Range(1, SkinCount).Select(k => new Texture2D(64, 64) { name = "Jelly " + k }).ToList();

		gm.mainMenuInterface = mainMenu; gm.menuInterface = menu; gm.shopInterface = shopPanel; gm.scoreInterface = gameOver;
		gm.pauseInterface = pause; gm.gameInterface = game; gm.firstGameInterface = firstGame;
		gm.player = player; gm.currentScore = currentScore;
		gm.atlas = With<UIAtlas>(ui);
		gm.menuMute = menuMute; gm.pauseMute = pauseMute; gm.ppQuit = quit; gm.score = best.GetComponent<UILabel>(); gm.tap = play;

		// The track: hazards and coins, a start piece under the player and a pool parked far away.
		var coin = Make("Coin", scene, 0, 500, tag: "Coin");
		With<CollectableScript>(coin);
		Box(coin, 0, 0, 0.5f, 0.5f, true);
		With<ParticleSystem>(Make("CoinParticle", scene, 0, 500));
		var spikeSets = new List<GameObject>();
		// Each set is tagged with its own name, and each spike is placed at the given local x
		// values. Every spike is a 0.8 trigger at y = -2.6, and only the SpikesPrzejebane set also
		// gets a saw at x = 16.
		foreach (var (tag, xs) in new[] { ("SpikesEasy", new[] { 9f }), ("SpikesMedium", new[] { 6f, 12f }), ("SpikesHard", new[] { 4f, 9f, 14f }), ("SpikesPrzejebane", new[] { 3f, 8f, 13f }) })
		{
			var set = Make(tag, prefabs, tag: tag);
			foreach (var x in xs) Box(With<WorldElement>(Make("Spike", set, x, -2.6f)).gameObject, 0, 0, 0.8f, 0.8f, true);
			if (tag == "SpikesPrzejebane") Box(With<WorldElement>(Make("Saw", set, 16, -1.5f)).gameObject, 0, 0, 1, 1, true);
			spikeSets.Add(set);
		}
		var track = Make("Track", scene);
		Material floor = new Material("Floor"), ceiling = new Material("Ceiling"), block = new Material("Block");
		// Each segment is 18 wide: the floor box centred at (9, -3.5) with height 1 spans x 0 to
		// 18, and its top is at y = -3. The roof box, when present, has its bottom at y = 1. The
		// wall box spans y -3 to -1, so it stands on the floor.
		GameObject Segment(string name, float x, int enter, int exit, bool roof, bool wall)
		{
			var segment = Make(name, track, x, 0, tag: "Segment");
			// Moves the segment to z = 1 after Make has placed it at z = 0.
			segment.transform.localPosition = new Vector3(x, 0, 1);
			// Each randomizer gets its own copy of the spike set list, and Rozstaw is called
			// before the randomizer's Awake.
			With<AwesomeRandomizer>(segment, r => { r.enter = enter; r.exit = exit; r.temporaryList = spikeSets.ToList(); r.Rozstaw(); });
			Box(segment, 9, -3.5f, 18, 1);
			With<MeshRenderer>(Make("Floor", segment, 9, -3.5f), r => r.sharedMaterial = floor);
			if (roof)
			{
				Box(segment, 9, 1.5f, 18, 1);
				With<MeshRenderer>(Make("Ceiling", segment, 9, 1.5f), r => r.sharedMaterial = ceiling);
			}
			if (wall)
			{
				Box(segment, 12, -2, 1, 2);
				With<MeshRenderer>(Make("Block", segment, 12, -2), r => r.sharedMaterial = block);
			}
			// Two coin spawners, at x 5 and x 13, just above the floor.
			With<CoinSpawner>(Make("CoinSpawner", segment, 5, -2.5f));
			With<CoinSpawner>(Make("CoinSpawner", segment, 13, -2.5f));
			return segment;
		}
		// At x = -18 the Start floor spans -18 to 0, so the player at x = -14 stands on it.
		generator.currentPrefab = Segment("Start", -18, 1, 1, false, false);
		generator.currentPrefab.GetComponent<AwesomeRandomizer>().visible = true; // saved so: it lies under the player, never free to move
		// Each tuple is (enter, exit, roof, wall). The 12 pool segments are parked from x = -1000
		// down to -1440, 40 apart, so the 18-wide segments never overlap.
		var pool = new[] { (1, 1, false, false), (1, 1, false, false), (1, 1, false, false), (1, 1, false, false), (1, 1, true, false), (1, 1, true, false),
			(1, 2, false, true), (1, 2, false, true), (2, 2, true, false), (2, 2, true, false), (2, 1, false, false), (2, 1, false, false) };
		for (int i = 0; i < pool.Length; i++)
			Segment("Segment " + (i + 1), -1000 - 40 * i, pool[i].Item1, pool[i].Item2, pool[i].Item3, pool[i].Item4);

		// Switching the root on last makes every object under it active at once, except those
		// under Prefabs and those created inactive.
		scene.SetActive(true);
	}
}
