/*
 * Shows a message box built from a prefab in Resources, with up to three buttons. The message and
 * the button labels pass through GameControl.ReplaceTags with an optional tag dictionary. Clicking
 * a button calls the stored callback with that button's number and then destroys the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DialogWindowController : MonoBehaviour
{
	public GameObject text;

	public GameObject button1;

	public GameObject button2;

	public GameObject button3;

	/// <summary>
	/// Receives 1, 2 or 3 according to the button pressed; its bool result is not read here.
	/// </summary>
	private Func<int, bool> resultCallback;

	public static void CreateWindow(Transform parent, string message, string[] buttons, Func<int, bool> callback)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		CreateWindow(parent, message, buttons, callback, dict);
	}

	public static void CreateWindow(Transform parent, string message, string[] buttons, Func<int, bool> callback, Dictionary<string, string> dict)
	{
		// The window is placed at the parent's x and y, with z forced to 0, and parented to it.
		GameObject window = Instantiate((GameObject)Resources.Load("ItemPrefabs/DialogWindow"), new Vector3(parent.position.x, parent.position.y, 0f), Quaternion.identity, parent);
		window.GetComponent<DialogWindowController>().show(message, buttons, callback, dict);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void Destr()
	{
		// Destroy takes effect at the end of the frame, so deactivating first hides the window at
		// once.
		gameObject.SetActive(false);
		Destroy(gameObject);
	}

	public void OnBtn1Click()
	{
		if (resultCallback != null)
		{
			// The callback runs before Destr, while the window still exists.
			resultCallback(1);
		}
		Destr();
	}

	public void OnBtn2Click()
	{
		if (resultCallback != null)
		{
			resultCallback(2);
		}
		Destr();
	}

	public void OnBtn3Click()
	{
		if (resultCallback != null)
		{
			resultCallback(3);
		}
		Destr();
	}

	public void show(string message, string[] buttons, Func<int, bool> callback)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		show(message, buttons, callback, dict);
	}

	public void show(string message, string[] buttons, Func<int, bool> callback, Dictionary<string, string> dict)
	{
		resultCallback = callback;
		text.GetComponent<TextMeshProUGUI>().text = GameControl.control.ReplaceTags(message, dict);
		button1.SetActive(false);
		button2.SetActive(false);
		button3.SetActive(false);
		// Labels beyond the third are ignored.
		if (buttons.Length >= 3)
		{
			button1.GetComponentInChildren<TextMeshProUGUI>().text = GameControl.control.ReplaceTags(buttons[0], dict);
			button1.SetActive(true);
			button2.GetComponentInChildren<TextMeshProUGUI>().text = GameControl.control.ReplaceTags(buttons[1], dict);
			button2.SetActive(true);
			button3.GetComponentInChildren<TextMeshProUGUI>().text = GameControl.control.ReplaceTags(buttons[2], dict);
			button3.SetActive(true);
		}
		else if (buttons.Length == 2)
		{
			button1.GetComponentInChildren<TextMeshProUGUI>().text = GameControl.control.ReplaceTags(buttons[0], dict);
			button1.SetActive(true);
			button2.GetComponentInChildren<TextMeshProUGUI>().text = GameControl.control.ReplaceTags(buttons[1], dict);
			button2.SetActive(true);
		}
		else if (buttons.Length == 1)
		{
			// A single button uses the third slot, so its click reports 3, not 1.
			button3.GetComponentInChildren<TextMeshProUGUI>().text = GameControl.control.ReplaceTags(buttons[0], dict);
			button3.SetActive(true);
		}
		// With an empty array no button is shown, so no click path closes the window.
		gameObject.SetActive(true);
	}
}
