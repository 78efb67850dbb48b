/*
 * Runs the game's start-up sequence as a Unity coroutine and keeps the resulting ads and server
 * flags in static state. InitWithHandler touches each data singleton in order, checks a remote
 * version document to set the ads and connection flags, initializes ads, builds the singleton
 * instance, then waits for the gem value to sync before reporting completion. ReconnectServer
 * repeats only the version check. Progress goes to an optional LoadedEventHandler, where the
 * isDone argument is true only on the final call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.Advertisements;
using UniLinq;
using System;

public class GameManager {

	private static GameManager mInstance;

	private Dictionary<string, object> intent;

	/// <summary>
	/// Set only inside InitWithHandler, so it stays null on any instance that is not created there.
	/// </summary>
	private AppCCloud appCCloud;

	private static bool isEnabledAds = false;

	/// <summary>
	/// Public and writable, so callers can change it directly as well as through IsConnectedServer.
	/// </summary>
	public static bool isConnectedServer = false;

	public delegate void LoadedEventHandler(string message, bool isDone);

	private GameManager() {
		Debug.Log ("Create GameManager instance.");
	}

	/// <summary>
	/// Each yield is a Unity wait, so this only pauses as intended when it is started with
	/// StartCoroutine.
	/// </summary>
	public static IEnumerator InitWithHandler(LoadedEventHandler loaded = null) {
		yield return new WaitForSeconds (1.0f);

		//resources load
		if (loaded != null) loaded ("Now Loading", false);
		yield return new WaitForEndOfFrame();

		ResetUpLanguage();
		yield return new WaitForSeconds (0.1f);

		AppCCloud appCCloud = (new AppCCloud()).SetMK_iOS("YOUR_APPC_MEDIA_KEY")
			.On(AppCCloud.API.CCollab).Start();

		PersonManager personManager = PersonManager.Instance;
		if (loaded != null && personManager != null) loaded ("Person Data loaded", false);
		yield return new WaitForSeconds (0.1f);

		EnemyManager enemyManager = EnemyManager.Instance;
		if (loaded != null  && enemyManager != null) loaded ("Enemy Data loaded", false);
		yield return new WaitForSeconds (0.1f);

		Debug.Log ("SaveManager Instance before");
		SaveManager saveManager = SaveManager.Instance;
		if (loaded != null && saveManager != null) loaded ("Experience Data loaded", false);
		Debug.Log ("SaveManager Instance after");
		yield return new WaitForSeconds (0.1f);

		if (loaded != null) loaded ("Charactor Data Loading", false);
		yield return new WaitForSeconds (0.1f);

		SpriteManager spriteManager = SpriteManager.Instance;
		if (loaded != null && spriteManager != null) loaded ("Charactor Data loaded", false);

		if (loaded != null) loaded ("Version Confirm", false);

		//server connect
		int retryCount = 0;
		// The elapsed seconds from this fixed start make the request URL differ on every run.
		DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
		double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
		WWW www;
		// The do-while always makes at least one request, and MAX_VERSION_CONFIRM_RETRY_COUNT caps
		// the total number of attempts; if it were 3, three failed requests would end the loop
		// with the error still set.
		do{
			www = new WWW("http://versions.example/api/von.json?t=" + timestamp);
			yield return www;
			Debug.Log ("WWW ERROR:" + www.error);
			retryCount++;
		}while(www.error != null && retryCount < Const.MAX_VERSION_CONFIRM_RETRY_COUNT);

		if(www.error != null){
			isEnabledAds = false;
			isConnectedServer = false;
		}else{
			isConnectedServer = true;
			try{
				string body = www.text;
				SimpleJSON.JSONNode json = SimpleJSON.JSONNode.Parse(body);
				int adsVersion = json["adsVersion"].AsInt;
				Debug.Log("adsVersion:" + adsVersion);
				// Ads are allowed when the server's adsVersion is at least this build's version;
				// for example, an adsVersion of 5 with an APP_VERSION of 4 turns ads on.
				isEnabledAds = adsVersion>=Const.APP_VERSION;
			}catch{
				isEnabledAds = false;
				Debug.Log("adsVersion parse error?");
			}
		}

		//inits
		if (loaded != null) loaded ("Other Initialize", false);
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
		Debug.Log ("--- Advertisement IS_Initialized:" + Advertisement.isInitialized);

		//singleton
		mInstance = new GameManager();
		mInstance.appCCloud = appCCloud;

		//first start
		if(PlayerPrefs.GetInt("TUTORIAL", 0) < 1){
			Debug.Log ("appCGem Init:" + saveManager.Gem);
			saveManager.Gem = saveManager.Gem;
		}

		saveManager.SyncGem ();
		// This has no upper bound: it polls every 0.3 seconds for as long as Gem still reads -1.
		while(saveManager.Gem == -1L){
			Debug.Log ("appCGem(-1 Loop):" + saveManager.Gem);
			yield return new WaitForSeconds (0.3f);
			saveManager.SyncGem ();
		}

		Debug.Log ("appCGem(Not -1):" + saveManager.Gem);

		//next to next scene
		if (loaded != null) loaded ("Init Compleate", true);

		yield return null;
	}

	public static GameManager Instance{
		get{
			// Init drives the whole start-up sequence, and that sequence reassigns mInstance. The
			// object returned here is therefore the one built inside InitWithHandler, which
			// carries the AppCCloud.
			if(mInstance == null){
				mInstance = new GameManager();
				mInstance.Init();
			}
			return mInstance;
		}
	}

	private void Init(){
		IEnumerator en = GameManager.InitWithHandler ();
		// Calling MoveNext directly runs each step back to back, and nothing waits on the yielded
		// WaitForSeconds or WWW objects.
		while (en.MoveNext()) {
			Debug.Log ("GameManager Init. MoveNext");
		}
	}

	public static void ResetUpLanguage()
	{
		string currentLanguageCode = PlayerPrefs.GetString("LANGUAGE_CODE");
		// When no language code is saved, Japanese system settings choose "ja" and all others
		// choose "en". The choice is saved so later calls skip this branch.
		if (string.IsNullOrEmpty(currentLanguageCode))
		{
			Debug.Log("LanguageCode is null");

			if(Application.systemLanguage == SystemLanguage.Japanese){
				currentLanguageCode = "ja";
			}else{
				currentLanguageCode = "en";
			}
			PlayerPrefs.SetString ("LANGUAGE_CODE", currentLanguageCode);
		}

		Debug.Log ("LanguageCode:" + currentLanguageCode);

		if(!string.IsNullOrEmpty(currentLanguageCode)){
			LanguageManager.Instance.ChangeLanguage(currentLanguageCode);
		}
	}

	public static bool IsEnabledAds{
		get{ return isEnabledAds; }
	}

	public static bool IsConnectedServer{
		get{ return isConnectedServer; }
	}

	/// <summary>
	/// Unlike start-up, this request has no time parameter. It changes only the two static flags
	/// and does not initialize ads or touch the singleton.
	/// </summary>
	public static IEnumerator ReconnectServer(LoadedEventHandler loaded = null){
		if (loaded != null) loaded ("Reconnect Server", false);

		//server connect
		int retryCount = 0;
		WWW www;
		do{
			www = new WWW("http://versions.example/api/von.json");
			yield return www;
			Debug.Log ("WWW ERROR:" + www.error);
			retryCount++;
		}while(www.error != null && retryCount < Const.MAX_VERSION_CONFIRM_RETRY_COUNT);

		if(www.error != null){
			isEnabledAds = false;
			isConnectedServer = false;
		}else{
			isConnectedServer = true;
			try{
				string body = www.text;
				SimpleJSON.JSONNode json = SimpleJSON.JSONNode.Parse(body);
				int adsVersion = json["adsVersion"].AsInt;
				Debug.Log("adsVersion:" + adsVersion);
				isEnabledAds = adsVersion>=Const.APP_VERSION;
			}catch{
				isEnabledAds = false;
				Debug.Log("adsVersion parse error?");
			}
		}

		if (loaded != null) loaded ("Init Compleate", true);
		yield return null;
	}

	public Dictionary<string, object> Intent{
		get{
			// Created on first access, so callers never receive null.
			if (intent == null) intent = new Dictionary<string, object>();
			return intent;
		}
	}

	public AppCCloud AppCCloud{
		get{ return appCCloud; }
	}
}
