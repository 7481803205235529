/*
 * Starts a purchase restore when the attached Button is clicked, then shows a result object plus a
 * success or fail object depending on the outcome.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Restore in app purchases on all supported platforms.
/// </summary>
[RequireComponent(typeof(Button))]
public class RestoreButton : MonoBehaviour {

	public GameObject onRestored;
	public GameObject onSuccess;
	public GameObject onFail;

	private void Awake() {
		GetComponent<Button>().onClick.AddListener(Restore);
	}

	private void Restore () {

		UnityIAP.RestoreTransactions(OnRestored);
	}

	private void OnRestored(bool success) {
		// Hides both outcome objects first so only the one matching this result stays visible
		// after repeated restores.
		onRestored.SetActive(true);
		onSuccess.SetActive(false);
		onFail.SetActive(false);
		if(success) {
			onSuccess.SetActive(true);
		}
		else {
			onFail.SetActive(true);
		}
	}
}
