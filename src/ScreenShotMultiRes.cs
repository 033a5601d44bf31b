using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Renders each listed camera into offscreen textures, one PNG per camera per resolution, saved
/// under the persistent data path.
/// </summary>
public class ScreenShotMultiRes : MonoBehaviour
{
    private bool isCapturing;
    private string sessionID;
    private Camera captureCamera;
    private int captureCount;

    [Header("-Cameras-")]
    [Space(5)]
    public bool automaticCameraDetection = true;
    public List<Camera> cameras;

    [Header("-Output-")]
    [Space(5)]
    public Vector2[] resolutions;

    [Header("-Settings-")]
    [Space(5)]
    public int antiAliasing = 4;
    public FilterMode filterMode = FilterMode.Trilinear;
    public int anisoLevel = 16;
    public float mipMapBias = -0.1f;

    [Space(20)]
    public bool doCapture;


    static event Action ShotScreenEvent;
    public static void ShotScreen() { if (ShotScreenEvent != null) ShotScreenEvent(); }

    // Called when the game is started.
    private void Start()
    {
        // 公開ビルドのとき
        bool isToBeDestroyed = true;
        // The flag is always true here, so the component destroys its own GameObject at start and
        // sessionID is never set.
        if (isToBeDestroyed)
        {
            Destroy(gameObject);
        }
        else
        {
            sessionID = DateTime.Now.ToString("yyyyMMddHHmmss");
        }
    }

    // Called when this component is enabled.
    private void OnEnable()
    {
        // Subscribing only while enabled means the static ShotScreen() reaches only enabled
        // instances.
        ShotScreenEvent += OnShotScreenEvent;
    }

    // Called when this component is disabled.
    private void OnDisable()
    {
        ShotScreenEvent -= OnShotScreenEvent;
    }

    // Called when screen shot is requested.
    private void OnShotScreenEvent()
    {
        StartCapturing();
    }

    // Called when all calculations are made.
    private void LateUpdate()
    {
        // ボタンかキーでStartCapturingを呼び出す。
        if (Input.GetKeyDown("space")) doCapture = true;

        // The flag is cleared before capturing so one key press or Inspector toggle triggers one
        // capture.
        if (doCapture)
        {
            doCapture = false;
            StartCapturing();
        }
    }

    // Detect all cameras in the scene.
    private void DetectCameras()
    {
        // Check whether the list has been initialized.
        if (cameras == null) cameras = new List<Camera>();
        // Clear the list of cameras.
        cameras.Clear();

        // Find all cameras.
        Camera[] foundCameras = Resources.FindObjectsOfTypeAll<Camera>();
        // The capture camera, cameras hidden by hideFlags and inactive cameras are all skipped.
        // FindObjectsOfTypeAll also returns assets and prefabs, which these checks filter out.
        for (int i = 0; i < foundCameras.Length; i++)
        {
            // Check whether the camera is valid.
            if (foundCameras[i] != captureCamera && foundCameras[i].hideFlags == HideFlags.None &&
                foundCameras[i].gameObject.activeInHierarchy)
            {
                // Add a valid camera.
                cameras.Add(foundCameras[i]);
            }
        }
        // Sort cameras based on their depth. 昇順
        cameras.Sort((Camera camera1, Camera camera2) => {
            // Ascending depth: the lowest-depth camera is captured first, matching the order Unity
            // draws them.
            return camera1.depth.CompareTo(camera2.depth);
        });
    }

    // Initialize a temporary camera that won't be visible to other cameras.
    private void InitCaptureCamera()
    {
        // Check whether a capture camera exists.
        if (captureCamera == null)
        {
            GameObject g = new GameObject("Capture Camera", typeof(Camera));
            captureCamera = g.GetComponent<Camera>();
            // Disabled so it never renders on its own each frame.
            captureCamera.enabled = false;
        }
    }

    // Start the screen capture.
    private void StartCapturing()
    {
        // isCapturingがfalseかつresolutions.Lengthが1以上なら
        if (!isCapturing && resolutions.Length > 0)
        {
            Debug.Log(string.Format("[{0}] Starting Screen Capture ...", GetType()));
            isCapturing = true;
            // デフォルトで全部のカメラを検出するようになっている。
            if (automaticCameraDetection) DetectCameras();
            StartCoroutine(CaptureAll());
        }
    }

    private IEnumerator CaptureAll()
    {
        // Waiting for the end of the frame lets the scene finish updating before the cameras
        // render.
        yield return new WaitForEndOfFrame();

        foreach (var resolution in resolutions)
        {
            ShotScreen(resolution);
        }
        yield return null;
        // Cleared one frame after the loop, so requests made in that frame are still ignored.
        isCapturing = false;
    }

    // Take a screenshot.
    private void ShotScreen(Vector2 resolution)
    {
        // Fractional resolution values are truncated, so 1920.7 gives 1920.
        int width = (int)resolution.x;
        int height = (int)resolution.y;
        
        // The counter goes up once per resolution, so all cameras at one resolution share a number
        // in the file name.
        captureCount++;
        
        foreach (var camera in cameras)
        {
            RenderTexture renderTexture = new RenderTexture(width, height, 24 , RenderTextureFormat.ARGB32);
            renderTexture.antiAliasing = antiAliasing;
            renderTexture.filterMode = filterMode;
            renderTexture.anisoLevel = anisoLevel;
            renderTexture.mipMapBias = mipMapBias;
            renderTexture.useMipMap = false;
            // ReadPixels reads from the active render texture, so it has to point at this camera's
            // target before the read.
            RenderTexture.active = renderTexture;
            camera.targetTexture = renderTexture;
            camera.Render();
            Texture2D texture2D = new Texture2D(width, height, TextureFormat.ARGB32, false);
            texture2D.filterMode = filterMode;
            texture2D.anisoLevel = anisoLevel;
            texture2D.mipMapBias = mipMapBias;
            texture2D.ReadPixels(new Rect(0.0f, 0.0f, width, height), 0, 0);
            texture2D.Apply();
            // アプリケーションが読み書きできるディレクトリの取得
            var path = string.Format("{0}/{1}.png", Application.persistentDataPath, GetFileName(captureCount, resolution, camera));
            //スクリーンショット
            File.WriteAllBytes(path, texture2D.EncodeToPNG());
            // ログの表示
            Debug.Log("Screenshot saved at: " + path);

            // The camera is detached and the active target cleared before the texture is
            // destroyed, so neither keeps a reference to it.
            camera.targetTexture = null;
            RenderTexture.active = null; // added to avoid errors
            DestroyImmediate(renderTexture);
            DestroyImmediate(texture2D);
        }
    }

    /// <summary>
    /// Example: session 20240101120000, count 3, 1280x720, camera "Main" gives "20240101120000_3
    /// 1280x720 Main".
    /// </summary>
    private string GetFileName(int captureCount, Vector2 resolution, Camera sourceCamera)
    {
        // ファイル名を決める ファイル.png (資料/sessionID x_解像度１ x_解像度2 _CameraName.png)
        return string.Format("{0}_{1} {2}x{3} {4}", sessionID, captureCount, (int)resolution.x, (int)resolution.y, sourceCamera.name);
    }
}
