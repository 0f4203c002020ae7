using System.Linq;
using Facebook.Unity;
using Prime31;
using UnityEngine;
using Xunit;

// One short test of each thing the game offers a player, played through the example host's scene.
public class JobTests : GameTest
{
	[Fact]
	public void PlayStartsARun()
	{
		Launch();
		var at = Player.transform.position;
		Click("Play");
		Assert.True(InputScript.started);
		Assert.True(AwesomeGenerator.instance.started);
		// The position is read after Launch but before Play, so this checks that the run's start
		// point is where the player stood when Play was clicked.
		Assert.Equal(at, GameManager.instance.startPoint);
		Assert.Contains("Game Length", FlurryAnalytics.timedEvents);
		Assert.Contains("JellySkin_01", FlurryAnalytics.events);
		Assert.False(Find("Menu"));
		AssertNoExceptions();
	}

	[Fact]
	public void TheRunMovesRightAndScoresDistanceOverFour()
	{
		Play();
		Wait(2);
		var start = GameManager.instance.startPoint;
		var at = Player.transform.position;
		// At 8 units a second, 2 seconds would give 16, and the range 14 to 17 leaves room for
		// frame steps and for the time before full speed.
		Assert.Equal(8, Body.velocity.x);
		Assert.InRange(at.x - start.x, 14, 17);
		// The cast applies to the distance before the integer division, so a distance of 15.7
		// gives (int)15.7 = 15, then 15 / 4 = 3, shown as "3".
		Assert.Equal(((int)Vector3.Distance(at, start) / 4).ToString(), Text("CurrentScore"));
		// The camera sits 8 units ahead of the player in x, compared to 2 decimal places.
		Assert.Equal(at.x + 8, Camera.main.transform.position.x, 2);
		AssertNoExceptions();
	}

	[Fact]
	public void FreeMatchingSegmentsMove18AheadWithSpikes()
	{
		Play();
		var placed = AwesomeGenerator.instance.currentPrefab;
		for (int moves = 0; moves < 3; moves++)
		{
			var previous = placed;
			// Waits up to 600 frames for the generator to place a new segment. The free list is
			// taken before each frame, so the segment placed must have been one that was not
			// visible beforehand.
			for (int i = 0; i < 600 && placed == previous; i++)
			{
				var free = GameObject.FindGameObjectsWithTag("Segment").Where(s => !s.GetComponent<AwesomeRandomizer>().visible).ToList();
				Wait(Host.FrameTime);
				placed = AwesomeGenerator.instance.currentPrefab;
				if (placed != previous) Assert.Contains(placed, free);
			}
			// Each placement lands exactly 18 units past the previous one, and its enter value
			// matches the previous segment's exit.
			Assert.Equal(previous.transform.position.x + 18, placed.transform.position.x);
			Assert.Equal(previous.GetComponent<AwesomeRandomizer>().exit, placed.GetComponent<AwesomeRandomizer>().enter);
			Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Spikes") && t.position.x == placed.transform.position.x);
			Player.transform.position = new Vector3(placed.transform.position.x, -2.5f, 0);
		}
		var randomizer = placed.GetComponent<AwesomeRandomizer>();
		Assert.All(randomizer.spikeSetsHard, s => Assert.Equal("SpikesHard", s.tag));
	}

	[Fact]
	public void TapJumpsOnTheFloorAndAgainInTheAir()
	{
		Play();
		// The short wait lets the player settle before the first tap, so that tap counts as a jump
		// from the floor.
		Wait(0.2f);
		Tap();
		Assert.Equal(MovementV2.states.jumped, Player.playerState);
		Wait(0.1f);
		Assert.True(Body.velocity.y > 0);
		Assert.False(Player.colliding);
		Tap();
		Assert.Equal(MovementV2.states.doubleJump, Player.playerState);
		Assert.Contains("Sound: Jelly", Log);
		Wait(0.1f);
		Tap();
		// Three taps leave exactly one "Sound: Jelly" line, so the tap after the double jump adds
		// no further jump sound.
		Assert.Single(Log.Split('\n'), l => l == "Sound: Jelly");
	}

