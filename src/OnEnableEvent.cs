/*
 * Invokes the inspector-assigned event each time the component becomes enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnEnableEvent : MonoBehaviour
{
    public UnityEvent onEnableEvent;
    void OnEnable()
    {
        onEnableEvent.Invoke();
    }
}
