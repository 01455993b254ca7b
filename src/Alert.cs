/*
 * Shows a dialog that fills its title and message from localized string ids and closes through
 * GoBack. Accept and Cancel first pass true or false to the optional dismissDelegate, while
 * Dismiss closes without calling it.
 */
using UnityEngine;

public class Alert : PopUpMenu {
	public delegate void DismissDelegate(bool isAccepted);
	
	public tk2dTextMesh title;
	public tk2dTextMesh message;
	public DismissDelegate dismissDelegate;
	public GameObject buttonOk;
	public GameObject buttonBack;
	
	public void Show(GameObject parent, EvlalixStrings titleId, EvlalixStrings messageId, bool showButtons = true) {
		base.Show(parent, true, true);
		
		title.text = EvlalixStringManager.sharedManager().getString(titleId);
		message.text = EvlalixStringManager.sharedManager().getString(messageId);
		
		title.Commit();
		message.Commit();
		
		// With showButtons false both buttons are hidden, so the caller has to close the alert
		// itself, for example with Dismiss.
		buttonOk.SetActive(showButtons);
		buttonBack.SetActive(showButtons);
	}
	
	public void Dismiss() {
		GoBack();
	}
	
	private void Accept() {
		if (dismissDelegate != null) {
			dismissDelegate(true);
		}
		GoBack();
	}
	
	private void Cancel() {
		if (dismissDelegate != null) {
			dismissDelegate(false);
		}
		GoBack();
	}
}