	[Fact]
	public void ACoinAddsToTheCoinsAndTheRun()
	{
		Launch();
		// Only Launch is called here, so the coin is collected on the menu scene without a run
		// having started.
		var coin = Object.FindObjectsOfType<CollectableScript>().First(c => c.name == "Coin(Clone)");
		int before = PlayerPrefs.GetInt("Coins"), run = Player.coinCountter;
		// The player is put one unit left of the coin, and one back in z, which the 2D boxes
		// ignore, so the coming frames bring it into the coin's trigger.
		Player.transform.position = coin.transform.position - new Vector3(1, 0, 1);
		Wait(Host.FrameTime * 2);
		Assert.False(coin.gameObject.activeSelf);
		Assert.Equal(before + 1, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(run + 1, Player.coinCountter);
		Assert.True(coin.transform.parent.GetComponent<CoinSpawner>().coinParticle.GetComponent<ParticleSystem>().isPlaying);
		Assert.Contains("Sound: Coin", Log);
		// before + 1 is added as integers before the "$" is joined on, so 4 stored coins give
		// "5$".
		Assert.Equal(before + 1 + "$", Text("Money"));
	}

	[Fact]
	public void AHazardEndsTheRun()
	{
		Play();
		Wait(1);
		// The run counter is set just before dying so the game over screen's coin label can be
		// checked as "3$".
		Player.coinCountter = 3;
		Die();
		int best = PlayerPrefs.GetInt("Score");
		Assert.True(best > 0);
		Assert.True(Find("GameOver"));
		Assert.Equal(best.ToString(), Text("Score"));
		Assert.Equal(best.ToString(), Text("HighScoreLabel"));
		Assert.Equal(best.ToString(), Text("Best"));
		Assert.Equal("3$", Text("CoinCount"));
		Assert.Contains("Sound: Celebration", Log);
		Assert.True(Find("ICO_NewHighscore"));
		Assert.False(Find("BTN_WatchAd"));
		// Game over leaves gravity's y at -10 rather than the stub's default of -9.81.
		Assert.Equal(new Vector2(0, -10).y, Physics2D.gravity.y);
		Assert.True(SoundManager.instance.GetComponent<AudioLowPassFilter>().enabled);
		Assert.DoesNotContain("Game Length", FlurryAnalytics.timedEvents);
		AssertNoExceptions();
	}

	[Fact]
	public void PauseStopsTimeAndMuteIsRemembered()
	{
		Play();
		Click("Pause");
		Assert.Equal(0, Time.timeScale);
		var at = Player.transform.position;
		Wait(0.5f);
		// With timeScale at 0, half a second of waiting must not move the player at all.
		Assert.Equal(at, Player.transform.position);
		Click("Resume");
		Wait(0.5f);
		// At the 8 units a second asserted above, 0.5 seconds would give 4, and the bound of 3
		// leaves slack.
		Assert.True(Player.transform.position.x > at.x + 3);
		Click("Pause");
		Click("PauseMute");
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(1, PlayerPrefs.GetInt("Mute"));
	}

	[Fact]
	public void ASkinIsChosenAndWornWithItsWorld()
	{
		// Setting the skin's key to 1 before Launch makes skin 10 available for selection.
		PlayerPrefs.SetInt("JellySkin_10", 1);
		Launch();
		Click("JellySkin_10");
		Wait(Host.FrameTime);
		Assert.True(Find("JellySkin_10").transform.localScale.x > 1.7f);
		Assert.True(Find("JellySkin_10").GetComponent<ButtonScript>().anim.GetBool("Select"));
		Assert.Equal("Jelly 10", Text("SkinName"));
		Assert.Contains("Sound: Select 10", Log);
		Assert.False(Find("JellySkin_01").GetComponent<ButtonScript>().anim.GetBool("UnSelected"));
		Click("Submit");
		// The saved skin is zero-based: button JellySkin_10 stores 9, and Colors[9] is the
		// matching colour below.
		Assert.Equal(9, PlayerPrefs.GetInt("Skin"));
		Assert.Equal((int)AwesomeGenerator.Worlds.Noir, PlayerPrefs.GetInt("World"));
		var worn = Player.transform.Cast<Transform>().Single(t => t.name.StartsWith("Skin "));
		Assert.Equal("Skin 10(Clone)", worn.name);
		Assert.Same(worn.GetComponent<Animator>(), Player.anim);
		Assert.Equal(Player.GetComponent<SkinChanger>().Colors[9], Get<ParticleSystem>("RunParticle").startColor);
		Assert.Same(Resources.Load<Material>("Worlds/World Noir/Materials/Floor"), Find("Start").transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial);
		Click("ShowUnlocked");
		Assert.Equal("2/40", Text("Unlocked"));
	}

	[Fact]
	public void ADrawSpends100CoinsForARandomSkin()
	{
		PlayerPrefs.SetInt("Coins", 150);
		Launch();
		Click("Draw");
		var draw = DrawScript.instance;
		// The drawn index maps to three numbers. An index of 0 shows "Jelly 14", saves Skin 13 and
		// puts "Skin 14(Clone)" on the player, and 150 coins minus the draw's 100 leaves 50.
		string won = draw.Unlockable[draw.random];
		Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt(won));
		Assert.Equal("Jelly " + (draw.random + 14), Text("DrawnName"));
		Assert.Equal(0.01f, Find(won).GetComponent<UISprite>().color.a);
		Assert.Equal(Find("New Jelly").transform, draw.shownJelly.transform.parent);
		Click("PlaySelected");
		Assert.Equal(draw.random + 13, PlayerPrefs.GetInt("Skin"));
		Assert.Contains(Player.transform.Cast<Transform>(), t => t.name == "Skin " + (draw.random + 14) + "(Clone)");
	}

