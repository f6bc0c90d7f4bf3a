/*
 * Drives the shop, ads, rate popup, push notifications, Facebook friends list and chat through a
 * fresh Sandbox per test. Each test checks what the screen shows and what lands in the server
 * rows, the notification outbox and player prefs. Small helpers read prefs, arm the next store
 * payment, count shown ads and find user rows by username. The order of host commands matters: a
 * purchase is granted only when Pay runs before it is pressed, and a notification reaches a user
 * only once their row carries a device id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

public class ServicesTests
{
	/// <summary>
	/// Me is the username of the player signed in with Facebook; the invited friend's user row is
	/// found with BellaUrl as its username.
	/// </summary>
	const string Me = "10150000000000001", BellaUrl = "https://photos.example/bella-test.jpg";

	/// <summary>
	/// unset is returned when the key was never stored, so passing 1 lets a stored 0 be told apart
	/// from no value.
	/// </summary>
	static int Pref(Sandbox game, string key, int unset = 0)
	{
		return game.Call("UnityEngine.PlayerPrefs", "GetInt", key, unset);
	}

	/// <summary>
	/// Lets the next purchase go through; a product pressed without this first is not granted, as
	/// the 1200 coins press shows.
	/// </summary>
	static void Pay(Sandbox game)
	{
		game.Call("UnityEngine.Purchasing.UnityPurchasing", "PayNextPurchase");
	}

	static int Ads(Sandbox game)
	{
		return game.Get("UnityEngine.Advertisements.Advertisement", "shownCount");
	}

	/// <summary>
	/// GetValueOrDefault gives null for rows without a username, so those rows never match; Single
	/// throws unless exactly one row has the name.
	/// </summary>
	static Dictionary<string, object> User(Sandbox game, string username)
	{
		return game.Rows("_User").Single(u => (string)u.GetValueOrDefault("username") == username);
	}

	/// <summary>
	/// A fresh run, signed in through Facebook and left on the friends list.
	/// </summary>
	static Sandbox FacebookFriends()
	{
		var game = new Sandbox();
		game.Run("tap LoginController.LoginWithFB", "wait 2", "tap Activator.SetStateWithDelay fbfriends");
		return game;
	}

	// How far the friends list is scrolled.
	static float Scrolled(Sandbox game)
	{
		// content is a private instance field, read from the static singleton instance.
		object content = game.Type("SearchFriendManager").GetField("content", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Get("SearchFriendManager", "instance"));
		return ((dynamic)content).anchoredPosition.y;
	}

	[Fact]
	public void ShopGrantsOnlyPaidPurchasesAndAdsStopOnceRemoved()
	{
		// Skipping a turn in a pass-and-play game shows one ad while ads are still on.
		var game = new Sandbox();
		game.PassAndPlay();
		game.Run("tap GameBottomPanel.OnSkipPressed");
		Assert.Equal(1, Ads(game));

		game.Run("tap SceneLoader.LoadScene 2", "tap MoreController.OnShopPressed");
		Assert.Equal(new[] { "200 Coins - $0.99", "1200 Coins - $4.99", "5 Potions - $0.99", "20 Potions - $2.99", "0 Ads - $1.99" }, game.Shown("Offer"));
		// No payment was armed, so the 1200 coins press grants nothing and the shown balance stays
		// at 100.
		game.Run("press 1200 Coins");
		Assert.Equal("100", game.Shown("Coins").Single());
		// Each paid press is granted: 100 + 200 = 300 coins, both on screen and on the only user
		// row.
		Pay(game);
		game.Run("press 200 Coins");
		Pay(game);
		game.Run("press 5 Potions", "tap Activator.SetStateWithDelay profile");
		Assert.Equal("300", game.Shown("Coins").Single());
		Assert.Equal("8 POTIONS", game.Shown("Potions").Single());
		Assert.Equal(300, Convert.ToInt32(game.Rows("_User").Single()["coins"]));

		// Switching ads on changes nothing while the removal was never bought.
		game.Run("tap NoAds.ShowAds", "tap NoAds.TryHideAds");
		Assert.Equal("YES PLEASE - $1.99", game.Shown("Price").Single());
		game.Run("tap NoAds.OnDisableAds");
		Assert.True(game.Get("AdManager", "shouldShowAds"));
		Pay(game);
		// Once paid, the removal switches ads off, stores 1 under ShouldShowAds, hides the price
		// and drops the ads offer, leaving four offers.
		game.Run("tap NoAds.OnDisableAds", "tap GameObject.SetActive shop", "tap Activator.SetStateWithDelay gifts", "tap NoPotionPanel.OnGetPotion");
		Assert.False(game.Get("AdManager", "shouldShowAds"));
		Assert.Equal(1, Pref(game, "ShouldShowAds"));
		Assert.Empty(game.Shown("Price"));
		Assert.Equal(4, game.Shown("Offer").Count);
		Assert.DoesNotContain(game.Shown("Offer"), o => o.Contains("Ads"));

		// With ads removed, the skip in a new game shows none, so the count stays at one.
		game.Run("tap Activator.SetStateWithDelay newgame", "tap SelectOpponentController.PassAndPlay", "wait 1", "tap GameBottomPanel.OnSkipPressed");
		Assert.Equal(1, Ads(game));
		// Switching ads back on stores 2 under the same key.
		game.Run("tap SceneLoader.LoadScene 2", "tap Activator.SetStateWithDelay profile", "tap NoAds.ShowAds");
		Assert.True(game.Get("AdManager", "shouldShowAds"));
		Assert.Equal(2, Pref(game, "ShouldShowAds"));

		// Rating opens the store link exactly once; after DON'T SHOW AGAIN, the next rate popup
		// shows no RATE US label.
		game.Get("ModalWindowManager", "instance").ShowRateUs();
		game.Run("press RATE US", "press DON'T SHOW AGAIN", "tap PopUpTransition.Hide RateUsPopup");
		Assert.Equal(new[] { "http://rate-link.example/app" }, (IEnumerable<string>)game.Get("UnityEngine.Application", "openedURLs"));
		game.Get("ModalWindowManager", "instance").ShowRateUs();
		Assert.DoesNotContain("RATE US", game.Shown("Label"));
	}

	[Fact]
	public void NotificationsReachTheOpponentsDeviceAndOpenWhatTheyAnnounce()
	{
		var game = new Sandbox();
		// Facebook sign-in stores this device's notification id on the player's row.
		game.Run("tap LoginController.LoginWithFB", "wait 2");
		string device = (string)User(game, Me)["oneSignalId"];
		Assert.False(string.IsNullOrEmpty(device));

		// Neither the gift sent before the friend has a row nor choosing the friend sends
		// anything, because the friend's row has no device id yet.
		game.Call("OneSignalController", "SendSentGiftNotification", BellaUrl);
		game.Run("tap Activator.SetStateWithDelay fbfriends", "press Bella Test");
		Assert.Empty(game.Get("OneSignal", "outbox"));
		game.Set("_User", (string)User(game, BellaUrl)["objectId"], "oneSignalId", "bella-device");
		// The JACKPOT:25 bet starts the duel and sends the challenge to the friend's device with
		// the new game's id.
		game.Run("press JACKPOT:25", "wait 1");
		var challenge = game.Sent();
		Assert.Equal(("bella-device", "It's a Spell-Off!\nAlex Sample has challenged you to a Word Duel!", game.SelectedGame.ObjectId), (challenge.to, challenge.text, challenge.data["gameID"]));

		// Each drag takes pad slot 0, and the pad closes up behind every laid tile, so the dealt
		// pad goes onto 37..42 in its order.
		game.Run("drag p0 37", "drag p0 38", "drag p0 39", "drag p0 40", "drag p0 41", "drag p0 42");
		// The server clock runs a day behind while the turn is saved, so Bella's day to answer is over at once and the player wins.
		game.ServerClock(TimeSpan.FromDays(-1));
		game.Run("tap GameBottomPanel.OnPlayPressed", "wait 2");
		// Saving the turn notifies the friend twice, the turn notice first and the loss last, and
		// the win's coins reach the player's server row.
		Assert.Equal("bella-device", game.Sent(2).to);
		Assert.StartsWith("Hey, Wizard!", game.Sent(2).text);
		Assert.Equal("bella-device", game.Sent().to);
		Assert.StartsWith("Oh no! Alex Sample just beat you", game.Sent().text);
		Assert.Equal(115, Convert.ToInt32(User(game, Me)["coins"]));

		// Now that the friend's row has a device id, the gift reaches it as a Gift notification.
		game.Call("OneSignalController", "SendSentGiftNotification", BellaUrl);
		game.Run("wait 1");
		Assert.Equal(("bella-device", "Gift"), (game.Sent().to, game.Sent().data["notificationType"]));

		// In pass and play the opponent is the player, so the new game's notice goes to this
		// device.
		game.Run("tap SceneLoader.LoadScene 2", "tap Activator.SetStateWithDelay newgame", "tap SelectOpponentController.PassAndPlay", "wait 1");
		string own = game.SelectedGame.ObjectId;
		Assert.Equal((device, own), (game.Sent().to, game.Sent().data["gameID"]));
		// Opened on the board, it takes the player to its game once back at the menu.
		game.Run("push", "tap SceneLoader.LoadScene 2", "wait 1");
		Assert.Contains("scene 4", game.Run("show"));
		Assert.Equal(own, game.SelectedGame.ObjectId);
		// Unsubscribing stores 0, unlike the default of 1 passed to Pref, and leaves push nothing
		// to deliver here.
		game.Run("tap SceneLoader.LoadScene 2", "tap Activator.SetStateWithDelay profile", "tap OneSignalController.SetSubscriptionState false");
		Assert.Equal(0, Pref(game, "SubscriptionEnabled", 1));
		Assert.Contains("no notification for this device", game.Run("push"));
		game.Run("tap OneSignalController.SetSubscriptionState true");
		Assert.Equal(1, Pref(game, "SubscriptionEnabled", 1));

		// A gift sent to the player, pushed at the menu, opens the gifts screen once the wait is
		// over.
		game.Call("OneSignalController", "SendSentGiftNotification", Me);
		game.Run("tap SceneLoader.LoadScene 2", "push", "wait 3");
		Assert.Equal("GIFTS", game.Shown("GiftsTitle").Single());
	}

	[Fact]
	public void FacebookFriendsAreListedFilteredAndChallenged()
	{
		var game = FacebookFriends();
		// Friends are listed by name, with the entry starting with # first.
		Assert.Equal(new[] { "#Team Blue", "Anna Example", "Bella Test", "Bruno Sample", "Carla Demo", "Chris Demo", "Dmitri Example", "Dora Mock", "Felix Test", "Zoe Mock" }, game.Shown("Name"));

		// No friend starts with E, so that letter has no button and the list does not move.
		Assert.Contains("no button", game.Run("tap SearchFriendManager.OnLetterPressed E"));
		Assert.Equal(0, Scrolled(game));
		// "#Team Blue" is the first row, so # scrolls less than A, the second.
		game.Run("tap SearchFriendManager.OnLetterPressed #");
		// A second fresh run gives A a scroll from the top to compare with, since this run has
		// already moved.
		var other = FacebookFriends();
		other.Run("tap SearchFriendManager.OnLetterPressed A");
		Assert.True(Scrolled(game) < Scrolled(other));
		game.Run("tap SearchFriendManager.OnLetterPressed D");
		Assert.True(Scrolled(game) > 0);

		// The filter matches the typed text anywhere in the name, in any case: both Demo and Mock
		// contain it.
		game.Run("type SearchField mo");
		Assert.Equal(new[] { "Carla Demo", "Chris Demo", "Dora Mock", "Zoe Mock" }, game.Shown("Name"));
		// Pressing a friend from the filtered list opens no bet choice.
		game.Run("press Chris Demo");
		Assert.Empty(game.Shown("Bet"));

		// Typing nothing clears the filter; choosing the friend then creates their server user
		// with their displayed name and offers four bets.
		game.Run("type SearchField", "press Bella Test");
		Dictionary<string, object> bella = User(game, BellaUrl);
		Assert.Equal("Bella Test", bella["displayedName"]);
		Assert.Equal(new[] { "Bella Test", "OPPONENT" }, game.Shown("Name").Concat(game.Shown("Header")));
		Assert.Equal(4, game.Shown("Bet").Count);
		// The 120 bet starts a game against that user and leaves 50 coins on the player's row.
		game.Run("press JACKPOT:120", "wait 1");
		Assert.Equal(bella["objectId"], game.SelectedGame.Player2);
		Assert.Equal(50, Convert.ToInt32(User(game, Me)["coins"]));
	}

	[Fact]
	public void ChatMessagesAreKeptOnEachPlayersChatRow()
	{
		var game = new Sandbox();
		game.PassAndPlay();
		// Each message carries its sender's index and is added while that player is on turn; the
		// skip hands the turn to player 2 before the reply.
		dynamic hello = game.New("Message"), reply = game.New("Message");
		hello.playerIndex = 1;
		hello.text = "hello";
		reply.playerIndex = 2;
		reply.text = "well met";
		game.SelectedGame.GetChat().AddMessage(hello);
		game.Run("tap GameBottomPanel.OnSkipPressed");
		game.SelectedGame.GetChat().AddMessage(reply);
		// This is the latest initialDate over all chat rows, so updating chat 1 must move its date
		// past every earlier one.
		DateTime before = game.Rows("Chat").Max(r => ((DateTime)r["initialDate"]).ToUniversalTime());
		game.SelectedGame.GetChat(1).UpdateInitialDate();

		// The game row names one chat row per player, and each message lands only on its sender's
		// row.
		Dictionary<string, object> row = game.Rows("Game").Single();
		Func<string, Dictionary<string, object>> chat = id => game.Rows("Chat").Single(c => (string)c["objectId"] == id);
		Assert.Contains("\"text\":\"hello\"", (string)chat((string)row["chat1"])["messages"]);
		Assert.Contains("\"text\":\"well met\"", (string)chat((string)row["chat2"])["messages"]);
		Assert.DoesNotContain("well met", (string)chat((string)row["chat1"])["messages"]);
		Assert.True(((DateTime)chat((string)row["chat1"])["initialDate"]).ToUniversalTime() > before);
	}
}
