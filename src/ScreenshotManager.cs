/*
 * Captures PNG screenshots into a Screenshots folder, either from the screen scaled by a size
 * multiplier or by rendering the main camera into an off-screen texture at a base resolution times
 * that multiplier. ChangeScreenShotSize has to be polled each frame for its key check to see
 * presses.
 */
using System;
using System.IO;
using UnityEngine;

public class ScreenshotManager : MonoBehaviour
{
    [Header("#1 CURRENT RESOLUTION CAPTURE SCREENSHOT")]
    [Tooltip ("Screenshot dimensions are current screen dimensions multiplied by Supersize.")]
    [Range(1,4)] private int superSize = 1;
    private int[] superSizeOptions = { 1, 2, 3, 4 };
    private int i = 0;

    [Header("#2 HI-RES SCREENSHOT")] private Vector2 resolution = new Vector2(1920, 1080);

    public void ChangeScreenShotSize()
    {
        // Each F4 press steps the multiplier through 1, 2, 3, 4 and wraps back to 1.
        if (Input.GetKeyDown(KeyCode.F4))
        {
            i++;
            if (i >= superSizeOptions.Length)
            {
                i = 0;
            }
        }

        superSize = superSizeOptions[i];
    }

    public int GetSuperSize()
    {
        return superSize;
    }

    public Vector2 GetSuperSizeResolution()
    {
        return resolution * superSize;
    }

    public void CaptureScreenshot()
    {
        string folder = Application.dataPath;
        if (Application.isEditor)
        {
            // In the editor dataPath ends in the Assets folder, so removing it puts screenshots in
            // the project root.
            folder = folder.Replace("/Assets", string.Empty);
        }

        folder += "/Screenshots";
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }

        // Names carry pixel size and a timestamp to the second, so two same-size captures in one
        // second share a name.
        string file = string.Format("{0}/Etherborn_{1}x{2}_{3}.png", folder, Screen.width * superSize,
            Screen.height * superSize, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
        
        ScreenCapture.CaptureScreenshot(file, superSize);
    }

    public void CaptureRenderTextureScreenshot()
    {
        string folder = Application.dataPath;
        if (Application.isEditor)
        {
            folder = folder.Replace("/Assets", string.Empty);
        }

        folder += "/Screenshots";
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }

        int width = (int)resolution.x * superSize;
        int height = (int)resolution.y * superSize;
        // At multiplier 4, 1920x1080 becomes exactly 7680x4320, so these caps only bite if the
        // base resolution is raised.
        if (width > 7680)
        {
            width = 7680;
        } //8k UHD max

        if (height > 4320)
        {
            height = 4320;
        } //8k UHD max

        RenderTexture rt = new RenderTexture(width, height, 24);
        // The camera targets the texture only for this one Render call; both targetTexture and the
        // active texture are reset afterwards so screen rendering resumes.
        Camera.main.targetTexture = rt;
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        Camera.main.Render();
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        Camera.main.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        byte[] bytes = screenShot.EncodeToPNG();
        Destroy(screenShot);

        string file = string.Format("{0}/Etherborn_{1}x{2}_{3}.png", folder, width, height,
            DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));

        File.WriteAllBytes(file, bytes);
    }
}
