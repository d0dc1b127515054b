/*
 * OpenPanelInfo writes the given text into lblInfo, then shows panelInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialControllerQUARELOR : MonoBehaviour {

	public RectTransform panelInfo;
	public Text lblInfo;

	public void OpenPanelInfo (string information) {
		lblInfo.text = information;
		panelInfo.gameObject.SetActive (true);
	}
}
