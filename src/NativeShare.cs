/*
 * Captures the scene into an offscreen render texture and shares it through an Android send
 * intent. Init must run first to allocate the 500-pixel-wide textures. DoScreenshot renders each
 * non-excluded camera into the shared render texture, and PrepareScreenshotTexture copies it into
 * a readable texture. ShareScreenshotWithText then writes that texture as a PNG to persistent
 * storage and opens the system chooser through Share.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class NativeShare {
    private static NativeShare g_instance;
    
    private Texture2D screenshotTexture;
    private RenderTexture renderTexture;

    /// <summary>
    /// Set by DoScreenshot and never cleared here, so later shares reuse the earlier render unless
    /// DoScreenshot is called again.
    /// </summary>
    private bool screenshotDone;


    public NativeShare() {
    }

    public static NativeShare GetInstance() {
        if(g_instance == null)
            g_instance = new NativeShare();
        return g_instance;
    }

    public Texture2D GetScreenshotTexture() {
        return screenshotTexture;
    }

    public void Init() {
        screenshotTexture = new Texture2D(500, DNConstants.SHARE_IMAGE_HEIGHT, TextureFormat.RGB24, false);
        renderTexture = new RenderTexture(500, DNConstants.SHARE_IMAGE_HEIGHT, 24, RenderTextureFormat.ARGB32);
        renderTexture.filterMode = FilterMode.Bilinear;
        renderTexture.antiAliasing = 4;
        renderTexture.autoGenerateMips = false;
    }

    public void DoScreenshot(List<Camera> cameras_to_exclude) {
        // Cameras render into the same target in Camera.allCameras order, so later cameras draw
        // over earlier ones as their clear settings allow; resetting each target to null lets the
        // camera draw to the screen again.
        for(int i=0;i<Camera.allCameras.Length;++i) {
            Camera current_camera = Camera.allCameras[i];
            if(cameras_to_exclude.Contains(current_camera))
                continue;

            current_camera.targetTexture = renderTexture;
            current_camera.Render();
            current_camera.targetTexture = null;       
        }

        screenshotDone = true;
    }

    public void PrepareScreenshotTexture() {
        // ReadPixels reads from the active render texture, so it is set before the copy and
        // cleared afterwards.
        RenderTexture.active = renderTexture;
        screenshotTexture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0, false);
        screenshotTexture.Apply(false);
        RenderTexture.active = null;
    }

    public void ShareScreenshotWithText(string text) {
        try {
            if(!screenshotDone)
                DoScreenshot(new List<Camera>());

            PrepareScreenshotTexture();

            string path = Application.persistentDataPath + "/perfect_tower_screenshot.png";
            File.WriteAllBytes(path, screenshotTexture.EncodeToPNG());

            Share(text, path, string.Empty, "Perfect Tower");
        }
        catch(System.Exception e) {
            Debug.Log("Share error: " + e);
        }
    }

    public void Share(string share_text, string image_path, string url, string subject = "") {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + image_path);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);

        intentObject.Call<AndroidJavaObject>("setType", "image/png");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), share_text);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
        currentActivity.Call("startActivity", jChooser);
    }
}
