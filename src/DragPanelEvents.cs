/*
 * Passes pointer presses on this UI panel to the character's MainController.onTouchScreen;
 * releases are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DragPanelEvents : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public GameObject character;

	public void OnPointerDown(PointerEventData data) {
		character.GetComponent<MainController>().onTouchScreen(data);
	}

	public void OnPointerUp(PointerEventData data) {

	}
}
