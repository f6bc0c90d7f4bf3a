/*
 * Fills the stats panel texts with the win and loss totals and each one's share in percent.
 */
using UnityEngine;
using UnityEngine.UI;

public class FavouriteOpponentsGraphStats : MonoBehaviour
{
    [SerializeField]
    Text tTotalCount;

    [SerializeField]
    Text tWonCount;

    [SerializeField]
    Text tWonPercent;

    [SerializeField]
    Text tLostCount;

    [SerializeField]
    Text tLostPercent;

    public void SetData(int wonCount, int loseCount)
    {
        tTotalCount.text = (wonCount + loseCount).ToString();
        tWonCount.text = wonCount.ToString();
        // A zero total shows "0%" instead of dividing by zero; otherwise, for example, 3 won and 1
        // lost gives "75%". The float is formatted unrounded, so 1 of 3 shows as about
        // "33.33333%".
        tWonPercent.text = wonCount + loseCount == 0 ? "0%" : ((float)wonCount/(wonCount + loseCount) * 100f).ToString() + "%";
        tLostCount.text = loseCount.ToString();
        tLostPercent.text = wonCount + loseCount == 0 ? "0%" : ((float)loseCount/(wonCount + loseCount) * 100f).ToString() + "%";
    }
}
