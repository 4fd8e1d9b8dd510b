/*
 * Shows or hides a waiting panel with a message; Instance() returns the last object whose Awake
 * ran, or null before any has.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 等待面板
/// </summary>
public class ModalWaitting : MonoBehaviour
{
	public GameObject 	panel;
	public Text 		tMessage;

	static ModalWaitting instance;

	private void Awake()
	{
		instance = this;
	}

	public static ModalWaitting Instance()
	{
		return instance;
	}

	public void Show(string message)
	{
		tMessage.text = message;
		panel.SetActive(true);
	}

	public void ClosePanel()
	{
		panel.SetActive(false);
	}
}
