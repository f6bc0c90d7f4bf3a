// The host's scenes "1" (sign-in and loading) and "2" (the menu).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	static void BuildSignIn(Transform canvas)
	{
		Add<ExtraParseInitialization>(Root("ExtraParseInitialization"));
		if (!Object.FindObjectOfType<ParseWrapper>())
		{
			Add<ParseWrapper>(Root("ParseWrapper"));
			Add<GamesManager>(Root("GamesManager"));
			Add<OpponentsManager>(Root("OpponentsManager"));
			Add<FbFriendManager>(Root("FbFriendManager"));
			Add<ParseDate>(Root("ParseDate"));
		}
		Add<DataLoader>(Node("DataLoader", canvas));
		GameObject login = Node("Login", canvas);
		GameObject loading = Label("Loading", canvas, "LOADING...", false).gameObject;
		LoginController controller = Add<LoginController>(login);
		Events(controller, "OnLoginSucceed").AddListener(() => loading.SetActive(true));
		Wire("PLAY AS GUEST", login.transform, "LoginController.LoginAsGuest", controller.LoginAsGuest);
		Wire("LOG IN WITH FACEBOOK", login.transform, "LoginController.LoginWithFB", controller.LoginWithFB);
		Modals(canvas);
	}

	static UnityEvent Events(Component component, string field)
	{
		return (UnityEvent)component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(component);
	}

	static T Cell<T>(string name, out Button button) where T : TableViewCell
	{
		GameObject go = Node(name, prefabs);
		button = Add<Button>(go);
		return Add<T>(go);
	}

	static void ShopList(Transform shop)
	{
		DefaultTableViewCell row = Cell<DefaultTableViewCell>("ShopRow", out Button buy);
		Add<DefaultTableViewCell>(row.gameObject, "text", Label("Offer", row.transform), "cell", buy);
		Add<Shop>(shop.gameObject, "rowPrefab", row, "content", Node("Offers", shop).transform);
		Wire("CLOSE SHOP", shop, "GameObject.SetActive", () => shop.gameObject.SetActive(false), "shop");
	}

	static void BuildMenu(Transform canvas)
	{
		Transform bar = Node("TopBar", canvas, 0, 900).transform;
		PlayerCoins coins = Add<PlayerCoins>(bar.gameObject, "coins", Label("Coins", bar));
		Wire("COINS", bar, "PlayerCoins.OnCoinsPressed", coins.OnCoinsPressed);
		PlayerPotions potions = Add<PlayerPotions>(bar.gameObject, "potions", Label("Potions", bar), "additionalText", " POTIONS");
		Wire("POTIONS", bar, "PlayerPotions.OnPotionPressed", potions.OnPotionPressed);
		Add<PlayerGifts>(bar.gameObject, "gifts", Label("Gifts", bar));
		Wire("MORE", bar, "MoreController.OnShopPressed", Add<MoreController>(bar.gameObject).OnShopPressed);
		Add<Purchaser>(Node("Purchaser", canvas));
		if (!Object.FindObjectOfType<OneSignalController>())
			Object.DontDestroyOnLoad(Add<OneSignalController>(Root("OneSignalController")));
		Add<AdManager>(Node("AdManager", canvas));

		Transform panels = Node("Panels", canvas).transform;
		GameObject shop = Node("Shop", canvas, 0, 0, false);
		ShopList(shop.transform);
		GameObject noAdsPopup = Node("NoAdsPopup", canvas);
		GameObject noAdsPanel = Node("Panel", noAdsPopup.transform);
		PopUpTransition noAdsTransition = Add<PopUpTransition>(noAdsPopup, "panel", noAdsPanel, "animator", Add<Animator>(noAdsPopup));
		NoAds noAds = Add<NoAds>(noAdsPanel, "popUpTransition", noAdsTransition, "shop", shop.GetComponent<Shop>());
		Set(noAds, "price", Label("Price", Wire("YES PLEASE", noAdsPanel.transform, "NoAds.OnDisableAds", noAds.OnDisableAds).transform));
		Wire("NO THANKS", noAdsPanel.transform, "PopUpTransition.Hide", noAdsTransition.Hide, "NoAdsPopup");

		var tabs = Add<ActivatorsController>(Node("Tabs", canvas, 0, -1100));
		var activators = new List<Activator>();
		GameObject Panel(string name, string label, bool active = false)
		{
			GameObject panel = name == "shop" ? shop : Node(name, panels, 0, 0, active);
			Activator activator = Add<Activator>(Node(name, tabs.transform), "panel", panel);
			Wire(label, tabs.transform, "Activator.SetStateWithDelay", () =>
			{
				tabs.DisableActiveTab();
				activator.SetStateWithDelay(true);
			}, name);
			activators.Add(activator);
			return panel;
		}

		Transform games = Panel("games", "GAMES", true).transform;
		GameTableViewCell gameCell = Cell<GameTableViewCell>("GameCell", out Button open);
		Transform gameHeader = Node("Header", gameCell.transform).transform;
		Add<GameTableViewCell>(gameCell.gameObject, "header", gameHeader.gameObject, "headerText", Label("Group", gameHeader), "playerName", Label("PlayerName", gameCell.transform),
			"opponentName", Label("OpponentName", gameCell.transform), "playerScore", Label("PlayerScore", gameCell.transform), "opponentScore", Label("OpponentScore", gameCell.transform), "button", open);
		Add<GamesTableViewController>(games.gameObject, "gameCell", gameCell.gameObject, "content", Node("Content", games),
			"suggestion", Node("Suggestion", games, 0, 0, false), "league", Node("League", games, 0, 0, false));

		Transform newGame = Panel("newgame", "NEW GAME").transform;
		SelectOpponentController opponents = Add<SelectOpponentController>(newGame.gameObject);
		Wire("RANDOM OPPONENT", newGame, "SelectOpponentController.RandomOpponent", opponents.RandomOpponent);
		Wire("PASS AND PLAY", newGame, "SelectOpponentController.PassAndPlay", opponents.PassAndPlay);

		Transform bets = Panel("bets", "BETS").transform;
		FBFriendCell friendCell = Cell<FBFriendCell>("FBFriendCell", out Button challenge);
		FriendCard(friendCell, challenge);
		FBFriendCell friendCard = Object.Instantiate(friendCell, bets);
		friendCard.gameObject.SetActive(false);
		DefaultTableViewCell betRow = Cell<DefaultTableViewCell>("BetRow", out Button choose);
		Add<DefaultTableViewCell>(betRow.gameObject, "text", Label("Bet", betRow.transform), "cell", choose);
		TableView betTable = Add<TableView>(Node("BetTable", canvas, 0, 0, false));
		Add<SelectBetController>(Node("SelectBetController", canvas), "tableView", betTable, "cellPrefab", betRow, "fbfriend", friendCard, "content", betTable.gameObject);

		Transform opponentsPanel = Panel("opponents", "OPPONENTS").transform;
		OpponentsTableViewCell opponentCell = Cell<OpponentsTableViewCell>("OpponentCell", out Button pick);
		Add<OpponentsTableViewCell>(opponentCell.gameObject, "playerName", Label("Name", opponentCell.transform), "won", Label("Won", opponentCell.transform),
			"lost", Label("Lost", opponentCell.transform), "button", pick);
		OpponentsController list = Add<OpponentsController>(opponentsPanel.gameObject);
		Add<OnEnableEvent>(opponentsPanel.gameObject).onEnableEvent.AddListener(list.ShowLatestOpponents);
		Add<OpponentsController>(opponentsPanel.gameObject, "tableView", Add<TableView>(Node("Table", opponentsPanel)), "cellPrefab", opponentCell,
			"latestOpponents", Wire("LATEST", opponentsPanel, "OpponentsController.ShowLatestOpponents", list.ShowLatestOpponents),
			"favoriteOpponents", Wire("FAVOURITES", opponentsPanel, "OpponentsController.ShowFavouriteOpponents", list.ShowFavouriteOpponents),
			"noFavouritesText", Label("NoFavourites", opponentsPanel, "NO FAVOURITE OPPONENTS YET"), "noLatestText", Label("NoLatest", opponentsPanel, "NO OPPONENTS YET"));
		Graph(opponentsPanel);

		Transform league = Panel("league", "LEAGUE").transform;
		LeagueTableViewCell leagueCell = Cell<LeagueTableViewCell>("LeagueCell", out _);
		Transform leagueHeader = Node("Header", leagueCell.transform).transform;
		Add<LeagueTableViewCell>(leagueCell.gameObject, "position", Label("Position", leagueCell.transform), "playerName", Label("Name", leagueCell.transform),
			"score", Label("Score", leagueCell.transform), "header", leagueHeader.gameObject, "headerText", Label("Zone", leagueHeader));
		PastLeagueController leagues = Add<PastLeagueController>(league.gameObject, "tableView", Add<TableView>(Node("Table", league)), "cellPrefab", leagueCell,
			"leagueDuration", Label("Duration", league));
		Wire("PREVIOUS LEAGUE", league, "PastLeagueController.OnShowPreviousLeague", leagues.OnShowPreviousLeague);
		Wire("NEXT LEAGUE", league, "PastLeagueController.OnShowNextLeague", leagues.OnShowNextLeague);

		Profile(Panel("profile", "PROFILE").transform, noAds);

		Transform gifts = Panel("gifts", "GIFTS").transform;
		Label("GiftsTitle", gifts, "GIFTS");
		GameObject noPotion = Node("NoPotionPanel", gifts);
		Label("Message", noPotion.transform, "YOU HAVE NO POTIONS LEFT");
		Wire("GET POTIONS", noPotion.transform, "NoPotionPanel.OnGetPotion", Add<NoPotionPanel>(noPotion).OnGetPotion);

		Transform friends = Panel("fbfriends", "FRIENDS").transform;
		Panel("shop", "SHOP");
		Friends(friends, friendCell, activators[2], activators[activators.Count - 2]);

		Add<ActivatorsController>(tabs.gameObject, "activators", activators.ToArray(), "activeActivator", activators[0]);
		Modals(canvas, shop);
	}

	static void FriendCard(FBFriendCell cell, Button button)
	{
		Add<FBFriendCell>(cell.gameObject, "friendName", Label("Name", cell.transform), "header", Label("Header", cell.transform),
			"friendPhoto", Picture("Photo", cell.transform), "button", button, "deafultPhoto", Blank("default photo"));
	}

	static void Graph(Transform parent)
	{
		GameObject graph = Node("FavouritesGraph", parent);
		GameObject bar = Node("GraphBar", prefabs);
		GameObject barCell = Node("Cell", bar.transform);
		Add<GraphCell>(barCell, "bar", Add<Image>(barCell), "button", Add<Button>(barCell), "playerName", Label("Opponent", barCell.transform));
		GameObject stats = Node("Stats", graph.transform, 0, 0, false);
		Add<FavouriteOpponentsGraphStats>(stats, "tTotalCount", Label("Total", stats.transform), "tWonCount", Label("Won", stats.transform),
			"tWonPercent", Label("WonPercent", stats.transform), "tLostCount", Label("Lost", stats.transform), "tLostPercent", Label("LostPercent", stats.transform));
		GameObject content = Node("Bars", graph.transform);
		Add<GridLayoutGroup>(content);
		Add<FavouriteOpponentsGraph>(graph, "content", content.transform, "values", new[] { Label("Max", graph.transform), Label("Half", graph.transform) },
			"cellPrefab", bar, "panelStats", stats.GetComponent<FavouriteOpponentsGraphStats>());
	}

	static void Profile(Transform profile, NoAds noAds)
	{
		GameObject container = Node("Player", profile);
		Add<PlayerContainer>(container, "index", PlayerIndex.Current);
		Transform widgets = container.transform;
		Add<PlayerName>(Node("Name", widgets));
		Add<PlayerCode>(container, "text", Label("Code", widgets));
		Add<PlayerCodeNEW>(Node("CodeNEW", widgets));
		Add<AspectRatioFitter>(Add<PlayerPhotoNEW>(Node("Photo", widgets)).gameObject);
		Add<PlayerRank>(container, "title", Label("Rank", widgets), "description", Label("RankDescription", widgets));
		GameObject rankStats = Node("RankStats", widgets);
		Add<PlayerRankStats>(rankStats, "currentRankTitle", Label("CurrentRank", rankStats.transform), "currentRankDescription", Label("CurrentRankDescription", rankStats.transform),
			"nextRankTitle", Label("NextRank", rankStats.transform), "nextRankDescription", Label("NextRankDescription", rankStats.transform), "progressBar", Add<Slider>(rankStats));
		GameObject stats = Node("Stats", widgets);
		Add<ww.PlayerStats>(stats, "played", Label("Played", stats.transform), "won", Label("Won", stats.transform), "lost", Label("Lost", stats.transform),
			"rank", Label("League", stats.transform), "coinsEarned", Label("CoinsEarned", stats.transform), "scrollsWon", Label("Scrolls", stats.transform),
			"wonBackground", Add<Image>(stats));

		GameObject namePanel = Node("NamePanel", profile);
		GameObject changePanel = Node("ChangeNamePanel", profile, 0, 0, false);
		ProfileController controller = Add<ProfileController>(profile.gameObject, "playerNamePanel", namePanel, "changeNamePanel", changePanel,
			"playerName", Add<InputField>(Node("NameField", changePanel.transform)));
		Wire("CHANGE NAME", namePanel.transform, "ProfileController.OnChangeName", controller.OnChangeName);
		Wire("SAVE", changePanel.transform, "ProfileController.OnSaveNewUserName", controller.OnSaveNewUserName);
		Wire("CANCEL", changePanel.transform, "ProfileController.OnCancelChangeName", controller.OnCancelChangeName);
		Wire("HELP", profile, "ProfileController.OnHelpButtonPressed", controller.OnHelpButtonPressed);
		Wire("NOTIFICATIONS ON", profile, "OneSignalController.SetSubscriptionState", () => OneSignalController.SetSubscriptionState(true), "true");
		Wire("NOTIFICATIONS OFF", profile, "OneSignalController.SetSubscriptionState", () => OneSignalController.SetSubscriptionState(false), "false");
		Wire("SHOW ADS", profile, "NoAds.ShowAds", noAds.ShowAds);
		Wire("REMOVE ADS", profile, "NoAds.TryHideAds", noAds.TryHideAds);
		Wire("RESTORE PURCHASES", profile, "Purchaser.RestorePurchases", () => Purchaser.instance.RestorePurchases());
		LoginController login = Add<LoginController>(Node("Login", profile));
		Events(login, "OnLoginSucceed").AddListener(() => { if (login) SceneLoader.SLoadScene("2"); });
		Wire("LOG IN WITH FACEBOOK", profile, "LoginController.LoginWithFB", login.LoginWithFB);
	}

	static void Friends(Transform friends, FBFriendCell cellPrefab, Activator bets, Activator friendsTab)
	{
		GameObject search = Node("Letters", friends);
		GameObject scroll = Node("Scroll", friends);
		Add<ScrollRect>(scroll);
		SearchFriendManager manager = Add<SearchFriendManager>(search);
		foreach (string letter in new[] { "", "", "." }.Concat(Enumerable.Range('A', 26).Select(c => ((char)c).ToString())).Append("#"))
		{
			Text text = null;
			text = Wire(letter, search.transform, "SearchFriendManager.OnLetterPressed", () => manager.OnLetterPressed(text), letter).transform.GetChild(0).GetComponent<Text>();
		}
		InputField filter = Add<InputField>(Node("SearchField", friends));
		filter.onValueChanged.AddListener(manager.OnChangeSearchFilter);
		TableView table = Add<TableView>(Node("Table", scroll.transform));
		FBFriendsController controller = Add<FBFriendsController>(Node("FBFriendsController", friends), "tableView", table, "cellPrefab", cellPrefab,
			"parent", table.transform, "selectBetActivator", bets, "fbFriendsActivator", friendsTab);
		Add<SearchFriendManager>(search, "scroll", scroll.GetComponent<ScrollRect>(), "searchFilter", filter, "friendController", controller, "content", (RectTransform)table.transform);
	}
}
