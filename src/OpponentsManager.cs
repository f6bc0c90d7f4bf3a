/*
 * Tracks the current player's opponents in two places: the Opponents list stored as JSON on the
 * Player, holding ids, a favourite flag and win and loss counts, and an in-memory map from object
 * id to loaded Player. On login the stored ids are loaded into the map, and each games-list update
 * adds any new opponent to both and saves. The Player getter deserializes a fresh Opponents object
 * on every call, so changes are made on one copy and written back through the setter before
 * SaveAsync.
 */
using System;
using System.Collections.Generic;
using Parse;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Serializable so JsonUtility can write the public list into the player's opponents field.
/// </summary>
[Serializable]
public class Opponents
{
    public List<Opponent> opponents = new List<Opponent>();

    public Opponents()
    {
    }

    /// <summary>
    /// Ids come out in list order, so an index here matches the same index in opponents.
    /// </summary>
    public List<string> GetIDsOnly()
    {
        List<string> ids = new List<string>();
        foreach (Opponent opp in opponents)
        {
            ids.Add(opp.id);
        }
        return ids;
    }
}

[Serializable]
public class Opponent
{
    public string id;
    public bool isFavorite;
    public int wonCount;
    public int lostCount;

    public Opponent()
    {
    }
}

public class OpponentsManager : Singleton<OpponentsManager>
{
	private Dictionary<string, Player> opponentPlayers = new Dictionary<string, Player>();

    /// <summary>
    /// Returns every cached opponent Player in dictionary enumeration order; no sorting is applied.
    /// </summary>
    public List<Player> GetLatestOpponents()
    {
        List<Player> opponents = new List<Player>();
        foreach (var opponent in opponentPlayers.Values)
        {
            opponents.Add(opponent);
        }
        return opponents;
    }

    public List<Player> GetFavoriteOpponents()
    {
        List<Player> opponents = new List<Player>();
        // Follows the stored list order and skips favourites whose Player has not been loaded into
        // the map.
        foreach (var opponent in Player.GetCurrentPlayer().Opponents.opponents)
        {
            if (opponent.isFavorite && opponentPlayers.ContainsKey(opponent.id))
            {
                opponents.Add(opponentPlayers[opponent.id]);
            }
        }
        return opponents;
    }

    public void SetFavoriteOpponent(string objectId, bool isFavorite)
    {
        var opponents = Player.GetCurrentPlayer().Opponents;
        foreach (var opponent in opponents.opponents)
        {
            if (opponent.id == objectId)
            {
                opponent.isFavorite = isFavorite;
                // Writes the modified copy back, since the getter deserializes a new object each
                // time and an edit to that copy alone is lost.
                Player.GetCurrentPlayer().Opponents = opponents;
				Player.GetCurrentPlayer().SaveAsync();
                break;
            }
        }
    }

    public bool IsFavoriteOpponent(string objectId)
    {
        foreach (var opponent in Player.GetCurrentPlayer().Opponents.opponents)
        {
            if (opponent.id == objectId)
            {
                return opponent.isFavorite;
            }
        }
        return false;
    }

    public void IncreaseCompletedGameCount(bool isWin, string objectId)
    {
        var opponents = Player.GetCurrentPlayer().Opponents;
        foreach (var opponent in opponents.opponents)
        {
            if (opponent.id == objectId)
            {
                if (isWin)
                {
                    opponent.wonCount++;
                }
                else
                {
                    opponent.lostCount++;
                }

                Player.GetCurrentPlayer().Opponents = opponents;
				Player.GetCurrentPlayer().SaveAsync();
                break;
            }
        }
    }

    void Awake()
    {
        EventManager.OnPlayerLogged += LoadOpponents;
        EventManager.GamesListUpdated += CheckOpponents;
    }
		
