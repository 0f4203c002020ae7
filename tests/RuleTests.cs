/*
 * xUnit tests that drive the game through GameTest helpers and check its rules from outside. Each
 * test may seed PlayerPrefs first, since several do so before Play or Launch. It then advances
 * simulated time with Wait, acts through Tap, Click, Die or Host calls, and asserts on scene
 * objects, physics values, stored prefs and the Log text. The static FacebookServer and IAPStore
 * members record outgoing requests and supply store answers, so tests can inspect or script them.
 */
using System.Linq;
using Facebook.Unity;
using Prime31;
using UnityEngine;
using Xunit;

// The rules, branches and error paths beneath what a player does.
public class ControlTests : GameTest
{
	[Fact]
	public void ACeilingHangsWithGravityFlippedAndATapDrops()
	{
		Play();
		var at = Player.transform.position;
		// The box sits 15 ahead of and 2 above the player's position, so the run carries the
		// player beneath it.
		Box(at.x + 15, at.y + 2, 40, 1);
		Wait(0.1f);
		Tap();
		Wait(0.5f);
		Assert.Equal(MovementV2.states.hanging, Player.playerState);
		// Hanging shows up as global gravity turned to +10; the next tap must both change state
		// and restore -10.
		Assert.Equal(10, Physics2D.gravity.y);
		Assert.Contains("Sound: Stick", Log);
		Tap();
		Assert.Equal(MovementV2.states.falling, Player.playerState);
		Assert.Equal(-10, Physics2D.gravity.y);
		Wait(0.5f);
		// The extra half second gives the fall time to reach the floor.
		Assert.True(Player.collideFloor);
	}

	[Fact]
	public void AtAWallTheJellySlidesSlowlyAndJumpsAwayFromIt()
	{
		Play();
		var at = Player.transform.position;
		Box(at.x + 2, at.y + 4, 1, 10);
		Wait(0.5f);
		Assert.Equal(MovementV2.states.wallSlide, Player.playerState);
		// Sliding down the wall leaves no horizontal speed.
		Assert.Equal(0, Body.velocity.x);
		Tap();
		Wait(0.05f);
		Assert.True(Body.velocity.y > 0);
		Wait(0.55f);
		// About 0.6 s after the wall jump the player is back on the wall's right side, off the
		// floor and descending, at normal gravity scale.
		Assert.True(Player.collideRight && !Player.collideFloor && Body.velocity.y < 0);
		Assert.Equal(1, Body.gravityScale);
		var wall = Player.transform.position.x;
		Tap();
		Wait(0.1f);
		Assert.True(Body.velocity.x < 0);
		// The jump must carry the player more than 0.5 units left of where it clung within 0.1 s.
		Assert.True(Player.transform.position.x < wall - 0.5f);
	}

	[Fact]
	public void SpeedIsCappedAt20()
	{
		Play();
		// (30, 30) has a magnitude of about 42.4, so one frame must bring it to 20 or less; 0.001
		// allows for float rounding.
		Body.velocity = new Vector2(30, 30);
		Wait(Host.FrameTime);
		Assert.InRange(Body.velocity.magnitude, 0, 20.001f);
	}
}

public class TrackTests : GameTest
{
	[Fact]
	public void WithNoFreeMatchingSegmentTheTrackIsNotExtended()
	{
		Play();
		// Giving every segment enter 7 leaves no segment that matches. The prefab identity and all
		// segment positions are then compared after two seconds.
		foreach (var segment in GameObject.FindGameObjectsWithTag("Segment")) segment.GetComponent<AwesomeRandomizer>().enter = 7;
		var last = AwesomeGenerator.instance.currentPrefab;
		var positions = GameObject.FindGameObjectsWithTag("Segment").Select(s => s.transform.position).ToList();
		Wait(2);
		Assert.Same(last, AwesomeGenerator.instance.currentPrefab);
		Assert.Equal(positions, GameObject.FindGameObjectsWithTag("Segment").Select(s => s.transform.position));
	}

