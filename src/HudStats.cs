using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Counts GameObjects, renderers, colliders and rigidbodies in the active scene and shows them in a
/// text field.
/// </summary>
public class HudStats : MonoBehaviour
{

    /// <summary>
    /// Any code can set this flag to request a refresh on the next Update.
    /// </summary>
    public static bool refresh;

    // UI References
    public Text textStats;
    public Button buttonRefresh;

    public GameObject eventSystem;


    private Dictionary<string, int> stats;

    void Start()
    {
        stats = new Dictionary<string, int>();


        // Activate the event system if there isn't one
        if (EventSystem.current == null)
        {
            // Activated only when no EventSystem exists, so a second one is not added.
            eventSystem.SetActive(true);
        }       
        

        // Refresh stats after 1 second delay
        Invoke("RefreshStats", 1f);
    }



    void Update()
    {
        if (refresh)
        {
            refresh = false;
            RefreshStats();
        }
    }

    string StringStats()
    {
        string v = string.Empty;

        // Every key read here must be set in CollectStats first, or this throws; the 1 second
        // Invoke gives that delay.
        v += " GameObjects: " + stats["total"];
        v += "\n      active: " + stats["active"];
        v += "\n             static: " + stats["static"];
        v += "\n    inactive: " + stats["inactive"];
        v += "\n";
        v += "\n Renderers: " + stats["renderers"];
        v += "\n      Vertices: " + stats["vertices"];
        v += "\n      Faces: " + stats["faces"];
        if (stats["verticesStatic"] > 0)
            v += "\n      Static Vertices: " + stats["verticesStatic"];
        v += "\n";
        // The collider total counts only these four types. An object with two types counts twice.
        v += "\n Colliders: " + (stats["cBox"] + stats["cSphere"] + stats["cCapsule"] + stats["cMesh"]);
        if (stats["cBox"] > 0)
            v += "\n      Box: " + stats["cBox"];
        if (stats["cSphere"] > 0)
            v += "\n      Sphere: " + stats["cSphere"];
        if (stats["cCapsule"] > 0)
            v += "\n      Capsule: " + stats["cCapsule"];
        if (stats["cMesh"] > 0)
            v += "\n      Mesh: " + stats["cMesh"];
        v += "\n";
        v += "\n Rigidbobies: " + stats["rigidbodies"];
        v += "\n      Kinematic: " + stats["kinematic"];
        v += "\n      Non-Kinematic: " + (stats["rigidbodies"] - stats["kinematic"]);

        return v;
    }

    // Coroutine to gather stats and update the UI
    IEnumerator CollectStats()
    {
        // Get all objects including the inactive and ignored ones
        List<Transform> allObjects = new List<Transform>();

        foreach (GameObject g in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            // The true flag includes inactive objects, and each root's own Transform is in the
            // list too.
            allObjects.AddRange(g.GetComponentsInChildren<Transform>(true));
        }     


        // Calculate heavier stats below


        string countedObjects = string.Empty;
        // All counters go back to zero on each refresh, so repeated refreshes do not add up.
        stats.Clear();


        // Set defaults
        stats["total"] = 0;
        stats["active"] = 0;
        stats["inactive"] = 0;
        stats["static"] = 0;
        stats["renderers"] = 0;
        stats["vertices"] = 0;
        stats["verticesStatic"] = 0;
        stats["faces"] = 0;
        stats["cBox"] = 0;
        stats["cSphere"] = 0;
        stats["cCapsule"] = 0;
        stats["cMesh"] = 0;
        stats["rigidbodies"] = 0;
        stats["kinematic"] = 0;
        stats[string.Empty] = 0;

        // Gather stats
        foreach (Transform g in allObjects)
        {
            // Don't count ignored objects
            if (IsIgnored(g))
                continue;


            // Debug
            countedObjects += g.name;
            countedObjects += ", ";

            // Total objects
            stats["total"]++;

            // Enabled/Disabled
            if (g.gameObject.activeInHierarchy)
                stats["active"]++;
            else
                stats["inactive"]++;

            var gameObject = g.gameObject;

            // Mesh related
            var r = gameObject.GetComponent<Renderer>();
            if (r != null)
            {
                stats["renderers"]++;

                // The "static" count includes only renderers that have a renderer component and
                // are in a static batch.
                if (r.isPartOfStaticBatch)
                    stats["static"]++;

                var mf = gameObject.GetComponent<MeshFilter>();
                if (mf != null)
                {
                    if (!r.isPartOfStaticBatch)
                    {
                        stats["vertices"] += mf.sharedMesh.vertexCount;
                        // Uses only submesh 0, so faces in other submeshes are not counted.
                        stats["faces"] += mf.sharedMesh.GetTriangles(0).Length / 3;
                    }
                    else if (stats["verticesStatic"] == 0)
                    {
                        // Don't count static batches, they are all combined into a single mesh which is
                        // sometimes bigger than actual vertex count
                        stats["verticesStatic"] += mf.sharedMesh.vertexCount;  // The same mesh is used for all static objects, no need to count them all
                    }
                }
            }

            // Colliders
            if (gameObject.GetComponent<BoxCollider>() != null)
                stats["cBox"]++;
            if (gameObject.GetComponent<SphereCollider>() != null)
                stats["cSphere"]++;
            if (gameObject.GetComponent<CapsuleCollider>() != null)
                stats["cCapsule"]++;
            if (gameObject.GetComponent<MeshCollider>() != null)
                stats["cMesh"]++;

            // Rigidbodies
            var rb = gameObject.GetComponent<Rigidbody>();
            if (rb != null)
            {
                stats["rigidbodies"]++;

                if (rb.isKinematic)
                    stats["kinematic"]++;

            }
        }

        // Print out the objects included in the count. Useful in case you don't need to count UI for example.
        Debug.Log("counted objects: " + countedObjects);



        // Display results
        textStats.text = StringStats();

        // Enable the refresh button
        buttonRefresh.interactable = true;

        // All the work runs before this line, so it finishes within a single frame.
        yield break;
    }

    /// <summary>
    /// Layer 4 objects are left out of all counts.
    /// </summary>
    private bool IsIgnored(Transform tr)
    {
        // If the object uses layer 4, return true
        if (tr.gameObject.layer == 4)
            return true;

        return false;
    }

    // Start a coroutine that gathers stats
    public void RefreshStats()
    {
        // The button stays disabled until CollectStats turns it back on.
        buttonRefresh.interactable = false;
        StartCoroutine(CollectStats());
    }
}