	[Fact]
	public void ABuyIsUnpaidUntilTheStoreIsPaid()
	{
		Launch();
		string id = ShopController.instance.GetProductId(ShopController.ShopProductsEnum.jelly07);
		Click("JellySkin_20");
		Assert.Equal(ShopController.ShopProductsEnum.jelly07, ShopButton.instance.product);
		Click("Buy");
		// Without payment the first Buy grants nothing. IAPStore.Pay then marks the product as
		// paid, so the second Buy succeeds.
		Assert.False(PlayerPrefs.HasKey("JellySkin_20"));
		Assert.Contains("Purchase failed: unpaid", Log);
		IAPStore.Pay(id);
		Click("Buy");
		Assert.Equal(1, PlayerPrefs.GetInt("JellySkin_20"));
		Assert.Equal(1, PlayerPrefs.GetInt("Bought"));
		Assert.All(Find("JellySkin_20").GetComponent<ButtonScript>().mats, m => Assert.Equal("Shown", m.sharedMaterial.name));
	}

	[Fact]
	public void AFinishedVideoOpensTheReward()
	{
		Launch();
		Click("BTN_Video");
		Assert.Contains("AdColony video played", Log);
		Assert.True(Find("Reward"));
		Click("RewardOk");
		Assert.False(Find("Reward"));
		var admob = Find("Plugins").GetComponent<AdmobController>();
		admob.PlayInterstitial();
		Assert.True(admob.isInterstitialAvilable);
		// Counts the handlers on the three events, so a reload through PauseReload must leave no
		// extra subscriptions behind.
		int Handlers() => Plugins.OnVideoFinished.GetInvocationList().Length + FacebookController.ScreenshotTaken.GetInvocationList().Length + MoreGamesController.instance.OnMoreGamesDownloaded.GetInvocationList().Length;
		int handlers = Handlers();
		Click("Play");
		Click("Pause");
		Click("PauseReload");
		Assert.Equal(handlers, Handlers());
	}

	[Fact]
	public void LoggingInFillsTheFriendsLeaderboard()
	{
		FacebookServer.AddScore("2", "Ann", 500);
		FacebookServer.AddScore("3", "Bob", 900);
		Play();
		Die();
		Assert.True(Find("MyScore"));
		Click("Login");
		Wait(0.1f);
		Assert.False(Find("MyScore"));
		Assert.False(Find("Login"));
		var rows = Find("Leaderboard").transform.Cast<Transform>().ToList();
		// Each row's first three children are labels read as name, rank and score, and the rows
		// are ordered by score: Bob's 900 ranks 1, Ann's 500 ranks 2.
		Assert.Equal(new[] { "Bob 1 900", "Ann 2 500" }, rows.Select(r => string.Join(" ", Enumerable.Range(0, 3).Select(i => r.GetChild(i).GetComponent<UILabel>().text))));
		Assert.Equal("3", rows[0].GetChild(3).GetComponent<UITexture>().mainTexture.name);
		Assert.Equal(PlayerPrefs.GetInt("Score"), FacebookServer.scores[FacebookServer.PlayerId].score);
		var board = Find("Leaderboard");
		// Turning the board off and on again rebuilds it, so the player's own score joins Bob and
		// Ann as a third row ranked 3.
		board.SetActive(false);
		board.SetActive(true);
		Wait(0.1f);
		Assert.Equal(new[] { "1", "2", "3" }, board.transform.Cast<Transform>().Select(r => r.GetChild(1).GetComponent<UILabel>().text));
	}

