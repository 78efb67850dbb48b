/*
 * Shows a share button only while a saved flag and the ads setting both allow it. After the user
 * confirms, it writes an icon texture to persistent storage as PNG and hands it, with localized
 * text and the app page address, to SocialConnector. It then grants one gem and hides the button
 * for good by clearing the saved flag.
 */
using UnityEngine;
using SmartLocalization;

public class SocialController : MonoBehaviour
{

	private const string SHARE_IMAGE_NAME = "Icon180GUI.png";

	SmartLocalization.LanguageManager languageManager;

	public void Awake() {
		this.gameObject.SetActive(SaveManager.Instance.TweetIconEnable && GameManager.IsEnabledAds);
		languageManager = LanguageManager.Instance;
	}

	public void Share() {
		SingletonMonoBehaviour<DialogManager>.Instance.ShowYesNoDialog(languageManager.GetTextValue("Dialog.Text.ConfirmShare"), 
		                                                               languageManager.GetTextValue("Dialog.ConfirmShare"), null, null, v => {
			// Resources.Load takes paths without an extension, hence the file name is stripped;
			// the PNG is rewritten on every share.
			System.IO.File.WriteAllBytes(imagePath, Resources.Load<Texture2D>("Sprites/" + System.IO.Path.GetFileNameWithoutExtension(SHARE_IMAGE_NAME)).EncodeToPNG());
			SocialConnector.Share(languageManager.GetTextValue("Text.Share"),
			                      "http://apps.example/apps/yushananoni.html", 
			                      imagePath);
			SaveManager.Instance.Gem++;
			SaveManager.Instance.TweetIconEnable = false;
			this.gameObject.SetActive(false);
		}, null);
	}

	private string imagePath
	{
		get
		{
			return Application.persistentDataPath + "/" + SHARE_IMAGE_NAME;
		}
	}
}
