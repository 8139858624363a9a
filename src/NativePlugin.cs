/*
 * When the singleton component wakes, it reads the Android build version and GLES3 support once
 * from the current Unity activity and keeps both values for later queries.
 */
using UnityEngine;


public class NativePlugin : ISingletonDontDestroy<NativePlugin>
{
    private AndroidJavaObject curActivity;
    private int androidBuildVersion;

    public bool supportGLES3 = true;

    private void Awake()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        curActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

        this.androidBuildVersion = curActivity.Call<int>("GetBuildVersion");
        Debug.Log("Android Build Version: " + this.androidBuildVersion);

        // This call and the one above require the activity to define these Java methods. A
        // returned value of 0 or less marks GLES3 as unsupported.
        int gles3 = curActivity.Call<int>("GetSupportGLES3");
        supportGLES3 = gles3 > 0;
        Debug.Log("support gles3: " + this.supportGLES3);
    }

    public int GetAndroidBuildVersion()
    {
        return this.androidBuildVersion;
    }

    protected override void OnDestroy()
    {
    }
}
