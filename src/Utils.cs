using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

public static class Utils
{
	public static IEnumerator TaskCoroutine<T>(this MonoBehaviour owner, Task<T> task, UnityAction<T> success, UnityAction<AggregateException> fail = null)
	{
		return TaskCoroutine(owner, (Task)task, () => success(task.Result), fail);
	}

	/// <summary>
	/// Waits at least one frame, as a network task would, then calls success, or fail with the
	/// error when the task faulted.
	/// </summary>
	public static IEnumerator TaskCoroutine(this MonoBehaviour owner, Task task, UnityAction success, UnityAction<AggregateException> fail = null)
	{
		do
		{
			yield return null;
		}
		while (!task.IsCompleted);

		if (task.IsFaulted)
		{
			if (fail != null)
			{
				fail(task.Exception);
			}
		}
		else
		{
			success();
		}
	}
}
