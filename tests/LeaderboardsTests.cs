/*
 * Tests the leaderboard flow against an in-process LeaderboardServer. Other players join and
 * report scores straight through the server. Login builds the start scene's components by hand and
 * lets the loading scene's call log the player in. Each test then drives engine frames and seconds
 * through Host and checks the controller, PlayerPrefs and the built UI. The server's board list,
 * board length and offline flag are static and shared with the game, so the constructor resets
 * them. EndBoard waits in real time for a short board to run out, and Shown reads the laid-out
 * list back as one string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using VelraDor;
using VelraDor.UI;
using Xunit;

public class LeaderboardsTests : EngineTest
{
	/// <summary>
	/// Used only to act as other players; the player's own calls reach the same static server state
	/// through the game code.
	/// </summary>
	readonly LeaderboardServer server = new LeaderboardServer();
	/// <summary>
	/// Nine bare sprites, told apart by identity: 0-2 are the tier cars, 3-5 the active tier icons
	/// and 6-8 the inactive ones, matching the Skip/Take slices in Login.
	/// </summary>
	readonly Sprite[] sprites = new Sprite[9];
	GameObject screen, info, holder, namePopup, layout, completed, grid;
	LeaderboardEntriesTierPanel panel;
	RewardClaimer claimer;
	StartScreenKeysManager keys;
	ScrollRect scroll;
	Text place, advance, boardTitle, infoTitle;
	/// <summary>
	/// Places text of each reward row on the tier card; Login fills the array while building the
	/// rows.
	/// </summary>
	Text[] rows = new Text[3];
	Image[] icons = new Image[3];
	Image car, infoCar;

	public LeaderboardsTests()
	{
		// Custom leaderboards are switched on in remote config before any scene reads it.
		Remote("{\"CustomLeaderboardsEnabled\": true}");
		LeaderboardServer.Clear();
		LeaderboardServer.BoardSeconds = 3600;
		LeaderboardServer.Offline = false;
		// The true flag lets Activator use a non-public constructor, giving distinct sprite
		// objects that Assert.Same can compare.
		for (int i = 0; i < sprites.Length; i++)
			sprites[i] = (Sprite)Activator.CreateInstance(typeof(Sprite), true);
	}

	/// <summary>
	/// Each component gets its own child object named after its type; false keeps the child's local
	/// transform instead of preserving world position.
	/// </summary>
	static T Add<T>(GameObject parent) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Covers places min through max inclusive, so R(6, 20, 50, false) pays 50 to every place from
	/// 6 to 20.
	/// </summary>
	static RewardManager.Reward R(int min, int max, int cash, bool car)
	{
		return new RewardManager.Reward().With("minPlaceWithThisReward", min).With("maxPlaceWithThisReward", max).With("cashValue", cash).With("unlocksCar", car);
	}

	/// <summary>
	/// Tiers 0 and 2 pay 1000/500/100 over places 1/2-5/6-20; tier 1 pays 2000/400/50 over
	/// 1-2/3-5/6-20, which the second board in the entries test shows.
	/// </summary>
	static List<RewardManager.LeaderboardRewardsDefinition> Definitions()
	{
		return Enumerable.Range(0, 3).Select(t => new RewardManager.LeaderboardRewardsDefinition { leaderboardType = LeaderboardType.REGION_TIER, tier = t,
			rewards = t == 1 ? new List<RewardManager.Reward> { R(1, 2, 2000, true), R(3, 5, 400, false), R(6, 20, 50, false) }
				: new List<RewardManager.Reward> { R(1, 1, 1000, true), R(2, 5, 500, false), R(6, 20, 100, false) } }).ToList();
	}

	static LeaderboardController Controller { get { return LeaderboardsManager.Controller; } }
	static string BoardId { get { return PlayerPrefs.GetString("CRIMSON_LEADERBOARD_ID"); } }
	static string PlayerId { get { return LeaderboardsManager.LeaderboardUserManager.GetPlayerID(); } }

	/// <summary>Another player joins a board through the server and reports a score.</summary>
	LeaderboardInfo Join(string id, int score, string board = "REGION_TIER1")
	{
		// This only works if the server runs its callbacks synchronously; otherwise joined would
		// still be null when ReportScore reads it.
		LeaderboardInfo joined = null;
		// The tests show tier index n joining board REGION_TIER(n+1), so the default is the first
		// tier's board.
		server.JoinLeaderboard("RacingGame", id, board, r => joined = r.value);
		server.ReportScore(joined.leaderboardID, id, score, r => { });
		return joined;
	}

	/// <summary>The start scene with the leaderboard screen, tier panel, tier card and reward popup, logged in by the loading scene's call.</summary>
	void Login(int tier = 0)
	{
		// The starting tier is seeded before the scene is activated, so the game reads it on its
		// first start.
		PlayerPrefs.SetInt("CRIMSON_LEADERBOARD_CURRENT_TIER_REGION_TIER", tier);
		// The root stays inactive while every serialized field is set through With, so nothing
		// wakes with empty references until SetActive(true) further down.
		var root = Scene.Inactive("StartScene");
		var names = new[] { "Bronze", "Silver", "Gold" };
		// Tier i uses car sprite i, red for board titles and blue for tier cards, as the tier
		// panel test checks.
		root.AddComponent<LeaderboardsManager>().With("tiers", names.Select((n, i) => new LeaderboardsManager.Tier { name = n, color = Color.red, cardColor = Color.blue, car = sprites[i] }).ToArray());
		root.AddComponent<RewardManager>().With("rewardsDefinitions", Definitions());
		keys = root.AddComponent<StartScreenKeysManager>();

		// The green highlight is how Shown and the tests recognise the player's own row.
		var entry = new GameObject("Entry").AddComponent<LeaderboardEntryItem>().With("highlightedColor", Color.green);
		entry.With("positionAndNickText", Add<Text>(entry.gameObject)).With("scoreText", Add<Text>(entry.gameObject));
		var separator = new GameObject("Separator").AddComponent<LeaderboardEntriesSeparator>();
		separator.With("reward", Add<Text>(separator.gameObject)).With("car", Add<Image>(separator.gameObject));

		var board = Add<LeaderboardVisualManager>(root);
		screen = board.gameObject;
		var entries = Add<LeaderboardEntriesManager>(screen);
		scroll = entries.gameObject.AddComponent<ScrollRect>();
		// Entries are expected to be instantiated under this object; Shown walks its children.
		layout = Add<VerticalLayoutGroup>(entries.gameObject).gameObject;
		namePopup = Scene.Inactive("ChangeName");
		board.With("entriesManager", entries);

		var card = Add<TierInfoVisualManager>(root);
		info = card.gameObject;
		completed = new GameObject("Completed");
		grid = new GameObject("Grid");
		// One reward element per row; each row's places text is stored into rows[i] inside the
		// loop.
		var rewards = rows.Select((r, i) => Add<TierRewardElement>(info)).ToList();
		for (int i = 0; i < rows.Length; i++)
			rewards[i].With("places", rows[i] = Add<Text>(info)).With("reward", Add<Text>(info));
		card.With("tierTitle", infoTitle = Add<Text>(info)).With("tierTitleStars", new[] { Add<Image>(info) }).With("car", infoCar = Add<Image>(info))
			.With("checkmark", new GameObject()).With("completed", completed).With("tierGrid", grid).With("tierRewards", rewards);

		panel = Add<LeaderboardEntriesTierPanel>(root);
		for (int i = 0; i < icons.Length; i++)
			icons[i] = Add<Image>(panel.gameObject);
		// The same icon array serves as both tiers and tierIcons.
		panel.With("leaderboardsScreen", board).With("tiersScreen", card).With("tiers", icons).With("tierIcons", icons)
			.With("tierActiveSprites", sprites.Skip(3).Take(3).ToArray()).With("tierInActiveSprites", sprites.Skip(6).ToArray()).With("selection", Add<Image>(root).rectTransform);
		entries.With("entryPrefab", entry.gameObject).With("separatorPrefab", separator.gameObject).With("scrollRect", scroll).With("changeNamePopup", namePopup)
			.With("tierPanel", panel).With("tierTitle", boardTitle = Add<Text>(screen)).With("tierTitleStars", new Image[0]);

		// The popup holder starts hidden; it appears when a finished board has a reward waiting to
		// be claimed.
		claimer = Add<RewardClaimer>(root);
		holder = new GameObject("Popup");
		holder.SetActive(false);
		claimer.With("holder", holder).With("placeText", place = Add<Text>(holder)).With("rewardText", Add<Text>(holder)).With("tierAdvanceText", advance = Add<Text>(holder))
			.With("carImage", car = Add<Image>(holder)).With("startScreenKeysManager", keys).With("popUpRect", Add<Image>(holder).rectTransform)
			.With("youWonRect", Add<Image>(holder).rectTransform).With("placementRect", Add<Image>(holder).rectTransform);

		root.AddComponent<CascadeInternetRequests>();
		root.SetActive(true);
		// One frame lets the components start before the loading call logs in; the four frames
		// after it let the login and first refresh complete.
		Host.Frame();
		root.GetComponent<CascadeInternetRequests>().LoginToRankingInstant();
		Host.Frames(4);
	}

	/// <summary>Waits out the short board the player joined, then lets the refresher run once.</summary>
	static void EndBoard()
	{
		// Sleeps the board's full length in real time, since Host.Seconds only advances engine
		// time. It then restores the one-hour length so boards created from here on last, and
		// gives the refresher five seconds to notice the ended board.
		Thread.Sleep((int)(LeaderboardServer.BoardSeconds * 1000));
		LeaderboardServer.BoardSeconds = 3600;
		Host.Seconds(5);
	}

	/// <summary>The shown list in order: rows as their score, "(you)" where highlighted, separators as their reward in brackets.</summary>
	string Shown()
	{
		// Inactive children are skipped. With a 1000 bracket, a row of 60 and the player's row of
		// 0 this yields "[&   1 000] | 60 | 0 (you)".
		return string.Join(" | ", Enumerable.Range(0, layout.transform.childCount).Select(i => layout.transform.GetChild(i).gameObject).Where(c => c.activeSelf)
			.Select(c => c.GetComponent<LeaderboardEntriesSeparator>() != null ? "[" + c.GetComponentInChildren<Text>().text + "]"
				: ((Text)c.GetComponent<LeaderboardEntryItem>().Get("scoreText")).text + (c.GetComponentInChildren<Text>().color.Equals(Color.green) ? " (you)" : "")));
	}

	[Fact]
	public void LoginJoinsTheFirstTierBoardAndADroppedBoardIsReplaced()
	{
		// The player logs in after a (50) and b (30), so with a score of 0 they are third and b,
		// the row just above, is the opponent.
		var joined = Join("a", 50);
		Join("b", 30);
		Login();
		Assert.Equal(joined.leaderboardID, BoardId);
		Assert.Equal(new[] { "a", "b", PlayerId }, Controller.GetLeaderboardEntries().Select(e => e.userID));
		Assert.Equal(3, Controller.GetPlayerLeaderboardEntry().position);
		Assert.Equal("b", Controller.GetOpponentLeaderboardEntry().userID);

		// After the server is wiped, the first five seconds clear the stored board id and the next
		// five join a fresh board that holds only the player.
		LeaderboardServer.Clear();
		Host.Seconds(5);
		Assert.Equal("", BoardId);
		Host.Seconds(5);
		Assert.NotEqual(joined.leaderboardID, BoardId);
		Assert.Equal(new[] { PlayerId }, Controller.GetLeaderboardEntries().Select(e => e.userID));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ReportScoreSavesBetterScoresTiesFirstAndFoldsAFailedOneIn()
	{
		Join("a", 50);
		Login();
		// 40 against a's 50 puts the player second; matching 50 then ranks them first, so a tie
		// goes to the player.
		Controller.ReportScore(40);
		Assert.Equal(2, Controller.GetPlayerLeaderboardEntry().position);
		Controller.ReportScore(50);
		Assert.Equal(1, Controller.GetPlayerLeaderboardEntry().position);
		Assert.Equal("a", Controller.GetOpponentLeaderboardEntry().userID);

		// While offline the report fails, and the unsaved 70 is kept; five seconds back online the
		// controller shows 70.
		LeaderboardServer.Offline = true;
		Controller.ReportScore(70);
		Assert.Equal(70, Controller.NotSavedValueInLeaderboard);
		LeaderboardServer.Offline = false;
		Host.Seconds(5);
		Assert.Equal(70, Controller.GetPlayerLeaderboardEntry().score);
		// Another joiner at this point still reads 50 for the player from the server.
		Assert.Equal(50, Join("c", 0).entries.Find(e => e.userID == PlayerId).score);
	}

	[Fact]
	public void EntriesShowRowsSeparatorsAndCentreThePlayer()
	{
		// A two-second board lets EndBoard finish it quickly later in the test.
		LeaderboardServer.BoardSeconds = 2;
		for (int i = 1; i <= 6; i++)
			Join("p" + i, 70 - 10 * i);
		Login();
		var children = Enumerable.Range(0, layout.transform.childCount).Select(i => layout.transform.GetChild(i).gameObject).ToList();
		// Seven rows plus three bracket separators make ten children.
		Assert.Equal(10, children.Count);
		var separators = children.Select(c => c.GetComponent<LeaderboardEntriesSeparator>()).ToList();
		// Separators open the brackets at place 1 (child 0), place 2 (child 2) and place 6 (child
		// 7); p1 is child 1 and the player is child 9.
		Assert.Equal(new[] { 0, 2, 7 }, Enumerable.Range(0, 10).Where(i => separators[i] != null));
		Assert.Equal(new[] { "&   1 000", "&   500", "&   100" }, new[] { 0, 2, 7 }.Select(i => children[i].GetComponentInChildren<Text>().text));
		// Only the first bracket unlocks a car, so it shows tier 0's car and the second bracket's
		// image stays inactive.
		Assert.Same(sprites[0], children[0].GetComponentInChildren<Image>(true).sprite);
		Assert.False(children[2].GetComponentInChildren<Image>(true).gameObject.activeSelf);

		Assert.Equal("   <size=75>1.</size> <size=85>Player p1</size>", children[1].GetComponentInChildren<Text>().text);
		// Other players' rows are not clickable; clicking the player's own row opens the name
		// popup.
		Assert.False(children[1].GetComponent<Button>().enabled);
		var player = children[9];
		Assert.Equal(Color.green, player.GetComponentInChildren<Text>().color);
		player.GetComponent<Button>().onClick.Invoke();
		Assert.True(namePopup.activeSelf);
		// The player is child 9 of 10, so the target is 1 - 9/10 = 0.1, mapped onto the -0.1..1.1
		// range: -0.1 + 1.2 * 0.1 = 0.02.
		Assert.Equal(Mathf.Lerp(-0.1f, 1.1f, 0.1f), scroll.verticalNormalizedPosition, 4);

		var item = player.GetComponent<LeaderboardEntryItem>();
		// The first argument is the place, and large places are shortened: 12345 shows as 12K+ and
		// 2500000 as 2M+.
		item.SetValues(12345, "x", 1, false);
		Assert.Contains(">12K+.<", item.GetComponentInChildren<Text>().text);
		item.SetValues(2500000, "x", 1, false);
		Assert.Contains(">2M+.<", item.GetComponentInChildren<Text>().text);

		// p7 on 5 goes in above the player, so after the refresh the list has eleven children and
		// the player is child 10.
		Join("p7", 5);
		Host.Seconds(5);
		Assert.Equal("[&   1 000] | 60 | [&   500] | 50 | 40 | 30 | 20 | [&   100] | 10 | 5 | 0 (you)", Shown());
		Assert.Equal(Mathf.Lerp(-0.1f, 1.1f, 1 - 10f / 11), scroll.verticalNormalizedPosition, 4);

		// Scoring 100 wins the first board, so after it ends the player moves to tier 1 and joins
		// REGION_TIER2. q1 to q4 then join it scoring 40 down to 10, ahead of the player's 0.
		Controller.ReportScore(100);
		EndBoard();
		for (int i = 1; i <= 4; i++)
			Join("q" + i, 50 - 10 * i, "REGION_TIER2");
		Host.Seconds(5);
		Assert.Equal("[&   2 000] | 40 | 30 | [&   400] | 20 | 10 | 0 (you)", Shown());
		Assert.Equal(Mathf.Lerp(-0.1f, 1.1f, 1 - 7f / 12), scroll.verticalNormalizedPosition, 4);
	}

	[Fact]
	public void RewardManagerGivesBracketsByPlaceAndTheirEdges()
	{
		var rewards = new GameObject().AddComponent<RewardManager>().With("rewardsDefinitions", Definitions());
		// Places 2 and 5 share the 500 bracket, and place 99 falls past the last bracket yet still
		// gets 100.
		Assert.Equal(new[] { 1000, 500, 500, 100, 100 }, new[] { 1, 2, 5, 6, 99 }.Select(p => rewards.GetReward(p, LeaderboardType.REGION_TIER, 0).GetCashValue()));
		// An edge is the first place of a bracket: 1, 2 and 6 get a reward, while 5 and 7 get
		// none.
		Assert.Equal(new[] { true, true, false, true, false }, new[] { 1, 2, 5, 6, 7 }.Select(p => rewards.GetRewardIfEdgePosition(p, LeaderboardType.REGION_TIER, 0) != null));
		// Tier 5 has no definition, so null is returned and a message is logged.
		Assert.Null(rewards.GetReward(1, LeaderboardType.REGION_TIER, 5));
		Assert.Contains("rewardsDefinition not found", Log);
	}

	[Fact]
	public void AnEndedBoardAdvancesTheTierAndItsRewardIsClaimedOnceTheClaimGoesThrough()
	{
		// The player beats a 20 to 10 on a half-second board. The board ends while the server is
		// offline, so the tier advance waits until the server is back.
		LeaderboardServer.BoardSeconds = 0.5;
		Login();
		Join("a", 10);
		Controller.ReportScore(20);
		LeaderboardServer.Offline = true;
		EndBoard();
		Host.Seconds(5);
		LeaderboardServer.Offline = false;
		Host.Seconds(5);
		// Winning tier 0 moves the player to tier 1 and records tier 0 as completed.
		Assert.Equal(new[] { 1, 0 }, new[] { Controller.CurrentTier, Controller.CompletedTiers });
		Assert.True(Controller.DidAdvance);
		// A tier-2 joiner landing on the player's board id shows the player moved to the
		// REGION_TIER2 board.
		Assert.Equal(Join("b", 0, "REGION_TIER2").leaderboardID, BoardId);
		Assert.True(holder.activeSelf);
		// Start screen keys stay blocked while the reward popup is open.
		Assert.True((bool)keys.Get("blocked"));
		Assert.Equal("You had <b><size=120>1st</size></b> place in\n Bronze!", place.text);
		Assert.Contains("SILVER", advance.text);
		Assert.Same(sprites[0], car.sprite);

		// A claim made offline closes the popup and unblocks the keys. Back online, the popup
		// returns within a frame, and the next claim credits the 1000 cash and closes it within
		// three frames.
		LeaderboardServer.Offline = true;
		claimer.OnClaimedRewardButtonClick();
		Assert.False(holder.activeSelf);
		Assert.False((bool)keys.Get("blocked"));
		LeaderboardServer.Offline = false;
		Host.Frame();
		Assert.True(holder.activeSelf);
		claimer.OnClaimedRewardButtonClick();
		Assert.Equal(1000, PlayerPrefs.GetInt("TOTAL_CASH"));
		Host.Frames(3);
		Assert.False(holder.activeSelf);
		Assert.False((bool)keys.Get("blocked"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AdvancingAtTheTopTierStaysThereAndNamesNoNextTier()
	{
		LeaderboardServer.BoardSeconds = 0.5;
		// At the top tier the player is alone on the board and ends first. They stay at tier 2,
		// completed tiers becomes 2, and no next tier is named.
		Login(2);
		EndBoard();
		Assert.Equal(new[] { 2, 2 }, new[] { Controller.CurrentTier, Controller.CompletedTiers });
		Assert.Equal(Join("b", 0, "REGION_TIER3").leaderboardID, BoardId);
		Assert.True(holder.activeSelf);
		Assert.Equal("", advance.text);
	}

	[Fact]
	public void TierPanelShowsReachedTiersTheBoardAndOtherTiersCards()
	{
		Login(1);
		// At tier 1, icons 0 and 1 use active sprites 3 and 4 and icon 2 uses inactive sprite 8.
		Assert.Equal(new[] { sprites[3], sprites[4], sprites[8] }, icons.Select(i => i.sprite));
		Assert.Equal("Silver", boardTitle.text);
		Assert.Equal(Color.red, boardTitle.color);

		// A tier other than the current one swaps the board screen for that tier's card. Its rows
		// list each bracket's places, and the reward grid shows because tier 2 is not yet reached.
		panel.ButtonTier(2);
		Assert.False(screen.activeSelf);
		Assert.True(info.activeSelf);
		Assert.Equal("Gold", infoTitle.text);
		Assert.Equal(Color.blue, infoTitle.color);
		Assert.Same(sprites[2], infoCar.sprite);
		Assert.Equal(new[] { "1-1 PLACES", "2-5 PLACES", "6-20 PLACES" }, rows.Select(r => r.text));
		Assert.True(grid.activeSelf);

		// Tier 0 is below the current tier, so its card shows the completed mark instead of the
		// reward grid; choosing the current tier returns to the board.
		panel.ButtonTier(0);
		Assert.True(completed.activeSelf);
		Assert.False(grid.activeSelf);
		panel.ButtonTier(1);
		Assert.True(screen.activeSelf);
		Assert.False(info.activeSelf);
		Assert.Empty(Host.Exceptions);
	}
}
