/*
 * Settings form that shows the app version and analytics user ID, and offers restore purchases,
 * cloud sync, copy-ID and contact-support actions. The developer button appears only in
 * development builds. Cloud sync logs in first if needed, then reloads and resaves player stats
 * behind the loading screen before reloading the Menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SmartLocalization;

public class UISettings : UIForm
{
	public Button buttonDeveloper;
	public Transform panelDeveloper;
	public Text textVersion;
	public Text textUserId;

	
	void Start()
	{
		textVersion.text = Application.version;

		string userID = DeltaDNA.DDNA.Instance.UserID;
		if (userID == null || userID.Length == 0)
		{
			userID = "Unknown";
		}
		textUserId.text = "User ID\n" + userID;
	}

	void OnEnable()
	{
		// The developer panel closes each time the form is enabled; the button stays reachable in
		// development builds.
		panelDeveloper.gameObject.SetActive(false);
		if (PlayerPrefsHelper.IsDevelopmentBuild())
		{
			buttonDeveloper.gameObject.SetActive(true);
		}
		else
		{
			buttonDeveloper.gameObject.SetActive(false);
		}

		EventManager.instance.onIAPPurchaseEvent.AddListener(OnIAPPurchaseEvent);
	}

	void OnDisable()
	{
		EventManager.instance.onIAPPurchaseEvent.RemoveListener(OnIAPPurchaseEvent);
	}

	public void OnDeveloperButtonClicked()
	{
		panelDeveloper.gameObject.SetActive(true);
	}

	public void OnRestorePurchasesButtonClicked()
	{
		// A false result shows a localized unavailable prompt; a true result shows nothing here.
		if (!IAPManager.instance.RestorePurchases())
		{
			MenuManager.instance.ShowPrompt(LanguageManager.Instance.GetTextValue("RestorePurchases"), LanguageManager.Instance.GetTextValue("RestorePurchasesUnavailable"));
		}
	}
	
	private void OnIAPPurchaseEvent(IAPManager.IAPPurchase purchase)
	{
	}

	public void OnSyncCloudDataButtonClicked()
	{
		LoadingScreenManager.instance.ShowLoading();
		if (CloudLogin.IsLogged())
		{
			StartCoroutine(SyncClodLoadDataCoroutine());
		}
		else
		{
			// A failed login hides the loading screen; on success it stays up until the sync
			// coroutine finishes.
			CloudLogin.Login((bool result) => {
				if (result)
				{
					StartCoroutine(SyncClodLoadDataCoroutine());
				}
				else
				{
					LoadingScreenManager.instance.HideLoading();
				}
			});
		}
	}

	public void OnCopyUserIdToClipboardButtonClicked()
	{
		string userID = DeltaDNA.DDNA.Instance.UserID;
		if (userID != null && userID.Length > 0)
		{
			// TextEditor serves only to reach the system clipboard through select-and-copy; an
			// empty ID copies nothing.
			TextEditor editor = new TextEditor();
			editor.text = userID;
			editor.SelectAll();
			editor.Copy();
		}
	}

	public void OnContactUsButtonClicked()
	{
		string userID = DeltaDNA.DDNA.Instance.UserID;
		if (userID == null || userID.Length == 0)
		{
			userID = "Not valid";
		}

		string email = "support@studio.example";
		string subject = MyEscapeURL("[Ramboat 2] FEEDBACK/SUGGESTION");
		string body = MyEscapeURL(
			"Please Enter your message here\n\n\n\n________\n\nPlease Do Not Modify This\n\n"
			+ "Model: " + DeltaDNA.ClientInfo.DeviceName
			+ "\nOS: " + DeltaDNA.ClientInfo.OperatingSystem + " " + DeltaDNA.ClientInfo.OperatingSystemVersion
			+ "\nBuild version: " + Application.version
			+ "\nUser ID: " + userID
			+ "\n\n________");
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	private string MyEscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	private System.Collections.IEnumerator SyncClodLoadDataCoroutine()
	{
		PlayerStats.instance.Load();
		// Polls once per frame until Load finishes initializing, then saves with the flag set
		// before going to Menu.
		while (!PlayerStats.instance.isInitialized)
		{
			yield return null;
		}
		PlayerStats.instance.Save(true);

		LoadingScreenManager.instance.HideLoading();

		Loading.LoadNextScene("Menu");
	}
}