	[Fact]
	public void TheStartPieceStaysUnderThePlayerWhateverTheSeed()
	{
		// Eight seeds, 0 to 7, each restart the host. Start must stay at x = -18, and the player
		// at y = -2.5 to two decimals.
		for (int seed = 0; seed < 8; seed++)
		{
			UnityEngine.Random.InitState(seed);
			Host.Start();
			Wait(1);
			Assert.Equal(-18, Find("Start").transform.position.x);
			Assert.Equal(-2.5f, Player.transform.position.y, 2);
		}
	}

	[Fact]
	public void SpikeSetsComeAt60_25_10_5AndNotWhileAListIsEmpty()
	{
		Launch();
		var segment = Find("Segment 1").GetComponent<AwesomeRandomizer>();
		// Instantiated copies get "(Clone)" appended, so counting those names counts placed spike
		// sets.
		int Count(string tag) => Object.FindObjectsOfType<Transform>().Count(t => t.name == tag + "(Clone)");
		for (int i = 0; i < 1000; i++) segment.PlaceSpike();
		// Over 1000 calls the expected counts are 600, 250, 100 and 50. The ranges allow ±50, ±40,
		// ±30 and ±20.
		Assert.InRange(Count("SpikesEasy"), 550, 650);
		Assert.InRange(Count("SpikesMedium"), 210, 290);
		Assert.InRange(Count("SpikesHard"), 70, 130);
		Assert.InRange(Count("SpikesPrzejebane"), 30, 70);
		segment.spikeSetsHard.Clear();
		// Once that one list is cleared, the total Transform count must not grow over twenty
		// calls, so none of them places anything.
		int placed = Object.FindObjectsOfType<Transform>().Length;
		for (int i = 0; i < 20; i++) segment.PlaceSpike();
		Assert.Equal(placed, Object.FindObjectsOfType<Transform>().Length);
	}

	[Fact]
	public void CoinsCountDoubleWithJellySkin03()
	{
		PlayerPrefs.SetInt("JellySkin_03", 1);
		Launch();
		var coin = Object.FindObjectsOfType<CollectableScript>().First(c => c.name == "Coin(Clone)");
		// The player is moved next to the first coin clone, offset by 1 in x and z. Two frames
		// give the pickup time to register.
		Player.transform.position = coin.transform.position - new Vector3(1, 0, 1);
		Wait(Host.FrameTime * 2);
		Assert.Equal(2, PlayerPrefs.GetInt("Coins"));
		// A single coin adds 2 both to the stored total and to the run counter.
		Assert.Equal(2, Player.coinCountter);
	}
}

public class GameOverTests : GameTest
{
	[Fact]
	public void WithoutANewRecordTheBestStaysAndTheRecordItemsHide()
	{
		// A stored best of 1000 is set before the run, so a short run cannot beat it.
		PlayerPrefs.SetInt("Score", 1000);
		Play();
		Wait(1);
		Die();
		Assert.Equal(1000, PlayerPrefs.GetInt("Score"));
		Assert.Equal("1000", Text("HighScoreLabel"));
		Assert.NotEqual("1000", Text("Score"));
		Assert.Contains("Sound: Dead", Log);
		Assert.DoesNotContain("Sound: Celebration", Log);
		Assert.False(Find("ICO_NewHighscore"));
		Assert.False(Find("BTN_Share Android"));
	}

	[Fact]
	public void TheRatePromptShowsOnceEver()
	{
		Play();
		Die();
		Assert.True(Find("RatePopup"));
		// The test hides the popup itself, so its absence after the second death comes from the
		// game.
		Find("RatePopup").SetActive(false);
		Click("Restart");
		Die();
		Assert.False(Find("RatePopup"));
	}

