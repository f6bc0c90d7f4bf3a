/*
 * Plays the game-over screen as one coroutine. It moves the board into place, drops in a win, loss
 * or pass-and-play title, drops the board panel, reveals player data and hats, plays smoke and
 * scores per player, bounces the winner's wizard, and then reveals the statistics before asking
 * for a rating. Player indices are 1-based. SetOpponentAsFavourite toggles the favourite mark and
 * refreshes its indicator.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameOver : MonoBehaviour
{
    [SerializeField]
    GameObject[] titles;

    [SerializeField]
    GameObject board;

    [SerializeField]
    Transform contentBoard;

    [SerializeField]
    GameObject[] playersData;

    [SerializeField]
    GameObject[] playersScore;

    [SerializeField]
    Animator[] playersSmoke;

    [SerializeField]
    GameObject[] winHat;

    [SerializeField]
    GameObject[] loseHat;

    [SerializeField]
    GameObject[] wizards;

    [SerializeField]
    Text favourite;

    [SerializeField]
    GameObject rematch;

    [SerializeField]
    GameObject opponent;

    [SerializeField]
    GameObject[] statisticsSequence;

    [SerializeField]
    GameObject statisticsParent;

    /// <summary>
    /// Declared as IEnumerator, so Unity runs Start as a coroutine, and each yield spreads the
    /// sequence over frames.
    /// </summary>
    IEnumerator Start() 
    {
        board.transform.SetParent(contentBoard);
        // The board is shrunk to 40% and centred inside contentBoard before the panel animates in.
        board.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        board.transform.localPosition = Vector3.zero;

        favourite.enabled = OpponentsManager.Instance.IsFavoriteOpponent(GameSessionManager.GetOpponentID());

        // Rematch is offered only when this player won.
        if(GameSessionManager.GameWinnerIndex() == GameSessionManager.GetPlayerIndex())
        {
            rematch.SetActive(true);
        }

        yield return new WaitForSeconds(0.1f);

        // The landing spot is titles[0] in pass-and-play and titles[1] otherwise, so the loss
        // title (titles[2]) lands where the win title sits.
        Vector3 targetPosition = GameSessionManager.IsPassAndPlayMode() ? titles[0].transform.position : titles[1].transform.position;
        GameObject title = GameSessionManager.IsPassAndPlayMode() ? titles[0] : GameSessionManager.GameWinnerIndex() == GameSessionManager.GetPlayerIndex() ? titles[1] : titles[2];

        title.SetActive(true);
        if(GameSessionManager.IsPassAndPlayMode() || GameSessionManager.GameWinnerIndex() == GameSessionManager.GetPlayerIndex())
        {
            NotificationCenter.DefaultCenter().PostNotification("WinGame");
        }
       
        // Bounce: it starts 3 units above, falls at 10 units per second to 1 unit below, rises
        // back to the target, and then snaps exactly, because frame steps overshoot.
        title.transform.position = targetPosition + new Vector3(0, 3f, 0);

        while (title.transform.position.y > targetPosition.y - 1f)
        {
            title.transform.position -= new Vector3(0, Time.deltaTime * 10f, 0);
            yield return new WaitForEndOfFrame();
        }

        while (title.transform.position.y < targetPosition.y)
        {
            title.transform.position += new Vector3(0, Time.deltaTime * 10f, 0);
            yield return new WaitForEndOfFrame();
        }

        title.transform.position = targetPosition;

        // The title's children are shown only after it lands.
        foreach (Transform t in title.transform)
            t.gameObject.SetActive(true);
  
        yield return new WaitForSeconds(0.1f);

        targetPosition = contentBoard.position;
        // The same bounce for the board panel, starting 5 units above and moving at 5 units per
        // second.
        contentBoard.position = targetPosition + new Vector3(0, 5f, 0);
        contentBoard.gameObject.SetActive(true);

        while (contentBoard.transform.position.y > targetPosition.y - 1f)
        {
            contentBoard.transform.position -= new Vector3(0, Time.deltaTime * 5f, 0);
            yield return new WaitForEndOfFrame();
        }

        while (contentBoard.transform.position.y < targetPosition.y)
        {
            contentBoard.transform.position += new Vector3(0, Time.deltaTime * 5f, 0);
            yield return new WaitForEndOfFrame();
        }

        contentBoard.position = targetPosition;
     
        yield return new WaitForSeconds(0.5f);

        foreach (GameObject playerData in playersData)
            playerData.SetActive(true);

        // Outside pass-and-play, both branches hide the lose hat in the winner's slot: winner 1
        // maps to loseHat[0] and winner 2 to loseHat[1].
        if (GameSessionManager.IsPassAndPlayMode())
        {
            foreach (var hat in winHat)
                hat.SetActive(false);

            foreach (var hat in loseHat)
                hat.SetActive(false);
        }
        else if (GameSessionManager.GameWinnerIndex() == GameSessionManager.GetPlayerIndex())
            loseHat[GameSessionManager.GameWinnerIndex() - 1].SetActive(false);
        else if (GameSessionManager.GameWinnerIndex() != GameSessionManager.GetPlayerIndex())
            loseHat[GameSessionManager.GetPlayerIndex() == 1 ? 1 : 0].SetActive(false);

        yield return new WaitForSeconds(0.5f);

        // playersSmoke and playersScore are indexed by position in playersData, so both need at
        // least as many entries.
        for (int i = 0; i < playersData.Length; i++)
        {
            playersSmoke[i].SetTrigger("ShowSmoke");
            NotificationCenter.DefaultCenter().PostNotification("Smoke_1");
            yield return new WaitForSeconds(0.2f);
            playersScore[i].SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(0.5f);

        // The 1-based winner index picks the wizard: winner 2 uses wizards[1].
        GameObject wizard = wizards[GameSessionManager.GameWinnerIndex() - 1];

        wizard.SetActive(true);

        // In local units at 300 per second, the wizard rises to 200, dips to 150 and settles near
        // 180; it is not snapped, so it stops just past each threshold.
        while (wizard.transform.localPosition.y < 200f)
        {
            wizard.transform.localPosition += new Vector3(0, Time.deltaTime*300f, 0);
            yield return new WaitForEndOfFrame();
        }

        while (wizard.transform.localPosition.y > 150f)
        {
            wizard.transform.localPosition -= new Vector3(0, Time.deltaTime * 300f, 0);
            yield return new WaitForEndOfFrame();
        }

        while (wizard.transform.localPosition.y < 180f)
        {
            wizard.transform.localPosition += new Vector3(0, Time.deltaTime * 300f, 0);
            yield return new WaitForEndOfFrame();
        }

        if (!GameSessionManager.IsPassAndPlayMode())
        {
            opponent.SetActive(true);
        }

        yield return new WaitForSeconds(0.1f);

        // Pass-and-play enlarges the statistics 1.8 times and moves them down 150 units.
        if (GameSessionManager.IsPassAndPlayMode())
        {
            statisticsParent.transform.localScale = Vector3.one * 1.8f;
            statisticsParent.transform.localPosition += new Vector3(0, -150f);
        }
        for (int i = 0; i < statisticsSequence.Length; i++)
        {
            statisticsSequence[i].SetActive(true);
            // Items 1, 5, 9 and so on punch in, shrinking from 3 to 1 at 5 per second (about 0.4 s
            // each); the others appear instantly.
            if(i%4 == 1)
            {
                statisticsSequence[i].transform.localScale = Vector3.one * 3f;
                while (statisticsSequence[i].transform.localScale.y > 1f)
                {
                    statisticsSequence[i].transform.localScale -= Vector3.one *Time.deltaTime * 5f;
                    yield return new WaitForEndOfFrame();
                }
                statisticsSequence[i].transform.localScale = Vector3.one;
            }
        }
        yield return new WaitForSeconds(1f);
        ModalWindowManager.instance.ShowRateUs();
    }

    public void SetOpponentAsFavourite()
    {
        // Toggles the favourite, and then re-reads the stored state to show or hide the indicator.
        OpponentsManager.Instance.SetFavoriteOpponent(GameSessionManager.GetOpponentID(), !OpponentsManager.Instance.IsFavoriteOpponent(GameSessionManager.GetOpponentID()));
        favourite.enabled = OpponentsManager.Instance.IsFavoriteOpponent(GameSessionManager.GetOpponentID());
    }
}
