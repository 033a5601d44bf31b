/*
 * Shows the mean frame rate over each updateInterval of unscaled time in the attached Text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class HudFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;

    float accum   = 0; // FPS accumulated over the interval
    int   frames  = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval
    float fps;

    private Text uiText;

    void Start()
    {
        uiText = GetComponent<Text>();
        // Lifts the frame cap and turns off vsync so the display refresh does not limit the shown
        // rate.
        Application.targetFrameRate = 600;
        QualitySettings.vSyncCount = 0;
        timeleft = updateInterval;
        
    }

    void Update()
    {
        timeleft -= Time.unscaledDeltaTime;
        // Averages per-frame rates: frames of 0.01 s and 0.02 s give (100 + 50) / 2 = 75.
        accum += 1.0f / Time.unscaledDeltaTime;
        ++frames;
 
        if (timeleft <= 0.0)
        {
            fps = accum / frames;
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
            uiText.text = fps.ToString("00.0") + " FPS";
   
        }
    }
}
