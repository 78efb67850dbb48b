/*
 * Forwards pointer down and up on this UI object to two inspector-assigned UnityEvents and
 * discards the pointer event data.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GUIEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public UnityEngine.Events.UnityEvent eventPointerDown;
	public UnityEngine.Events.UnityEvent eventPointerUp;

	public void OnPointerDown( PointerEventData ped )
	{
		eventPointerDown.Invoke ();
	}

	public void OnPointerUp( PointerEventData ped )
	{
		eventPointerUp.Invoke ();
	}
}
