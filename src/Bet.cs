/*
 * Declares the Parse-backed bet record with an integer rate and reward, plus a static list of
 * loaded bets that can be searched by object ID.
 */
using System.Collections.Generic;
using Parse;

[ParseClassName("Bet")]
public class Bet : ParseObject {

	public static List<Bet> bets;

	[ParseFieldName("rate")]
	public int Rate
	{
        // GetProperty takes the C# property name, and the ParseFieldName attribute supplies the
        // stored key "rate".
        get { return GetProperty<int>("Rate"); }
        set { SetProperty<int>(value, "Rate"); }
	}

	[ParseFieldName("reward")]
	public int Reward
	{
        get { return GetProperty<int>("Reward"); }
        set { SetProperty<int>(value, "Reward"); }
	}

	/// <summary>
	/// Scans the static list in order and returns the first bet whose ObjectId matches; if none
	/// matches, it returns a fresh unsaved Bet rather than null.
	/// </summary>
	public static Bet GetBetById(string id){
		foreach (Bet b in bets) {
			if (b.ObjectId == id)
				return b;
		}
		return new Bet ();
	}

	public override string ToString ()
	{
		return string.Format ("[Bet: Rate={0}, Reward={1}]", Rate, Reward);
	}
}
