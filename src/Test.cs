using UnityEngine;

/// <summary>
/// Runs in the editor so the Inspector toggle converts right away.
/// </summary>
[ExecuteInEditMode]
public class Test : MonoBehaviour
{
    public int versionInt;
    public bool convert;
    public string version = "1.0.0";

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The toggle clears itself, so each tick converts one time.
        if (convert == true)
        {
            versionInt = CaltaLia.Utils.ConvertVersionToInt( version);
            Debug.Log(versionInt);
            convert = false;
        }
    }
}
