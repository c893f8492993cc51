using TMPro;
using UnityEngine;

/// <summary>
/// Shows the current objective, a header and a text.
/// </summary>
public class ObjectiveWindow : MonoBehaviour {
	public TextMeshProUGUI Header;
	public TextMeshProUGUI Text;

	public void SetObjective (string header, string text) {
		Header.text = header;
		Text.text = text;
		Header.gameObject.SetActive (true);
		Text.gameObject.SetActive (true);
	}

	public void ClearObjective () {
		Header.text = string.Empty;
		Text.text = string.Empty;
		Header.gameObject.SetActive (false);
		Text.gameObject.SetActive (false);
	}
}
