/*
 * Hides this panel unless this is the first time it is seen on this device, and also hides it if
 * the selected game's latest stage already has a turn whose first action holds a value.
 */
using UnityEngine;
using Parse;

public class FirstTurnPanel : MonoBehaviour {

	public static FirstTurnPanel instance;

	// Use this for initialization
	void Awake () {
		instance = this;

		if (PlayerPrefs.GetInt ("FirstTurnPanel", 0) >= 1)
		{
			Hide ();
		}
		else
		{
			// The counter goes up before the stage check, so the panel never shows again, even if
			// that check hides it now.
			PlayerPrefs.SetInt ("FirstTurnPanel", PlayerPrefs.GetInt ("FirstTurnPanel", 0)+1);
			var data = Singleton<GamesManager>.Instance.GetSelectedGame ().Data;
            if (data.stages.Count > 0)
            {
                // Only the last stage is checked.
                foreach (var t in data.stages[data.stages.Count-1].turns)
                {
                    if (t.actions[0].value != string.Empty)
                    {
                        Hide();
                        break;
                    }
                }
            }
		}
	}

	public void Hide () {
		gameObject.SetActive (false);
	}
}