	[Fact]
	public void AFailedDownloadShowsThePlaceholdersAgain()
	{
		Play();
		Die();
		// Hiding the placeholders first means the check below proves they were reactivated after
		// the failed login.
		foreach (var name in new[] { "MyScore", "DefaultScore", "AltDefaultScore", "DFS", "ADFS" }) Find(name).SetActive(false);
		FacebookServer.unreachable = true;
		Click("Login");
		Wait(0.1f);
		Assert.All(new[] { "MyScore", "DefaultScore", "AltDefaultScore", "DFS", "ADFS", "Login" }, name => Assert.True(Find(name)));
		// No leaderboard rows may be created from a failed download.
		Assert.DoesNotContain(Find("Leaderboard").transform.Cast<Transform>(), t => t.name == "Row(Clone)");
	}

	[Fact]
	public void InviteSendsARequestAndShareShowsAndPostsThePicture()
	{
		Play();
		Die();
		Click("Invite");
		Wait(0.1f);
		Assert.Single(FacebookServer.requests);
		Click("BTN_Share Android");
		Wait(0.1f);
		// Exactly one photo must be posted. Its message carries the stored best score, and its
		// first four image bytes must match a fixed header.
		var photo = Assert.Single(FacebookServer.photos);
		Assert.Equal("My best score: " + PlayerPrefs.GetInt("Score"), photo["message"]);
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, ((byte[])photo["image"]).Take(4));
		Assert.Same(FacebookController.instance.sharetex, Get<UITexture>("SharedTexture").mainTexture);
	}
}

public class MenuTests : GameTest
{
	[Fact]
	public void RestartStartsANewRunWithoutTheMenu()
	{
		Play();
		Die();
		// Restart must set both started flags, hide Menu and "99 - Static", show Game and remove
		// the restart key.
		Click("Restart");
		Assert.True(InputScript.started);
		Assert.True(AwesomeGenerator.instance.started);
		Assert.False(Find("Menu"));
		Assert.False(Find("99 - Static"));
		Assert.True(Find("Game"));
		Assert.False(PlayerPrefs.HasKey("restart"));
		Click("Pause");
		// Restarting from pause must return timeScale to 1 within one frame.
		GameManager.instance.Restart();
		Wait(Host.FrameTime);
		Assert.Equal(1, Time.timeScale);
		AssertNoExceptions();
	}

	[Fact]
	public void EscapeOpensTheQuitPromptBeforeARunAndReloadsDuringOne()
	{
		Play();
		// The first Escape, during a run, reloads to the menu. The second, at the menu, opens the
		// quit prompt and hides Play.
		Host.Escape();
		Wait(Host.FrameTime);
		Assert.False(InputScript.started);
		Assert.True(Find("Menu"));
		Host.Escape();
		Assert.True(Find("QuitPrompt"));
		Assert.False(Find("Play"));
		Click("QuitNo");
		Assert.True(Find("Play"));
		Host.Escape();
		Click("QuitYes");
		Assert.True(EngineHost.Quitted);
	}

	[Fact]
	public void MuteIsRememberedAcrossAReload()
	{
		Launch();
		// Mute is set before the run and has to survive a pause reload.
		Click("Mute");
		Click("Play");
		Click("Pause");
		Click("PauseReload");
		Assert.Equal(0, AudioListener.volume);
		Click("Mute");
		Assert.Equal(1, AudioListener.volume);
		// Unmuting stores 0 under Mute.
		Assert.Equal(0, PlayerPrefs.GetInt("Mute"));
	}

	[Fact]
	public void AReloadShowsAnInterstitialOnlyWithoutBought()
	{
		// Counts log lines, so each shown interstitial adds one.
		int Shown() => Log.Split('\n').Count(l => l.Contains("interstitial shown"));
		Play();
		Click("Pause");
		Click("PauseReload");
		Assert.Equal(1, Shown());
		// Showing it resets the Interstitial pref to 0.
		Assert.Equal(0, PlayerPrefs.GetInt("Interstitial"));
		PlayerPrefs.SetInt("Bought", 1);
		Click("Play");
		Click("Pause");
		Click("PauseReload");
		// With Bought set, a second reload leaves the count at 1.
		Assert.Equal(1, Shown());
	}

