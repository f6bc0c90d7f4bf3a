/*
 * Declares the Parse-backed league type with a name and links to the next and previous types, so
 * types can form a chain. A static list of loaded types can be searched by ID.
 */
using System.Collections.Generic;
using Parse;

[ParseClassName("LeagueType")]
public class LeagueType : ParseObject {

	public static List<LeagueType> leagueTypes;

	[ParseFieldName("name")]
	public string Name
	{
        get { return GetProperty<string>("Name"); }
        set { SetProperty<string>(value, "Name"); }
	}

	[ParseFieldName("next")]
	public LeagueType Next
	{
        get { return GetProperty<LeagueType>("Next"); }
        set { SetProperty<LeagueType>(value, "Next"); }
	}
    [ParseFieldName("previous")]
    public LeagueType Previous
    {
        get { return GetProperty<LeagueType>("Previous"); }
        set { SetProperty<LeagueType>(value, "Previous"); }
    }

	/// <summary>
	/// Unlike Bet.GetBetById, this returns null when no loaded type matches, so callers must check
	/// the result.
	/// </summary>
	public static LeagueType GetLeagueTypeByID(string id){
		foreach (LeagueType lt in leagueTypes) {
			if (lt.ObjectId == id) {
				return lt;
			}
		}
		return null;
	}
}
