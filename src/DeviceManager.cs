/*
 * Chooses an asset scale and a quality tier once from the running platform and the screen height,
 * so that the asset path and the scaling match the display. Initialise must run before
 * GetPathForAssetQuality or AssetScale are read. iPhone and unlisted platforms set nothing, so
 * AssetScale stays 0 there.
 */
using UnityEngine;

public static class DeviceManager
{

	private static AssetQuality AssetQuality { get; set; }
	public static int AssetScale { get; private set; }
	
	public static void Initialise()
	{
		InitialisePlatform();
	}

	public static string GetPathForAssetQuality()
	{
		switch (AssetQuality) {
			case AssetQuality.HDx2:
			return "hdx2";

			case AssetQuality.HDx3:
			return "hdx3";

			case AssetQuality.HDx4:
			return "hdx4";
		}

		return "hdx2";
	}

	private static void InitialisePlatform()
	{
		switch (Application.platform) {
			case RuntimePlatform.IPhonePlayer:
			InitialiseIPhone();
			break;

			case RuntimePlatform.Android:
			InitialiseAndroid();
			break;

			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.WindowsWebPlayer:
			InitialiseForWebPlayer();
			break;

			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:
			InitialiseEditor();
			break;
		}
	}

	private static void InitialiseIPhone()
	{

	}

	private static void InitialiseAndroid()
	{
		DisplayMetricsAndroid.Initialise();

		// For example, a screen 1080 pixels high fails the 800 test and passes the 1080 test,
		// which gives scale 3 and hdx3.
		if (DisplayMetricsAndroid.HeightPixels <= 800) {
			AssetScale = 2;
			AssetQuality = global::AssetQuality.HDx2;
		} else if (DisplayMetricsAndroid.HeightPixels <= 1080) {
			AssetScale = 3;
			AssetQuality = global::AssetQuality.HDx3;
		} else if (DisplayMetricsAndroid.HeightPixels <= 1600) {
			AssetScale = 4;
			AssetQuality = global::AssetQuality.HDx4;
		} else {
			// Heights above 1600 drop back to the smallest tier instead of going on upward.
			AssetScale = 2;
			AssetQuality = global::AssetQuality.HDx2;
		}
	}

	private static void InitialiseForWebPlayer()
	{
		AssetScale = 2;
		AssetQuality = global::AssetQuality.HDx2;
	}
	
	private static void InitialiseEditor()
	{
		// The editor thresholds differ from the Android ones: 768 and 1536 instead of 800 and
		// 1600.
		if (Screen.height <= 768) {
			AssetScale = 2;
			AssetQuality = global::AssetQuality.HDx2;
		} else if (Screen.height <= 1080) {
			AssetScale = 3;
			AssetQuality = global::AssetQuality.HDx3;
		} else if (Screen.height <= 1536) {
			AssetScale = 4;
			AssetQuality = global::AssetQuality.HDx4;
		} else {
			AssetScale = 2;
			AssetQuality = global::AssetQuality.HDx2;
		}
	}

}
