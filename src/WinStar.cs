/*
 * Plays a star animation and waits one second before flying the star to a target. When it arrives
 * it posts a "Stars" notification, may bump a player's star count in GameSessionManagerTest, and
 * then destroys itself. The two public methods differ only in whether the count is bumped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WinStar : MonoBehaviour
{
    private float starSpeed = 5f;
    public void CollectStarForPlayer(int playernum, Transform target)
    {
        StartCoroutine(MoveToTarget(playernum, target, true));
    }

    IEnumerator MoveToTarget(int playernum, Transform target, bool isCollectStar)
    {
        Animator animator = GetComponentInChildren<Animator>();
        animator.SetTrigger("StartWinStarAnimation");
        yield return new WaitForSeconds(1.0f);

        float distance = Vector3.Distance(transform.position, target.position);
        
        // Stars closer than 4 units move at 5 units per second, and farther ones at 10. For
        // example, a distance of 6 uses speed 10 and takes about 0.6 seconds.
        if (distance < 4.0f)
        {
            starSpeed = 5;
        } else
        {
            starSpeed = 10;
        }

        // MoveTowards lands exactly on the target once a step covers the remaining distance, which
        // ends the loop. The target position is re-read each frame, so a moving target is chased.
        while (transform.position != target.position)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.position, starSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        // This fires the same trigger used at the start of the flight.
        animator.SetTrigger("StartWinStarAnimation");
        yield return new WaitForSeconds(0.5f);

        NotificationCenter.DefaultCenter().PostNotification("Stars");
        yield return new WaitForSeconds(0.5f);
        if (isCollectStar)
        {
            // Only player numbers 1 and 2 add a star; any other number just destroys the star.
            if (playernum == 1)
            {
                GameSessionManagerTest.stars1++;
            }
            else if (playernum == 2)
            {
                GameSessionManagerTest.stars2++;
            }
        }
        Destroy(this.gameObject);        
    }

    public void CollectStarForPlayerScore(int playernum, Transform target)
    {
        StartCoroutine(MoveToTarget(playernum, target, false));
    }
}
