/*
 * Registers each app-specific ParseObject subclass when this component starts, so that queries and
 * fetches made after that return typed objects such as Chat or League instead of plain
 * ParseObjects.
 */
using UnityEngine;

public class ExtraParseInitialization : MonoBehaviour {

	void Start(){
		Parse.ParseObject.RegisterSubclass<Chat>();
		Parse.ParseObject.RegisterSubclass<Rank>();
		Parse.ParseObject.RegisterSubclass<Bet>();
		Parse.ParseObject.RegisterSubclass<Game>();
		Parse.ParseObject.RegisterSubclass<Player>();
		Parse.ParseObject.RegisterSubclass<Purchase>();
		Parse.ParseObject.RegisterSubclass<League>();
		Parse.ParseObject.RegisterSubclass<LeagueType>();
		Parse.ParseObject.RegisterSubclass<Configuration>();
	}
}
