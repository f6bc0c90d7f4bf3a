/*
 * The Parse user class ("_User") with the game's fields, a lazily downloaded photo and
 * end-of-league handling. Most field setters save to Parse right away, while RankScore, Opponents,
 * Scrolls, LeagueTypeId and LeagueId only change the local value until a later SaveAsync.
 * LoadLeague either fetches the league named by LeagueId or asks ParseWrapper for one by league
 * type. GetPlayerLeague then initialises LeagueManager and raises DataLoaded, and a completed
 * league first pays rewards, moves the player between league types and loads the next league.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Parse;
using UnityEngine;
using UnityEngine.Events;

[ParseClassName("_User")]
public class Player : ParseUser
{
	protected Texture2D photo;

	public Player() {
	}

	public Texture2D Photo
	{
		get {
			// Each read while no photo is set starts a DownloadPhoto coroutine on the ParseWrapper
			// singleton, and the getter returns null until that finishes.
			if (photo == null)
				Singleton<ParseWrapper>.Instance.StartCoroutine (DownloadPhoto ());
			return photo;
		}
		set { photo = value; }
	}

	public static Player GetCurrentPlayer()
	{
		// Null when nobody is logged in or the current user is not a Player.
		return CurrentUser as Player;
	}

	public static bool IsLogged()
	{
		return CurrentUser != null;
	}
	
	public override bool Equals (object obj)
	{
		// Players compare by ObjectId only; a player with no id never equals anything.
		if (string.IsNullOrEmpty (ObjectId)) {
			return false;
		}
		return ObjectId.Equals (((ParseObject)obj).ObjectId);
	}

	#region ParseFields
	[ParseFieldName("rankScore")]
	public int RankScore {
		get { return GetProperty<int>("RankScore"); }
		set { SetProperty<int>(value, "RankScore"); }
	}

	[ParseFieldName("photoLink")]
	public string PhotoLink {
		get { return GetProperty<string>("PhotoLink"); }
		set { 
			SetProperty<string>(value, "PhotoLink"); 
			// The save is guarded because a user who has not signed up yet cannot be saved; the
			// value is still set locally.
			try {
				SaveAsync ();
			} catch {
				Debug.Log ("You must call SignUpAsync before calling SaveAsync.");
			}
		}
	}

	[ParseFieldName("code")]
	public string Code {
		get { return GetProperty<string>("Code"); }
		set { 
			SetProperty<string>(value, "Code");
			SaveAsync ();
		}
	}

	[ParseFieldName("opponents")]
	public Opponents Opponents {
		// Stored as a JSON string; every read deserializes a new Opponents object, so edits must
		// be assigned back to persist.
		get { return JsonUtility.FromJson<Opponents> (GetProperty<string>("Opponents")); }
		set { SetProperty<string>(JsonUtility.ToJson(value), "Opponents");  }
	}

	[ParseFieldName("potions")]
	public int Potions {
		get { return GetProperty<int>("Potions"); }
		set { 
			SetProperty<int>(value, "Potions");
			SaveAsync ();
		}
	}

	[ParseFieldName("scrolls")]
	public string Scrolls {
		get { return GetProperty<string>("Scrolls"); }
		set { 
			// No save here; the next save, such as the LeagueScore reset in GetPlayerLeague,
			// stores it.
			SetProperty<string>(value, "Scrolls");
		}
	}

	[ParseFieldName("oneSignalId")]
	public string OneSignalId {
		get { return GetProperty<string>("OneSignalId"); }
		set { 
			SetProperty<string>(value, "OneSignalId");
			SaveAsync ();
		}
	}

	[ParseFieldName("coins")]
	public int Coins {
		get { return GetProperty<int>("Coins"); }
		set { 
			SetProperty<int>(value, "Coins");
			SaveAsync ();
		}
	}

	[ParseFieldName("leagueTypeId")]
	public string LeagueTypeId {
		get { return GetProperty<string>("LeagueTypeId"); }
		set { SetProperty<string>(value, "LeagueTypeId"); }
	}

	[ParseFieldName("leagueId")]
	public string LeagueId {
		get { return GetProperty<string>("LeagueId"); }
		set { SetProperty<string>(value, "LeagueId"); }
	}

	[ParseFieldName("leagueScore")]
	public int LeagueScore {
		get { return GetProperty<int>("LeagueScore"); }
		set { 
			SetProperty<int>(value, "LeagueScore");
			SaveAsync ();
		}
	}

	[ParseFieldName("playedLeagues")]
	public string PlayedLeagues {
		get { return GetProperty<string>("PlayedLeagues"); }
		set { 
			SetProperty<string>(value, "PlayedLeagues");
			SaveAsync ();
		}
	}
		

	[ParseFieldName("coinsEarned")]
	public int CoinsEarned {
		get { return GetProperty<int>("CoinsEarned"); }
		set { 
			SetProperty<int>(value, "CoinsEarned");
			SaveAsync ();
		}
	}

	[ParseFieldName("displayedName")]
	public string DisplayedName {
		get { return GetProperty<string> ("DisplayedName");}
		set { 
			SetProperty<string>(value, "DisplayedName");
			try
			{
				SaveAsync ();
			}
			catch {
				Debug.Log ("You must call SignUpAsync before calling SaveAsync.");
			}
		}
	}
	#endregion


	public IEnumerator DownloadPhoto() {
		if (string.IsNullOrEmpty (PhotoLink))
			yield break;

		WWW www = new WWW (PhotoLink);
		yield return www;
		Photo = www.texture;
		try
		{
			SaveAsync ();
		}
		catch {
			Debug.Log ("You must call SignUpAsync before calling SaveAsync.");
		}
		// Raised after the download returns; with no PhotoLink the coroutine ends earlier and
		// nothing is raised.
		EventManager.PlayerPhotoUpdated.Invoke (this);
	}

	public IEnumerator UploadPhoto(string url) {
		// Setting PhotoLink saves at once, before the image at that url is downloaded.
		PhotoLink = url;
		WWW www = new WWW (url);
		yield return www;
		Photo = www.texture;
		SaveAsync ();
	}

	public void Init(Dictionary<string, object> dict)
	{
		// Expects all four keys in dict; Code, Coins and Potions each save in their setters, and
		// the final SaveAsync covers LeagueTypeId.
		Code = dict ["code"].ToString ();
		Coins = int.Parse (dict ["coins"].ToString ());
		Potions = int.Parse (dict ["potions"].ToString ());
		LeagueTypeId = dict ["leagueTypeId"].ToString ();
		SaveAsync ();
	}

	public void LoadLeague()
	{
		if (!string.IsNullOrEmpty (LeagueId)) {
			League currentLeague = new League ();
			currentLeague.ObjectId = LeagueId;
			// Fetches the stored league first so GetPlayerLeague can check whether it is
			// completed.
			currentLeague.Fetch(delegate(League curLeague) {
				GetPlayerLeague(curLeague);
			});
		} else {
			GetPlayerLeague ();
		}
	}

	void GetPlayerLeague(League currentLeague = null)
	{
		if (currentLeague == null) {
			// With no known league, ParseWrapper picks one for the league type, and its id is
			// saved when it differs from LeagueId.
			ParseWrapper.GetLeague (LeagueTypeId, LeagueId, delegate(object obj) {
				Debug.Log(obj);
				(obj as League).Fetch(delegate(League league) {
					if (LeagueId != league.ObjectId)
					{
						LeagueId = league.ObjectId;
						SaveAsync();
					}

					LeagueManager.Init(league);
					EventManager.DataLoaded.Invoke(DataLoader.DataType.League);
				});
			});
		} else {
			if (currentLeague.IsCompleted) {
				LeagueManager.Init (currentLeague);
				// Builds the ranking once when the league has none; for example, participants a
				// with score 10 and b with score 7 give "a 10,b 7".
				if (string.IsNullOrEmpty (currentLeague.ParticipantsOrder)) {
					string participantsOrder = string.Empty;
					foreach (Player par in LeagueManager.GetParticipants()) {
						if (!string.IsNullOrEmpty (participantsOrder))
							participantsOrder += ",";
						participantsOrder += par.ObjectId + " " + par.LeagueScore.ToString ();
					}
					currentLeague.ParticipantsOrder = participantsOrder;
					LeagueManager.CreateLeagueEntities (participantsOrder);
				}
				Debug.Log ("get league rewards");
				// Pays coins for the final position; first place also earns a scroll.
				int position = LeagueManager.GetPlayerPosition (this);
				Coins += LeagueRewards.GetRewardByLeaguePosition (position);
				if (position == 1) {
					if (string.IsNullOrEmpty (Scrolls))
						Scrolls = "00000";
					int[] scr = GetPlayerScrolls ();
					// The digit at the league number is set to 1, so the league number must be 0
					// to 4 to fit the five-character string.
					scr [LeagueManager.GetLeagueNumber()] = 1;
					// Converts each 0/1 back to its digit character, e.g. {1,0,0,1,0} becomes "10010".
					Scrolls = new string (Array.ConvertAll <int, char>(scr, delegate(int x) {return (char)('0' + x);}));
				}

				// Resetting LeagueScore saves the player, including the Scrolls value set just
				// above.
				LeagueScore = 0;

				// The zone decides whether the player moves to the next or previous league type
				// before the new league is requested.
				if (LeagueManager.GetPlayerZone (this) == "MOVE UP") {
					LeagueTypeId = LeagueType.GetLeagueTypeByID (LeagueTypeId).Next.ObjectId;
				} else if (LeagueManager.GetPlayerZone (this) == "MOVE DOWN") {
					LeagueTypeId = LeagueType.GetLeagueTypeByID (LeagueTypeId).Previous.ObjectId;
				}

				ParseWrapper.GetLeague (LeagueTypeId, LeagueId, delegate(object obj) {
					Debug.Log(obj);
					(obj as League).Fetch(delegate(League league) {
						if (LeagueId != league.ObjectId)
						{
							LeagueId = league.ObjectId;
							SaveAsync();
						}
						LeagueManager.Init(league);
						EventManager.DataLoaded.Invoke(DataLoader.DataType.League);
					});
				});

			} else {
				LeagueManager.Init(currentLeague);
				EventManager.DataLoaded.Invoke (DataLoader.DataType.League);
			}
		}
	}

	public int[] GetPlayerScrolls() {
		if (string.IsNullOrEmpty (Scrolls))
			Scrolls = "00000";
		// Pads short values to five digits; for example, "101" becomes "00101" and gives
		// {0,0,1,0,1}.
		string scrolls = Scrolls.PadLeft (5, '0');
		return scrolls.Select(c => int.Parse(c.ToString())).ToArray();
	}

	public void Fetch(UnityAction<Player> fetched)
	{
		// Failures are only logged, and fetched is not called then.
		Singleton<ParseWrapper>.Instance.StartCoroutine(Utils.TaskCoroutine(Singleton<ParseWrapper>.Instance,ParseExtensions.FetchAsync(this),(Player arg0) => 
			{
				fetched(arg0);
			},(AggregateException arg0) => 
			{
				Debug.Log(arg0.Message);
			})
		);
	}

	public override string ToString ()
	{
		// PhotoFile is always printed empty.
		return string.Format ("[Player: RankScore={0}, PhotoFile={1}, Code={2}, Opponents={3}, Potions={4}, Coins={5}, LeagueTypeId={6}, LeagueId={7}, LeagueScore={8}, CoinsEarned={9}]", RankScore, string.Empty, Code, Opponents, Potions, Coins, LeagueTypeId, LeagueId, LeagueScore, CoinsEarned);
	}
}