    void CheckOpponents(List<Game> games)
    {
		var opponents = Player.GetCurrentPlayer().Opponents;
        foreach (var game in games)
        {
            // The opponent is whichever of the two game players is not the current player.
            string opponentId = Player.GetCurrentPlayer().ObjectId == game.Player1 ? game.Player2 : game.Player1;
            if (opponentId == null) continue;
			// Ids already stored are skipped, as is the current player's own id.
			if (!opponents.GetIDsOnly().Contains(opponentId) && opponentId != Player.GetCurrentPlayer().ObjectId)
            {
                Debug.Log(opponentId);
                Opponent opp = new Opponent { id = opponentId, isFavorite = false, wonCount = 0, lostCount = 0 };
				opponents.opponents.Add(opp);
				Player opponent = new Player ();
				opponent.ObjectId = opponentId;
				Debug.Log(opponentId);
				opponentPlayers.Add (opponentId, opponent);
				// The Player created with only its id is fetched in the background; when the fetch
				// completes, the spinner that GetPlayerById may have shown is hidden.
				StartCoroutine (Utils.TaskCoroutine (this, opponent.FetchAsync (), delegate (Player player) {
					Debug.Log("Opponent updated");
					ModalWindowManager.instance.HideSpinner();
				}, null));
					
            }
        }
		// The right side is a freshly deserialized copy of the stored list, so the counts differ
		// only when opponents were added above; for example, 3 stored plus 2 new gives 5 against
		// 3, and the list is saved.
		if (opponents.opponents.Count != Player.GetCurrentPlayer().Opponents.opponents.Count)
		{
			Player.GetCurrentPlayer().Opponents = opponents;
			Player.GetCurrentPlayer().SaveAsync();
		}
    }

    public Opponent GetOpponentByPlayer(Player player)
    {
        if (Player.GetCurrentPlayer().Opponents.GetIDsOnly().Contains(player.ObjectId))
        {
            // Returns an entry of a freshly deserialized copy; changes to it are not stored unless
            // written back through Opponents.
            return Player.GetCurrentPlayer().Opponents.opponents[Player.GetCurrentPlayer().Opponents.GetIDsOnly().IndexOf(player.ObjectId)];
        }
        return null;
    }

    void LoadOpponents()
    {
        // A player with no stored opponents gets an empty list, which the setter serializes.
        if (Player.GetCurrentPlayer().Opponents == null)
        {
            Player.GetCurrentPlayer().Opponents = new Opponents();
        }

        List<string> ids = Player.GetCurrentPlayer().Opponents.GetIDsOnly();

		ParseWrapper.LoadOpponents (ids, delegate(List<ParseUser> opponents) {
			foreach (var pu in opponents) {
				// The current player is never cached as their own opponent.
				if (pu.ObjectId != Player.GetCurrentPlayer().ObjectId)
				{
					opponentPlayers[pu.ObjectId] = (Player)pu;
				}
			}
			ModalWindowManager.instance.HideSpinner();
		});
    }

    public Player GetPlayerById(string objectId)
    {
		Player player = null;
        if (opponentPlayers.TryGetValue(objectId, out player)){
			return player;
		}
		// Shows a spinner that the opponents load or a later opponent fetch hides.
		Debug.LogError ("No player with id: " + objectId);
		ModalWindowManager.instance.ShowSpinner ();
		return null;
    }
		
	public Player GetPlayerByUsername(string username)
	{
		foreach (var item in opponentPlayers) {
			if (item.Value.Username == username) {
				return item.Value;
			}
		}
		return null;
	}

    public Sprite GetOpponentPhoto(string opponentID)
    {
        if (!string.IsNullOrEmpty(opponentID) && opponentPlayers.ContainsKey(opponentID))
        {
			// Reading Photo may start a download and return null at first, in which case no sprite
			// is made; each hit builds a new Sprite with a centred pivot.
			Texture2D texture = opponentPlayers [opponentID].Photo;
            if (texture != null)
            {
				return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
        }
        return null;
    }
}