	[Fact]
	public void MoreGamesAreFetchedOnlyEveryFifthSession()
	{
		// Session 1 is not a fetch session, so neither the button nor the log line may appear.
		PlayerPrefs.SetInt("GameSession", 1);
		Launch();
		Wait(0.1f);
		Assert.False(Find("BTN_MoreGames"));
		Assert.DoesNotContain("Moar Games time", Log);
	}
}

public class ShopTests : GameTest
{
	[Fact]
	public void ALockedSkinShowsItsMessageAndItsWayToGetIt()
	{
		Launch();
		Click("JellySkin_07");
		// Skin 07 offers no Link, Buy or Submit and keeps the pending world Spring.
		Assert.False(Find("Link") || Find("Buy") || Find("Submit"));
		Assert.Equal(AwesomeGenerator.Worlds.Spring, AwesomeGenerator.instance.pendingWorld);
		Click("JellySkin_05");
		Assert.True(Find("Link") && !Find("Buy"));
		Assert.Equal("JellySkin_05", UnlockableManager.instance.urlreward);
		Click("JellySkin_20");
		Assert.True(Find("Buy") && !Find("Link"));
		Assert.Equal("Buy it or win it in a draw", Text("SkinMessage"));
		AssertNoExceptions();
	}

	[Fact]
	public void ADrawNeeds100Coins()
	{
		// One coin short of a draw leaves coins, the drawn name and the draw sound untouched.
		PlayerPrefs.SetInt("Coins", 99);
		Launch();
		Click("Draw");
		Assert.Equal(99, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("", Text("DrawnName"));
		Assert.DoesNotContain("Sound: Draw", Log);
	}

	[Fact]
	public void PricesAreAskedForTenTimesWhileTheStoreAnswersNothing()
	{
		Launch();
		// With no store answer, prices are asked for ten times. A reload after an offer adds one
		// more request, giving 11.
		Assert.Equal(10, IAPStore.productRequests);
		IAPStore.Offer(new IAPProduct { productId = ShopController.instance.GetProductId(ShopController.ShopProductsEnum.jelly07), price = "0.99", currencyCode = "USD" });
		Application.LoadLevel(0);
		Wait(Host.FrameTime * 2);
		Assert.Equal(11, IAPStore.productRequests);
		Click("JellySkin_20");
		// Price and currency code are shown joined by a space.
		Assert.Equal("0.99 USD", Text("Price"));
	}

	[Fact]
	public void PurchasesTheStoreListsAreConsumedAtStartAndOnRestore()
	{
		Launch();
		var shop = ShopController.instance;
		IAPStore.Offer(new IAPProduct { productId = shop.GetProductId(ShopController.ShopProductsEnum.jelly01), price = "0.99" });
		IAPStore.ListAsBought(shop.GetProductId(ShopController.ShopProductsEnum.jelly01));
		IAPStore.ListAsBought(shop.GetProductId(ShopController.ShopProductsEnum.jelly27));
		Application.LoadLevel(0);
		Wait(Host.FrameTime * 2);
		// The two listed purchases appear as JellySkin_14 and JellySkin_03 after the reload.
		Assert.Equal(1, PlayerPrefs.GetInt("JellySkin_14"));
		Assert.Equal(1, PlayerPrefs.GetInt("JellySkin_03"));
		PlayerPrefs.DeleteKey("JellySkin_14");
		Click("Restore");
		// Restore re-grants a skin whose pref was deleted.
		Assert.Equal(1, PlayerPrefs.GetInt("JellySkin_14"));
		Click("JellySkin_20");
		Click("Play");
		Die();
		PlayerPrefs.DeleteKey("JellySkin_03");
		Click("Restart");
		Wait(Host.FrameTime * 2);
		// A restart after death consumes listed purchases again and sets JellySkin_03 back.
		Assert.Equal(1, PlayerPrefs.GetInt("JellySkin_03"));
		AssertNoExceptions();
	}
}