	[Fact]
	public void GameOverPhotographsTheBestScore()
	{
		Play();
		Die();
		Assert.Equal(PlayerPrefs.GetInt("Score").ToString(), Text("PhotoScore"));
		var shot = FacebookController.instance.sharetex;
		Assert.Equal(Screen.width, shot.width);
		Assert.Same(shot, Get<UITexture>("SharedTexture").mainTexture);
	}

	[Fact]
	public void TheLeaderboardShowsTheScoreSentAtGameOver()
	{
		Play();
		Die();
		Click("Reload");
		Click("BTN_Leaderboards");
		Assert.Contains("Leaderboard " + PluginsConfiguration.leaderboardID + ": Player " + PlayerPrefs.GetInt("Score"), Log);
	}

	[Fact]
	public void TheMoreGamesButtonOpensTheFeedsGame()
	{
		Launch();
		Wait(0.1f);
		Assert.Equal("icon.png", Get<UITexture>("BTN_MoreGames").mainTexture.name);
		Assert.Equal(8, Get<UITexture>("BTN_MoreGames").mainTexture.width);
		Click("BTN_MoreGames");
		Assert.Contains("OpenURL: market://details?id=com.example.moregame", Log);
	}

	[Fact]
	public void TheRatePromptOpensTheStore()
	{
		Play();
		Die();
		// The first game over alone sets Rated to 1 before the prompt is used.
		Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
		Click("Rate");
		Assert.Contains("OpenURL: " + Object.FindObjectsOfType<RateGame>()[0].url, Log);
	}

	[Fact]
	public void NotificationsAreScheduledAndCancelled()
	{
		Launch();
		Click("Notify");
		Assert.Single(ELANManager.scheduled);
		Click("CancelNotify");
		Assert.Empty(ELANManager.scheduled);
	}

	[Fact]
	public void AnalyticsSessionHasTheDeviceAsUser()
	{
		Launch();
		Assert.Equal(PluginsConfiguration.flurryAppID, FlurryAnalytics.apiKey);
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, FlurryAnalytics.userId);
		// Passing true starts a timed event, and EndEvent removes it again, leaving only the plain
		// event record.
		FlurryController.LogEvent("Shop", true);
		FlurryController.EndEvent("Shop");
		Assert.Contains("Shop", FlurryAnalytics.events);
		Assert.Empty(FlurryAnalytics.timedEvents);
	}

	[Fact]
	public void ALinkUnlocksItsSkin()
	{
		Launch();
		Click("JellySkin_05");
		Click("Link");
		Assert.Contains("OpenURL: https://example.com/jelly/5", Log);
		Assert.Equal(1, PlayerPrefs.GetInt("JellySkin_05"));
		Assert.Equal(0.01f, Get<UISprite>("JellySkin_05").color.a);
	}

	[Fact]
	public void ScreenHelpersFollowTimeCornersAndPrefs()
	{
		PlayerPrefs.SetInt("Score", 12);
		Launch();
		Wait(1);
		// The background scrolls at 0.125 of fixed time, so about 1 second gives an offset near
		// 0.125, compared to 4 decimal places.
		Assert.Equal(Time.fixedTime * 0.125f, Get<MeshRenderer>("Background").sharedMaterial.mainTextureOffset.x, 4);
		var rect = Get<Camera>("ViewportCamera").rect;
		// The rect values are rounded to 3 decimals before being compared, which absorbs float
		// error.
		Assert.Equal(new[] { 0.05f, 0.6f, 0.225f, 0.3f }, new[] { rect.x, rect.y, rect.width, rect.height }.Select(v => (float)System.Math.Round(v, 3)));
		Assert.Equal("Money: " + PlayerPrefs.GetInt("Coins") + "\nHigh Score: 12", Get<UnityEngine.UI.Text>("Stats").text);
	}
}
