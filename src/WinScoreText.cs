/*
 * Shows a "+count" popup in the current player's text colour, plays its animation and resets it
 * two seconds later. Awake stores each instance in the static field, so the last one to wake is
 * the one reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinScoreText : MonoBehaviour
{
    [SerializeField]
    Text winScoreText;

    [SerializeField]
    Animator animator;

    public static WinScoreText instance;

    private void Awake()
    {
        instance = this;
    }

    public void ShowWinScore(int count)
    {
        winScoreText.text = "+" + count;
        winScoreText.color = GameSessionManager.GetPlayerColorConfig(GameSessionManager.GetGamePlayerIndex(), null).text;
        animator.SetTrigger("ShowWinScore");
        // Each call schedules its own reset, so two calls within two seconds cause two resets.
        Invoke("ResetPosition", 2.0f);
    }

    void ResetPosition()
    {
        animator.SetTrigger("empty");
        winScoreText.transform.localPosition = Vector3.zero;
    }
}
