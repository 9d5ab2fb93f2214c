using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prototype;
using System;

/// <summary>
/// GoogleAnalytics start
/// </summary>
public static class GoogleAnalytics
{
    private const string ANALYTICS_ID_PARAM = "GOOGLE_ANALYTICS_ID";

    private static string PropertyID = string.Empty;

    // See https://www.google.com/analytics/web/?authuser=0#management/Settings
    private const string AndroidPropertyID = "UA-XXXXXXXX-X";
    private const string IOSPropertyID = "UA-XXXXXXXX-X";
    private const string WPPropertyID = "UA-XXXXXXXX-X";

    //package id
    private static string BundleID = "com.Company.name";
    //app version
    private static string AppVersion = "1.0";

    private static string 	screenResolution;
    private static string	clientID;
    private static string	userLanguage;

    static GoogleAnalytics()
    {
		PropertyID = GetAnalyticsID();
        UnityEngine.Debug.Log("GoogleAnalytics: started with id=" + PropertyID);

        //Cache product info badges
        BundleID = Application.identifier;
        AppVersion = Application.version;
        screenResolution = Screen.width + "x" + Screen.height;
		string uid = Utils.GetUID();
		clientID = WWW.EscapeURL(uid);
        
        AppVersion = GetPlatform() + BundleID + "_" + AppVersion;
        PropertyID = WWW.EscapeURL(PropertyID);
        BundleID = WWW.EscapeURL(BundleID);
        AppVersion = WWW.EscapeURL(AppVersion);

        userLanguage = Application.systemLanguage.ToString().ToLower();
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void AwakeStatic()
    {

    }

	private static string GetAnalyticsID()
	{
		return GetPropertyID().Trim();
	}

	private static string GetPropertyID()
	{
		ProjectSettingsContainer settings = PrototypeSettings.settings;	

		string currentID = string.Empty;	

	#if UNITY_ANDROID
		currentID = settings.android_analytics_id;
		if (string.IsNullOrEmpty(currentID)) currentID = AndroidPropertyID;
	#elif UNITY_IOS
		currentID = IOSPropertyID;
	#elif UNITY_WSA
		currentID = WPPropertyID;
	#endif

		return currentID;
	}

    private static string GetPlatform()
    {
        string prefix = string.Empty; 

        switch (Application.platform)
        {
		case RuntimePlatform.Android:
			prefix = "a";
			break;
		case RuntimePlatform.IPhonePlayer:		
			prefix = "i";	
			break;
		case RuntimePlatform.WSAPlayerARM:		
		case RuntimePlatform.WSAPlayerX64:	
		case RuntimePlatform.WSAPlayerX86:
			prefix = "w";	
			break;
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXEditor:
                prefix = "editor";
                break;
            case RuntimePlatform.WebGLPlayer:
                prefix = "web";
                break;
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.LinuxPlayer:
            case RuntimePlatform.OSXPlayer:
                prefix = "PC";
                break;
        }

        if (!string.IsNullOrEmpty(prefix)) prefix += "_";
        return prefix;
    }

	public static void LogScreen(string title)
	{
    	title = AppVersion + "_" + title;
    	title = WWW.EscapeURL (title);
	
		string url = "http://www.google-analytics.com/collect?v=1&ul=" + userLanguage + "&t=appview&sr=" + screenResolution + "&an=" + BundleID + "&tid=" + PropertyID + "&aid=" + BundleID + "&cid=" + clientID + "&_u=.sB&av=" + AppVersion + "&_v=ma1b3&cd=" + title + "&qt=2500&z=185";

		CoroutineHandler.Start (Process (url));
	}

	public static void LogEvent(string titleCat, string titleAction, string titleLabel = "", int value = 0)
	{
		titleCat = WWW.EscapeURL(titleCat);
		titleAction = WWW.EscapeURL(titleAction);
		titleLabel = (titleLabel == "CLIENT_ID" ? clientID : WWW.EscapeURL(titleLabel));

		string url = "http://www.google-analytics.com/collect?v=1&ul=" + userLanguage + "&t=event&sr=" + screenResolution + "&an=" + BundleID + "&tid=" + PropertyID + "&aid=" + BundleID + "&cid=" + clientID + "&_u=.sB&av=" + AppVersion + "&_v=ma1b3&ec=" + titleCat + "&ea=" + titleAction + "&ev=" + value + "&el=" + titleLabel + "&qt=2500&z=185";

		CoroutineHandler.Start (Process (url));
	}

	public static void LogError(string description, bool isFatal)
	{
		description = WWW.EscapeURL (description);
		int fatal = isFatal ? 1 : 0;

		string url = "http://www.google-analytics.com/collect?v=1&ul=" + userLanguage + "&t=exception&sr=" + screenResolution + "&an=" + BundleID + "&tid=" + PropertyID + "&aid=" + BundleID + "&cid=" + clientID + "&_u=.sB&av=" + AppVersion + "&_v=ma1b3&exd=" + description + "&exf=" + fatal + "&qt=2500&z=185";

		CoroutineHandler.Start(Process(url));
	}

	private static IEnumerator Process(string url)
	{
		using (WWW www = new WWW(url))
		{
			yield return www;

			if (!string.IsNullOrEmpty (www.error)) 
			{
				Debug.LogError ("GoogleAnalytics: error sending event - " + www.error);
			}
		}
	}
}

//GoogleAnalytics end
