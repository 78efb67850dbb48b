using UnityEngine;

/// <summary>
/// Base of the dialogs that DialogManager opens.
/// </summary>
public class BaseDialog : MonoBehaviour {

	public void Close() {
		Destroy(this.gameObject);
	}
}
