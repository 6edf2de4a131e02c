/*
 * Lets the player drag a physics object with the mouse and records the drag. While dragging, the
 * rigidbody's velocity pulls the object toward the cursor at its current depth, and each frame's
 * rounded position and time since Start are stored. On release the object stops, consecutive
 * repeats are removed from the position and time lists together, and the name, final position,
 * path and times are logged. In scenes whose name contains 'Retrival', the first release also
 * registers one drag.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ObjectMovement : MonoBehaviour
{
    public Transform objectMoved;
    private Rigidbody rb;
    private Vector3 finalPosition;
    /// <summary>
    /// The path and timestamps lists stay index-aligned and are never cleared, so each release logs
    /// the whole history since Start.
    /// </summary>
    private readonly List<Vector3> path = new();
    private readonly List<float> timestamps = new();   // seconds since Start()
    private float startTime;

    private Quaternion initialRotationOffset;
    /// <summary>
    /// Holds only this object's own instance ID, so RegisterDrag runs at most once per component.
    /// </summary>
    private HashSet<int> draggedObjects = new HashSet<int>();


    void Start()
    {
        rb = objectMoved.GetComponent<Rigidbody>();
        startTime = Time.time;

        // The object's rotation relative to the camera, captured at start; it is re-applied while
        // dragging so the object keeps its facing as the camera turns.
        initialRotationOffset = Quaternion.Inverse(Camera.main.transform.rotation) * objectMoved.rotation;
    }

    private void OnMouseDrag()
    {
        // Don’t drag if UI is on top
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        // Velocity is the gap to the cursor times 25, so a cursor 0.4 units away gives 10 units
        // per second, and the object slows as it closes in.
        rb.isKinematic = false;

        // Mouse → world
        var mousePos = Input.mousePosition;
        // The object's screen-space z is its depth from the camera, so the cursor is unprojected
        // onto that depth and the object moves in a plane facing the camera.
        float distanceToCamera = Camera.main.WorldToScreenPoint(objectMoved.position).z;
        mousePos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, distanceToCamera));

        // Move
        rb.velocity = (mousePos - objectMoved.position) * 25f;

        // Keep rotation parallel to camera
        objectMoved.rotation = Camera.main.transform.rotation * initialRotationOffset;

        // Store position & timestamp every frame
        path.Add(RoundVector(objectMoved.position, 2));
        timestamps.Add(Time.time - startTime);
    }

    private void OnMouseUp()
    {
        string sceneName = SceneManager.GetActiveScene().name;  // Get scene name

        rb.isKinematic = true;
        rb.velocity = Vector3.zero;

        finalPosition = RoundVector(objectMoved.position, 2);
        path.Add(finalPosition);                 // ensure end point is logged
        timestamps.Add(Time.time - startTime);

        // ---------------------------------------------------------------
        // Build deduplicated lists (no consecutive repeats)
        // ---------------------------------------------------------------
        List<Vector3> cleanPath = FilterConsecutiveDuplicates(path);
        // Uses the same position test as cleanPath, so both lists keep the same length and each
        // time marks when that position was first reached.
        List<float> cleanTimes = FilterTimes(path, timestamps);

        LoggerManager.Instance.Log("Stimulus Name: " + objectMoved.name);
        LoggerManager.Instance.Log("Final Position: " + finalPosition);
        LoggerManager.Instance.Log("Path: " + FormatPositions(cleanPath));
        LoggerManager.Instance.Log("Times: " + FormatTimes(cleanTimes));

        //Increasing dragCount if object is dragged
        if (!draggedObjects.Contains(gameObject.GetInstanceID()) && sceneName.Contains("Retrival"))
        {
            draggedObjects.Add(gameObject.GetInstanceID());
            StimuliButtonHandlerRetrieval.Instance.RegisterDrag();
        }    
    }

    // Public getters (handy if other scripts need the data)
    public Vector3 GetFinalPosition() => finalPosition;
    public List<Vector3> GetPath() => new(path);
    public List<float> GetTimestamps() => new(timestamps);

    //------------------------------------------------------------------
    // Helpers
    //------------------------------------------------------------------
    static Vector3 RoundVector(Vector3 v, int d)
    {
        // With d = 2, p is 100: 1.23456 becomes 123.456, rounds to 123, and divides back to 1.23.
        float p = Mathf.Pow(10, d);
        return new Vector3(
            Mathf.Round(v.x * p) / p,
            Mathf.Round(v.y * p) / p,
            Mathf.Round(v.z * p) / p
        );
    }

    // Removes successive identical points: [(1,2,3),(1,2,3),(2,2,2)] → [(1,2,3),(2,2,2)]
    static List<Vector3> FilterConsecutiveDuplicates(List<Vector3> input)
    {
        List<Vector3> output = new();
        // Infinity never equals a real position, so the first point is always kept.
        Vector3 last = Vector3.positiveInfinity; // sentinel
        foreach (Vector3 p in input)
        {
            if (p != last)
            {
                output.Add(p);
                last = p;
            }
        }
        return output;
    }

    // Keeps a timestamp whenever its position changes
    static List<float> FilterTimes(List<Vector3> positions, List<float> times)
    {
        List<float> result = new();
        Vector3 lastPos = Vector3.positiveInfinity;
        for (int i = 0; i < positions.Count; i++)
        {
            if (positions[i] != lastPos)
            {
                result.Add(times[i]);
                lastPos = positions[i];
            }
        }
        return result;
    }

    static string FormatPositions(List<Vector3> list)
    {
        // Builds '[x,y,z;x,y,z]', for example [1.5,0,2;1.6,0,2], with no trailing separator.
        StringBuilder sb = new("[");
        for (int i = 0; i < list.Count; i++)
        {
            Vector3 v = list[i];
            sb.Append(v.x).Append(',').Append(v.y).Append(',').Append(v.z);
            if (i < list.Count - 1) sb.Append(';');
        }
        sb.Append(']');
        return sb.ToString();
    }

    static string FormatTimes(List<float> list)
    {
        StringBuilder sb = new("[");
        for (int i = 0; i < list.Count; i++)
        {
            sb.Append(list[i].ToString("F3"));
            if (i < list.Count - 1) sb.Append(';');
        }
        sb.Append(']');
        return sb.ToString();
    }

}
