/*
 * Wraps a Parse "Game" record for a two-player turn-based match: player ids, scores, a
 * JSON-encoded GameData, one Chat per player, whose turn it is, completion flags and a bet id.
 * Update merges a freshly fetched copy into this instance. It refreshes the chats and, unless
 * blocked, copies data, scores and turn. The shouldUpdateSelectedGame flag does the blocking:
 * WillTryConfirm clears it, and Save's callbacks or DidFailConfirm set it again. TimeLeft and
 * IsLocalTurn work out turn state from the server timestamp and the current player.
 */
using UnityEngine;
using Parse;
using System;

[ParseClassName("Game")]
public class Game : ParseObject
{
    /// <summary>
    /// When false, Update only fills Player2 and refreshes a chat, so server data cannot overwrite
    /// local changes.
    /// </summary>
    public bool shouldUpdateSelectedGame = true;

    public Game() { }

    /// <summary>
    /// Compares by ObjectId only. It throws if obj is null or not a ParseObject, or if this game
    /// has no ObjectId yet.
    /// </summary>
    public override bool Equals(object obj)
    {
        return this.ObjectId.Equals(((ParseObject)obj).ObjectId);
    }

    [ParseFieldName("player1")]
    public string Player1
    {
        get { return GetProperty<string>("Player1"); }
        set { SetProperty<string>(value, "Player1"); }
    }

    [ParseFieldName("score1")]
    public int Score1
    {
        get { return GetProperty<int>("Score1"); }
        set { SetProperty<int>(value, "Score1"); }
    }

    [ParseFieldName("player2")]
    public string Player2
    {
        get { return GetProperty<string>("Player2"); }
        set { SetProperty<string>(value, "Player2"); }
    }

    [ParseFieldName("score2")]
    public int Score2
    {
        get { return GetProperty<int>("Score2"); }
        set { SetProperty<int>(value, "Score2"); }
    }

    [ParseFieldName("data")]
    public GameData Data
    {
        // Stored as a JSON string, so each get deserializes a new GameData. Changing the returned
        // object changes nothing until it is assigned back.
        get { return JsonUtility.FromJson<GameData>(GetProperty<string>("Data")); }
        set { SetProperty<string>(JsonUtility.ToJson(value), "Data"); }
    }

    [ParseFieldName("chat1")]
    public Chat Chat1
    {
        get { return GetProperty<Chat>("Chat1"); }
        set { SetProperty(value, "Chat1"); }
    }

    [ParseFieldName("chat2")]
    public Chat Chat2
    {
        get { return GetProperty<Chat>("Chat2"); }
        set { SetProperty(value, "Chat2"); }
    }

    [ParseFieldName("playerIndex")]
    public int PlayerIndex
    {
        get { return GetProperty<int>("PlayerIndex"); }
        set
        {
            // Writes, and raises TurnWasChanged, only when the value actually changes.
            if (PlayerIndex != value)
            {
                SetProperty(value, "PlayerIndex");
                EventManager.TurnWasChanged.Invoke(this);
            }
        }
    }

    [ParseFieldName("isCompleted1")]
    public bool IsCompleted1
    {
        get { return GetProperty<bool>("IsCompleted1"); }
        set { SetProperty<bool>(value, "IsCompleted1"); }
    }

    [ParseFieldName("isCompleted2")]
    public bool IsCompleted2
    {
        get { return GetProperty<bool>("IsCompleted2"); }
        set { SetProperty<bool>(value, "IsCompleted2"); }
    }

    [ParseFieldName("betId")]
    public string BetId
    {
        get { return GetProperty<string>("BetId"); }
        set { SetProperty<string>(value, "BetId"); }
    }

    public override string ToString()
    {
        return string.Format("[Game: id= {5}, Player1={0}, Score1={1}, Player2={2}, Score2={3}, Data={4}, PlayerIndex={6}]"
            , Player1
            , Score1
            , Player2
            , Score2
            , Data
            , ObjectId
            , PlayerIndex
        );
    }

    public void Update(Game game)
    {
        // Player2 is taken from the server copy only while it is unset, for example once an
        // opponent has joined.
        if (Player2 == null)
        {
            Player2 = game.Player2;
        }

        // Refreshes the other player's chat: a local player 2 fetches Chat1, and anyone else
        // fetches Chat2. The fetch task is not awaited.
        if (GameSessionManager.GetPlayerNumber(this) == 2)
            Chat1.FetchAsync();
        else
            Chat2.FetchAsync();
        // While a confirm is pending, stop here so the local move is not replaced by server
        // values.
        if (!shouldUpdateSelectedGame)
            return;

        // Chats whose data has never been loaded are fetched as well.
        if (Chat1.ChatData == null)
        {
            Chat1.FetchAsync();
        }
        if (Chat2.ChatData == null)
        {
            Chat2.FetchAsync();
        }

        Data        = game.Data;
        Score1      = game.Score1;
        Score2      = game.Score2;
        // PlayerIndex is assigned last, so TurnWasChanged listeners already see the new data and
        // scores.
        PlayerIndex = game.PlayerIndex;
    }

    public void Save()
    {
        // The spinner is hidden in both the success and the failure callback.
        ModalWindowManager.instance.ShowSpinner();
        Singleton<ParseWrapper>.Instance.StartCoroutine(Singleton<ParseWrapper>.Instance.TaskCoroutine(this.SaveAsync(),
            () =>
            {
                Debug.Log(JsonUtility.ToJson(Data));
                // Updates are re-enabled after a save whether it succeeded or failed.
                shouldUpdateSelectedGame = true;
                ModalWindowManager.instance.HideSpinner();
            },
            (AggregateException arg0) =>
            {
                Debug.Log(arg0);
                shouldUpdateSelectedGame = true;
                ModalWindowManager.instance.HideSpinner();
            }
        ));
    }

    public void WillTryConfirm()
    {
        shouldUpdateSelectedGame = false;
    }

    public void DidFailConfirm()
    {
        shouldUpdateSelectedGame = true;
    }

    public bool CanUpdate()
    {
        return shouldUpdateSelectedGame;
    }

    public Chat GetChat(int playerIndex = 0)
    {
        // An index of 0 means the current player's own index.
        if (playerIndex == 0)
            playerIndex = GameSessionManager.GetPlayerIndex();

        // Any index other than 1 returns Chat2.
        return playerIndex == 1 ? Chat1 : Chat2;
    }

    public TimeSpan TimeLeft()
    {
        // If UpdatedAt is ahead of the local date, the gap in seconds moves "now" up to UpdatedAt,
        // which yields the full 23:59:59. Otherwise the result is UpdatedAt + 23:59:59 - now. For
        // example, an update 10 hours ago gives 13:59:59, and the result turns negative past the
        // deadline. UpdatedAt.Value throws on an unsaved game.
        var seconds = UpdatedAt.Value.CompareTo(ParseDate.GetDate()) == 1 ? UpdatedAt.Value.Subtract(ParseDate.GetDate()).TotalSeconds : 0;
        return UpdatedAt.Value.AddHours(23).AddMinutes(59).AddSeconds(59) - (ParseDate.GetDate().AddSeconds(seconds));
    }

    public bool IsLocalTurn()
    {
        // && binds tighter than ||, so this is true when the current player is Player1 with index
        // 1, or Player2 with index 2.
        return Player.GetCurrentPlayer().ObjectId == Player1 && PlayerIndex == 1 || Player.GetCurrentPlayer().ObjectId == Player2 && PlayerIndex == 2;
    }
}
