/*
 * Keeps an offset between the local clock and the server date, so GetDate returns server-aligned
 * time. Until the single request started in Start answers, the offset is zero and GetDate returns
 * local time.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class ParseDate : Singleton<ParseDate>
{
	private double deltaSeconds;

	private void Start()
	{
		StartCoroutine(SyncDate());
	}

	public static DateTime GetDate()
	{
		return DateTime.Now.AddSeconds(Instance.deltaSeconds);
	}

	private IEnumerator SyncDate()
	{
		float prevTime = Time.time;

		ParseWrapper.GetServerDate
		(
			delegate(object time)
			{
				DateTime parseDateTime = (DateTime)time;
				// The seconds since the request are added, so the server time is moved forward by
				// the wait for the reply.
				parseDateTime = parseDateTime.AddSeconds(Time.time - prevTime);

				deltaSeconds = parseDateTime.Subtract(DateTime.Now).TotalSeconds;
			}
		);

		yield return null;
	}
}
