/*
 * Declares the Parse-backed league record: participants, games, capacity, a completion flag, a
 * league type and an order string. Setting the order string saves the league at once. Fetch
 * refreshes the league from the server by running the Parse task as a coroutine on the
 * ParseWrapper singleton and hands the result to a callback.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;

[ParseClassName("League")]
public class League : ParseObject  {

	[ParseFieldName("participants")]
	public IList<Player> Participants
	{
        get { return GetProperty<IList<Player>>("Participants"); }
        set { SetProperty<IList<Player>>(value, "Participants"); }
	}

	[ParseFieldName("isCompleted")]
	public bool IsCompleted
	{
        get { return GetProperty<bool>("IsCompleted"); }
        set { SetProperty<bool>(value, "IsCompleted"); }
	}

	[ParseFieldName("games")]
	public IList<Game> Games
	{
        get { return GetProperty<IList<Game>>("Games"); }
        set { SetProperty<IList<Game>>(value, "Games"); }
	}

	[ParseFieldName("capacity")]
	public int Capacity
	{
        get { return GetProperty<int>("Capacity"); }
        set { SetProperty<int>(value, "Capacity"); }
	}

	[ParseFieldName("type")]
	public LeagueType Type
	{
        get { return GetProperty<LeagueType>("Type"); }
        set { SetProperty<LeagueType>(value, "Type"); }
	}

	[ParseFieldName("participantsOrder")]
	public string ParticipantsOrder
	{
        get { return GetProperty<string>("ParticipantsOrder"); }
        // Every assignment starts a save right away, so setting this value several times in a row
        // sends several saves.
        set { SetProperty<string>(value, "ParticipantsOrder");this.SaveAsync(); }
	}

	/// <summary>
	/// On success the callback receives the fetched league. On failure only the exception message
	/// is logged and the callback is never called, so callers must not rely on it firing.
	/// </summary>
	public void Fetch(UnityAction<League> fetched){
		// The coroutine is hosted on the ParseWrapper singleton, because this ParseObject is not a
		// MonoBehaviour and cannot start coroutines itself.
		Singleton<ParseWrapper>.Instance.StartCoroutine (Utils.TaskCoroutine<League> (Singleton<ParseWrapper>.Instance,this.FetchAsync(),(League arg0) => {
			fetched(arg0);
		},(AggregateException arg0) => {
			Debug.Log(arg0.Message);
		}));
	}

    public override string ToString()
    {
        // ParticipantsOrder is not part of this text.
        return string.Format("[League: Participants={0}, IsCompleted={1}, Games={2}, Capacity={3}, Type={4}]", Participants, IsCompleted, Games, Capacity, Type);
    }
}
