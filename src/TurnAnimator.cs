/*
 * Animates a confirmed turn. Each placed tile sparkles, and each placed tile on a star cell also
 * sends a star to the player's target. Each changed tile smokes, and the turn's score is shown.
 * Half a second later the follow-up notifications are posted.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the accepted turn on the board, then hands over to the pad and the save.
/// </summary>
public class TurnAnimator : MonoBehaviour
{
	public static TurnAnimator instance;

	[SerializeField]
	private Grid grid;
	[SerializeField]
	private GameObject winStarPrefab;
	// Where the stars fly, one per player: index 0 for player 1.
	[SerializeField]
	private Transform[] starTargets;

	void Awake()
	{
		instance = this;
	}

	public IEnumerator ConfirmTurnAction()
	{
		ConfirmLetters.FinishConfirm();
		int playerIndex = GameSessionManager.GetGamePlayerIndex();

		foreach (int position in ConfirmLetters.positions)
		{
			grid.cells[position].GetComponentInChildren<LetterButton>().PlaySparkleEffect();
			if (ModelHelper.model.starsCellsIndexes.Contains(position))
			{
				GameObject star = (GameObject)Instantiate(winStarPrefab, grid.cells[position].transform.position, Quaternion.identity, transform);
				star.GetComponent<WinStar>().CollectStarForPlayer(playerIndex, starTargets[playerIndex - 1]);
			}
		}
		foreach (int position in ConfirmLetters.changedPositions)
		{
			grid.cells[position].GetComponentInChildren<LetterButton>().PlaySmokeEffect();
		}
		// Each placed or changed tile counts one point, as in CalculateGameData: 3 placed plus 2
		// changed shows 5.
		WinScoreText.instance.ShowWinScore(ConfirmLetters.positions.Count + ConfirmLetters.changedPositions.Count);

		yield return new WaitForSeconds(0.5f);

		// PostNotification calls receivers synchronously through SendMessage, so the wizard, new
		// letters, save and confirm handlers run in this order. SaveTurn carries false as its
		// data.
		NotificationCenter.DefaultCenter().PostNotification("AnimateWizard");
		NotificationCenter.DefaultCenter().PostNotification("CreateNewLetters");
		NotificationCenter.DefaultCenter().PostNotification(this, "SaveTurn", false);
		NotificationCenter.DefaultCenter().PostNotification("ConfirmTurn");
	}
}
