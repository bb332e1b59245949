/*
 * Lazily creates one shared instance holding a handle to Unity's player class, then asks the
 * current Android activity to run its install method on a java.io.File built from the given path.
 */
using UnityEngine;

public class APKInstall 
{

	private static  APKInstall instance;
	private AndroidJavaClass UnityPlayer;
	private AndroidJavaClass Intent;
	private AndroidJavaClass Uri;

	private AndroidJavaObject currentActivity;

	public static APKInstall GetInstance()
	{
		if (instance == null) 
		{
			instance = new APKInstall();
			instance.initProxy();    
		}
		return instance;
	}

	private void initProxy()
	{
		UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
	}
		
	public void installAPP(string path)
	{		
		// The activity is fetched again on every install call rather than cached at creation.
		currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("install", new AndroidJavaObject("java.io.File",new AndroidJavaObject("java.lang.String",path)));//file path
	}
}
