using UnityEngine;
using System;
using SmartLocalization;

/// <summary>
/// Opens the dialogs of the current scene (one per scene) under DialogParent. Each dialog closes
/// after the callback of the button that was tapped has run; a null button text shows the
/// localized default.
/// </summary>
public class DialogManager : SingletonMonoBehaviour<DialogManager> {

	public TextDialog TextDialogPrefab;
	public YesNoDialog YesNoDialogPrefab;
	public SettingDialog SettingDialogPrefab;
	public BonusDialog BonusDialogPrefab;
	public RectTransform DialogParent;

	public void ShowTextDialog(string title, string message, string closeButtonText, Action<BaseDialog> onclick) {
		TextDialog dialog = Instantiate<TextDialog>(TextDialogPrefab);
		dialog.transform.SetParent(DialogParent, false);
		dialog.SetParams(title, message, closeButtonText ?? LanguageManager.Instance.GetTextValue("Button.Close"), v => {
			if (onclick != null) {
				onclick(v);
			}
			v.Close();
		});
	}

	public void ShowYesNoDialog(string title, string message, string positiveText, string negativeText, Action<YesNoDialog> positive = null, Action<YesNoDialog> negative = null) {
		YesNoDialog dialog = Instantiate<YesNoDialog>(YesNoDialogPrefab);
		dialog.transform.SetParent(DialogParent, false);
		dialog.SetParams(title, message,
			positiveText ?? LanguageManager.Instance.GetTextValue("Button.Yes"),
			negativeText ?? LanguageManager.Instance.GetTextValue("Button.No"),
			v => {
				if (positive != null) {
					positive(v);
				}
				v.Close();
			},
			v => {
				if (negative != null) {
					negative(v);
				}
				v.Close();
			});
	}

	public void ShowSettingDialog() {
		SettingDialog dialog = Instantiate<SettingDialog>(SettingDialogPrefab);
		dialog.transform.SetParent(DialogParent, false);
		dialog.SetParams(v => v.Close());
	}

	/// <summary>
	/// The message after the last boss first falls.
	/// </summary>
	public void ShowAllClearDialog(Action<BaseDialog> onclick) {
		ShowTextDialog(LanguageManager.Instance.GetTextValue("Dialog.Title.AllClear"),
			LanguageManager.Instance.GetTextValue("Dialog.AllClear"), null, onclick);
	}

	public void ShowBonusDialog(Action<BonusDialog> onclick) {
		BonusDialog dialog = Instantiate<BonusDialog>(BonusDialogPrefab);
		dialog.transform.SetParent(DialogParent, false);
		dialog.SetParams(v => {
			if (onclick != null) {
				onclick(v);
			}
			v.Close();
		});
	}
}
