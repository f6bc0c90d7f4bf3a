/*
 * Connects the game to a Parse backend and to Facebook. It signs players in through Facebook or as
 * guests, then loads shared game data and the player's friends, and offers static helpers that run
 * Parse queries and cloud functions. Every Parse task is wrapped in Utils.TaskCoroutine and
 * started on the singleton instance, so results arrive through success and failure callbacks
 * rather than return values. Each login path ends by raising EventManager.OnPlayerLogged, which
 * Awake wires to GetSessionToken. That method caches the static sessionToken that later cloud
 * calls send as a parameter, and it starts data loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Parse;
using Facebook.Unity;

/// <summary>
/// The static entry points reach the scene's component through
/// Singleton&lt;ParseWrapper&gt;.Instance, so an instance must exist before any of them is called.
/// </summary>
public class ParseWrapper : Singleton<ParseWrapper>
{
    /// <summary>
    /// Facebook is initialized and the login handler subscribed here, before any login can finish.
    /// The handler stays subscribed, so every later OnPlayerLogged raise fetches the session and
    /// reloads all data again.
    /// </summary>
    void Awake()
    {
        FacebookWrapper.Init();
        EventManager.OnPlayerLogged += this.GetSessionToken;
    }

    /// <summary>
    /// Starts five independent queries whose completion order is not fixed, so each one reports its
    /// own DataLoader.DataType through EventManager.DataLoaded. A failed query only logs its
    /// message, so its type is never reported.
    /// </summary>
    private void LoadParseData()
    {//Bets and purchases and ranks
        LoadAll<Bet>((IEnumerable<Bet> bets) =>
        {
            Bet.bets = bets.ToList();
            EventManager.DataLoaded(DataLoader.DataType.Bet);
        });
        LoadAll<Purchase>((IEnumerable<Purchase> purchases) =>
        {
            Purchase.purchases = purchases.ToList();
            EventManager.DataLoaded(DataLoader.DataType.Purchase);
        });
        LoadAll<Rank>((IEnumerable<Rank> ranks) =>
        {
            Rank.ranks = ranks.ToList();
            EventManager.DataLoaded(DataLoader.DataType.Rank);
        });
        LoadAll<LeagueType>((IEnumerable<LeagueType> leagueTypes) =>
        {
            LeagueType.leagueTypes = leagueTypes.ToList();
            EventManager.DataLoaded(DataLoader.DataType.LeagueType);
        });
        // Load keeps only the first Configuration object the query returns.
        Load<Configuration>((Configuration config) =>
        {
            Configuration.config = config;
            EventManager.DataLoaded(DataLoader.DataType.Configuration);
        });

        // The installation save is started but not awaited, and it runs alongside the queries
        // above.
        ParseInstallation installation = ParseInstallation.CurrentInstallation;
        installation["GCMSenderId"] = "YOUR_GCM_SENDER_ID";
        installation["deviceToken"] = ParseInstallation.CurrentInstallation.DeviceToken;
        installation.SaveAsync();
    }

    /// <summary>
    /// Runs after each login event. On success it caches the session token, which the
    /// cloud-function helpers need. A player with an empty Code first gets data from the
    /// GetInitialPlayerData cloud function and is initialized with it; an initialized player goes
    /// straight to LoadLeague. On failure it logs out and loads scene "1" unless that scene is
    /// already active.
    /// </summary>
    public void GetSessionToken()
    {
        this.StartCoroutine(Utils.TaskCoroutine(this, ParseSession.GetCurrentSessionAsync(), session =>
        {
            sessionToken = session.SessionToken;
            Player player = Player.GetCurrentPlayer();
            if (string.IsNullOrEmpty(Player.GetCurrentPlayer().Code))//Player is not initialized yet
            {
                ParseWrapper.GetInitialPlayerData(
                    (arg0) =>
                    {
                        player.Init(arg0 as Dictionary<string, object>);
                        player.LoadLeague();
                        if (FB.IsLoggedIn)
                        {
                            this.LoadFBFriends();
                        }
                    }
                );
                // Returning here keeps the initialized-player path below from calling LoadLeague a
                // second time, since the callback above already does.
                return;
            }
            player.LoadLeague();
            if (FB.IsLoggedIn)
            {
                this.LoadFBFriends();
            }
        }, (AggregateException exception) =>
        {
            ParseUser.LogOutAsync();
            Debug.Log("Session Exception");
            if (SceneLoader.GetActiveScene() != "1")
            {
                SceneLoader.SLoadScene("1");
            }
        }));
        // Called right after the session task is started, not after it finishes, so the data
        // queries run at the same time as the session fetch.
        LoadParseData();
    }
    /// <summary>
    /// The polling coroutine is started before FacebookWrapper.Login, so it is already waiting when
    /// login completes. Its handle is kept in fbLoginCoroutine so that FBLoginCallback can stop it
    /// on cancel or error.
    /// </summary>
    public static void LoginWithFacebook()
    {
        DataLoader.shouldLogin = true;

        fbLoginCoroutine = Singleton<ParseWrapper>.Instance.StartCoroutine(
            Singleton<ParseWrapper>.Instance.WaitForFBLogin()
        );

        FacebookWrapper.Login(FBLoginCallback);
    }

    /// <summary>
    /// Checks FB.IsLoggedIn once per frame. Once it is true, the coroutine requests the profile
    /// fields that FBDataLoaded and GetFbPhotoUrl read, then starts loading friends.
    /// </summary>
    private IEnumerator WaitForFBLogin()
    {
        while (!FB.IsLoggedIn)
        {
            yield return null;
        }
        FB.API("/me?fields=id,name,email,picture.type(large)", HttpMethod.GET, FBDataLoaded);
        LoadFBFriends();
    }

    private void LoadFBFriends()
    {
        FB.API("me?fields=invitable_friends.limit(1000){id,name,picture.type(large)}", HttpMethod.GET, this.FBFriendsLoaded);
    }
    /// <summary>
    /// Replaces the stored invitable friends with this response. The request for friends who use
    /// the app is issued before parsing. The response must hold invitable_friends.data as a list,
    /// and each entry is passed to FbFriendManager unchanged.
    /// </summary>
    private void FBFriendsLoaded(IGraphResult result)
    {
        Singleton<FbFriendManager>.Instance.ClearFriends();
        FB.API("me?fields=friends{name,id,picture}", HttpMethod.GET, this.FBAppFriendsLoaded);
        var dict = result.ResultDictionary;
        var friendsList = (dict["invitable_friends"] as Dictionary<string, object>)["data"] as List<object>;
        foreach (var friend in friendsList)
        {
            Singleton<FbFriendManager>.Instance.AddFriend(friend);
        }
    }

    /// <summary>
    /// Same parsing as FBFriendsLoaded, but it reads friends.data and fills the app-friend list.
    /// </summary>
    private void FBAppFriendsLoaded(IGraphResult result)
    {
        Singleton<FbFriendManager>.Instance.ClearAppFriends();
        var dict = result.ResultDictionary;
        var friendsList = (dict["friends"] as Dictionary<string, object>)["data"] as List<object>;
        foreach (var friend in friendsList)
        {
            Singleton<FbFriendManager>.Instance.AddAppFriend(friend);
        }
    }

    /// <summary>
    /// Tries three ways to reach a Parse account for the Facebook profile, each one running only if
    /// the one before it fails. The key/value dump is logged only for inspection.
    /// </summary>
    private void FBDataLoaded(IGraphResult result)
    {
        var dict = result.ResultDictionary;
        foreach (KeyValuePair<string, object> pair in dict)
        {
            Debug.Log(pair.Key + " " + pair.Value);
        }
        // First attempt: the Facebook id is used as the username.
        var task = ParseUser.LogInAsync(dict["id"].ToString(), "password");
        this.StartCoroutine(Utils.TaskCoroutine(this, task, (ParseUser player) =>
        {
            EventManager.OnPlayerLogged();
        }, (AggregateException a) =>
        {
            // Second attempt uses the profile picture URL as the username. On success the username
            // is rewritten to the Facebook id, so the first attempt matches on later logins.
            task = ParseUser.LogInAsync(GetFbPhotoUrl(dict), "password");
            this.StartCoroutine(Utils.TaskCoroutine(this, task, (ParseUser player) =>
            {
                player.Username = dict["id"].ToString();
                player.SaveAsync();
                EventManager.OnPlayerLogged();
            }, (AggregateException b) =>
            {
                if (SceneLoader.GetActiveScene() == "1")//Sign up is neccessary
                {
                    // A new account is signed up with the Facebook id and name. After sign-up the
                    // photo upload coroutine is started and OnPlayerLogged is raised at once,
                    // without waiting for the upload.
                    Player user = new Player();
                    user.Username = dict["id"].ToString();
                    user.DisplayedName = dict["name"].ToString();
                    user.Password = "password";
                    Task t = user.SignUpAsync();
                    this.StartCoroutine(Utils.TaskCoroutine(this, t, () =>
                    {//UploadPhoto
                        this.StartCoroutine(user.UploadPhoto(GetFbPhotoUrl(dict)));
                        EventManager.OnPlayerLogged();
                    }, (arg0) =>
                    {
                        ModalWindowManager.instance.HideSpinner();
                        Debug.Log(arg0);
                    }));
                }
                else if (SceneLoader.GetActiveScene() == "2")//Player came from guest in game menu
                {
                    // Turns the current guest account into a Facebook-linked one by saving new
                    // credentials and then logging in again under the new username. The stored
                    // guest name is cleared, so a later LoginAsGuest signs up a fresh guest.
                    Player user = Player.GetCurrentPlayer();
                    user.Username = dict["id"].ToString();
                    user.DisplayedName = dict["name"].ToString();
                    user.Password = "password";
                    Task t = user.SaveAsync();
                    this.StartCoroutine(Utils.TaskCoroutine(this, t, () =>
                    {//UploadPhoto
                        var t2 = ParseUser.LogInAsync(dict["id"].ToString(), "password");
                        this.StartCoroutine(Utils.TaskCoroutine(this, t2, (ParseUser p) =>
                        {
                            this.StartCoroutine(user.UploadPhoto(GetFbPhotoUrl(dict)));
                            PlayerPrefs.SetString("GuestUserName", String.Empty);
                            EventManager.OnPlayerLogged();
                        }, (arg0) =>
                        {
                            ModalWindowManager.instance.HideSpinner();
                            Debug.Log(arg0);
                        }));
                    }, (arg0) =>
                    {
                        ModalWindowManager.instance.HideSpinner();
                        Debug.Log(arg0);
                    }));
                }
            }));
        }));
    }

    /// <summary>
    /// Reads picture.data.url, the shape that the picture field of the /me request returns.
    /// </summary>
    private string GetFbPhotoUrl(IDictionary<string, object> inDictionary)
    {
        var data = inDictionary["picture"] as Dictionary<string, object>;
        Dictionary<string, object> secondData = data["data"] as Dictionary<string, object>;
        return secondData["url"].ToString();
    }

    /// <summary>
    /// Only cancellation and errors are handled here. A successful login is picked up by the
    /// polling coroutine when FB.IsLoggedIn turns true.
    /// </summary>
    private static void FBLoginCallback(ILoginResult result)
    {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Singleton<ParseWrapper>.Instance.StopCoroutine(fbLoginCoroutine);
            ModalWindowManager.instance.HideSpinner();
        }
    }

    /// <summary>
    /// A guest whose name is not stored in PlayerPrefs under "GuestUserName" is signed up; a guest
    /// whose name is stored is logged back in with it.
    /// </summary>
    public static void LoginAsGuest()
    {
        DataLoader.shouldLogin = true;
        if (PlayerPrefs.GetString("GuestUserName", String.Empty) == String.Empty)
        {
            Player user = new Player();
            // A temporary random name such as "username_-1234567", taken from the whole int range
            // and replaced once the object id is known.
            user.Username = "username_" + UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue).ToString();
            user.Password = "password";
            user.DisplayedName = user.Username;

            Task t = user.SignUpAsync();
            Singleton<ParseWrapper>.Instance.StartCoroutine(Utils.TaskCoroutine(Singleton<ParseWrapper>.Instance, t, () =>
            {
                // ObjectId exists only after sign-up, so the final name is built here. For
                // example, "WW_abcdefghij" gives the displayed name "WW_abcd", which is the prefix
                // plus four id characters. The name is stored so the else branch can log back in,
                // and the save is not awaited before the login event is raised.
                user.Username = "WW_" + user.ObjectId;
                user.DisplayedName = user.Username.Substring(0, 7);
                PlayerPrefs.SetString("GuestUserName", user.Username);
                user.SaveAsync();
                EventManager.OnPlayerLogged();
            }, (arg0) =>
            {
                ModalWindowManager.instance.HideSpinner();
                Debug.Log("Fail");
            }));
        }
        else
        {
            var task = ParseUser.LogInAsync(PlayerPrefs.GetString("GuestUserName"), "password");
            Singleton<ParseWrapper>.Instance.StartCoroutine(Utils.TaskCoroutine(
                Singleton<ParseWrapper>.Instance,
                task,
                () =>
                {
                    EventManager.OnPlayerLogged();
                }, (arg0) =>
                {
                    ModalWindowManager.instance.HideSpinner();
                    Debug.Log("Fail");
                }));
        }
    }

    /// <summary>
    /// Like the other cloud helpers, this sends sessionToken as a parameter. The token is set only
    /// in GetSessionToken, so calls made before a session loads send null.
    /// </summary>
    public static void CreateNewGame(string opponentId, string betId, UnityAction<object> success)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>(){
            {"X-Parse-Session-Token", sessionToken},
            {"opponentId", opponentId},
            {"betId", betId}
        };
        var task = ParseCloud.CallFunctionAsync<object>("CreateNewGame", parameters);
        Singleton<ParseWrapper>.Instance.ProcessTask(task, success);
    }

    public static void GetServerDate(UnityAction<object> success)
    {
        // GetDate is called without parameters or a session token.
        var task = ParseCloud.CallFunctionAsync<object>("GetDate", null);
        Singleton<ParseWrapper>.Instance.ProcessTask(task, success);
    }
    /// <summary>
    /// A failure is always logged, and fail is called only when the caller passed one.
    /// </summary>
    private void ProcessTask(Task<object> task, UnityAction<object> success, UnityAction<object> fail = null)
    {
        this.StartCoroutine(
            Utils.TaskCoroutine(this, task, (arg0) => { success(arg0); },
            (arg0) => { Debug.Log(arg0); if (fail != null)fail(arg0); })
            );
    }

    /// <summary>
    /// The Or query matches games where the player is in either slot. On failure only the message
    /// is logged, and onResult is not called.
    /// </summary>
    public static void GetActiveGames(string playerId, UnityAction<List<Game>> onResult)
    {
        ParseQuery<Game> query = new ParseQuery<Game>();
        query = query.WhereEqualTo("player1", playerId).Or(new ParseQuery<Game>().WhereEqualTo("player2", playerId));
        var task = query.FindAsync();
        Singleton<ParseWrapper>.Instance.StartCoroutine(
            Utils.TaskCoroutine(Singleton<ParseWrapper>.Instance, task, (IEnumerable<Game> games) =>
            {
                onResult(games.ToList());
            }, (AggregateException arg0) => { Debug.Log(arg0.Message); })
            );
    }

    /// <summary>
    /// Same as the overload above, but it uses the logged-in user's id, so ParseUser.CurrentUser
    /// must be set.
    /// </summary>
    public static void GetActiveGames(UnityAction<List<Game>> onResult)
    {
        ParseQuery<Game> query = new ParseQuery<Game>();
        query = query.WhereEqualTo("player1", ParseUser.CurrentUser.ObjectId).Or(new ParseQuery<Game>().WhereEqualTo("player2", ParseUser.CurrentUser.ObjectId));
        var task = query.FindAsync();
        Singleton<ParseWrapper>.Instance.StartCoroutine(
            Utils.TaskCoroutine(Singleton<ParseWrapper>.Instance, task, (IEnumerable<Game> games) =>
            {
                onResult(games.ToList());
            }, (AggregateException arg0) => { Debug.Log(arg0.Message); })
            );
    }

    /// <summary>
    /// One query fetches all requested users by objectId. An empty id list leads to an empty
    /// result, not one request per id.
    /// </summary>
    public static void LoadOpponents(List<string> opponentIDs, UnityAction<List<ParseUser>> onResult)
    {
        ParseQuery<ParseUser> query = ParseUser.Query.WhereContainedIn("objectId", opponentIDs);
        var task = query.FindAsync();
        Singleton<ParseWrapper>.Instance.StartCoroutine(
            Utils.TaskCoroutine(Singleton<ParseWrapper>.Instance, task, (IEnumerable<ParseUser> opponents) =>
            {
                onResult(opponents.ToList());
            }, (AggregateException arg0) => { Debug.Log(arg0.Message); })
            );
    }

    /// <summary>
    /// FirstAsync fails when no player has the code, and fail is then called without any detail.
    /// </summary>
    public static void GetIdByCode(string code, UnityAction<string> success, UnityAction fail)
    {
        ParseQuery<Player> query = new ParseQuery<Player>();
        query = query.WhereEqualTo("code", code);
        var task = query.FirstAsync();
        Singleton<ParseWrapper>.Instance.StartCoroutine(
            Utils.TaskCoroutine(Singleton<ParseWrapper>.Instance, task, (Player player) => { success(player.ObjectId); }, (arg0) => { fail(); })
            );
    }

    /// <summary>
    /// GetSessionToken uses this for players whose Code is still empty.
    /// </summary>
    public static void GetInitialPlayerData(UnityAction<object> success)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>(){
            {"X-Parse-Session-Token", sessionToken},
        };
        var task = ParseCloud.CallFunctionAsync<object>("GetInitialPlayerData", parameters);
        Singleton<ParseWrapper>.Instance.ProcessTask(task, success);
    }

    /// <summary>
    /// Runs an unconstrained query and passes the whole result to success. A failure only logs.
    /// </summary>
    private void LoadAll<T>(UnityAction<IEnumerable<T>> success) where T : ParseObject
    {
        ParseQuery<T> query = new ParseQuery<T>();
        var task = query.FindAsync();
        this.StartCoroutine(Utils.TaskCoroutine(this, task, success, (arg0) =>
        {
            Debug.Log(arg0.Message);
        }));
    }

    private void Load<T>(UnityAction<T> success) where T : ParseObject
    {
        ParseQuery<T> query = new ParseQuery<T>();
        var task = query.FirstAsync();
        this.StartCoroutine(Utils.TaskCoroutine(this, task, success, (arg0) =>
        {
            Debug.Log(arg0.Message);
        }));
    }

    /// <summary>
    /// Asks the GetLeague cloud function for one league, identified by its type id and league id.
    /// </summary>
    public static void GetLeague(string leagueTypeId, string leagueId, UnityAction<object> success)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>(){
            {"X-Parse-Session-Token", sessionToken},
            {"leagueTypeId", leagueTypeId},
            {"leagueId", leagueId}
        };

        var task = ParseCloud.CallFunctionAsync<object>("GetLeague", parameters);
        Singleton<ParseWrapper>.Instance.ProcessTask(task, success);
    }

    /// <summary>
    /// Calls the CreateUser cloud function. Unlike most helpers here, it passes the caller's fail
    /// callback through to ProcessTask.
    /// </summary>
    public static void InviteFriend(string email, string password, string displayedName, UnityAction<object> success, UnityAction<object> fail)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>(){
            {"X-Parse-Session-Token", sessionToken},
            {"email", email},
            {"password", "password"},
            {"displayedName", displayedName},
            {"photoLink", email},
        };
        var task = ParseCloud.CallFunctionAsync<object>("CreateUser", parameters);
        Singleton<ParseWrapper>.Instance.ProcessTask(task, success, fail);

    }

    /// <summary>
    /// Facebook-linked accounts carry the Facebook id as their username (see FBDataLoaded), so a
    /// friend's account can be found by that id.
    /// </summary>
    public static void GetFBFriendByUsername(string username, UnityAction<ParseUser> success, UnityAction<object> fail)
    {
        ParseQuery<ParseUser> query = ParseUser.Query.WhereEqualTo("username", username);
        var task = query.FirstAsync();
        Singleton<ParseWrapper>.Instance.ProcessParseUserTask(task, success, fail);
    }

    /// <summary>
    /// Works like ProcessTask but for user results, and a failure is not logged.
    /// </summary>
    private void ProcessParseUserTask(Task<ParseUser> task, UnityAction<ParseUser> success, UnityAction<object> fail = null)
    {
        this.StartCoroutine(
            Utils.TaskCoroutine(this, task, (arg0) => { success(arg0); },
            (arg0) => { if (fail != null) fail(arg0); })
            );
    }

    public static void LoadFBFriendPhoto(FbFriend friend, UnityAction<Sprite> success)
    {
        Singleton<ParseWrapper>.Instance.DownloadPhoto(friend, success);
    }

    private void DownloadPhoto(FbFriend friend, UnityAction<Sprite> success)
    {
        this.StartCoroutine(DownloadPhotoCoroutine(friend, success));
    }

    /// <summary>
    /// When photoUrl is null or empty, nothing happens and success is never called. The texture is
    /// read before the request is disposed, and the sprite covers the whole image with its pivot at
    /// the centre.
    /// </summary>
    private IEnumerator DownloadPhotoCoroutine(FbFriend friend, UnityAction<Sprite> success)
    {
        if (!String.IsNullOrEmpty(friend.photoUrl))
        {
            WWW www = new WWW(friend.photoUrl);
            yield return www;
            Texture2D texture = www.texture;
            www.Dispose();
            success(UnityEngine.Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
        }
    }

    /// <summary>
    /// Shared by all static cloud calls, and overwritten on each successful session fetch.
    /// </summary>
    public static string sessionToken;
    /// <summary>
    /// Set by LoginWithFacebook and stopped by FBLoginCallback.
    /// </summary>
    private static Coroutine fbLoginCoroutine;
}
