/*
 * Captures a reduced-size image from the assigned camera and writes it as a PNG in the app's
 * persistent data folder. The static Shot call goes through the instance stored in Awake, so Awake
 * must have run first. TackCapture sizes a rectangle and starts a coroutine that renders the
 * camera into a RenderTexture, copies its pixels into a Texture2D, and writes the encoded bytes to
 * the cached path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ScreenShotUtil : MonoBehaviour
{
    private const float SCREEN_SHOT_WIDTH = 240f;
    public const string CAPTURE_FILE_NAME = "cloud_ball.png";

    /// <summary>
    /// Holds the last instance whose Awake ran; Shot calls through it.
    /// </summary>
    private static ScreenShotUtil mInstance;
    public Camera captureCamera;

    private static string mPicturePath;


    private void Awake()
    {
        mInstance = this;
    }

    public static void Shot()
    {
        mInstance.TackCapture();
    }

    private void TackCapture()
    {
        // Scales so the width becomes 240 pixels, e.g. 1080x1920 gives scale 0.222 and a
        // 240x426.67 rect, truncated to 240x426 by the int casts.
        var scale = SCREEN_SHOT_WIDTH / Screen.width;
        StartCoroutine(CaptureCamera(captureCamera,
            new Rect(0, 0, Screen.width * scale, Screen.height * scale),
            GetPicturePath()));
    }

    private IEnumerator oldCaptureCamera(Rect rect)
    {
        int width = Screen.width;
        int height = Screen.height;

        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB565, false);
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();
        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);

        Stream flstr = new FileStream(mPicturePath, FileMode.Create);
        BinaryWriter sw = new BinaryWriter(flstr, Encoding.Unicode);
        sw.Write(bytes);
        sw.Close();
        flstr.Close();

    }

    IEnumerator CaptureCamera(Camera camera, Rect rect, string imgPath)
    {
        yield return new WaitForEndOfFrame();
        // 初始化RenderTexture  
        RenderTexture render = new RenderTexture((int)rect.width, (int)rect.height, 24);

        // The camera draws into the texture only while targetTexture is set; it is cleared below
        // so the camera renders to the screen again.
        camera.targetTexture = render;
        camera.Render();

        yield return new WaitForEndOfFrame();
        //激活这个rt, 并从中“读取”像素。  
        RenderTexture.active = render;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        // ReadPixels copies from RenderTexture.active, so the activation above must come first.
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();

        camera.targetTexture = null;
        RenderTexture.active = null;

        Destroy(render);

        yield return new WaitForEndOfFrame();

        byte[] bytes = screenShot.EncodeToPNG();
        Destroy(screenShot);
        System.IO.File.WriteAllBytes(imgPath, bytes);


    }

    public static string GetPicturePath()
    {
        // The path is built once and cached in the static field.
        if (string.IsNullOrEmpty(mPicturePath))
        {
            mPicturePath = Application.persistentDataPath + "/" + CAPTURE_FILE_NAME;
        }

        return mPicturePath;
    }
}
