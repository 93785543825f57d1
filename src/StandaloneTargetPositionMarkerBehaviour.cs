/*
 * A draggable ring-shaped zone in the sandbox. Start detaches the target marker and builds the
 * ring mesh for both the renderer and the mesh collider. Mouse down records the grab offset, and
 * dragging moves the zone along ground hits. Trigger events keep lists of the agent and smart
 * object controllers inside. GetNextAgent and GetNextSmartObject step through those lists and move
 * the marker onto each entry, returning null and hiding the marker once a list is exhausted.
 */
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using CyneTor.AI.PostInitController;
using System.Collections.Generic;
using UnityEngine;

public class StandaloneTargetPositionMarkerBehaviour : MonoBehaviour
{
    /// <summary>
    /// InitializeMesh reads these only from Start, so later changes need another InitializeMesh
    /// call.
    /// </summary>
    public int inc = 32;
    public float width = 0.5f;
    public float radius = 1;

    [SerializeField]
    private SphereCollider _collider;

    [SerializeField]
    private GameObject _targetMarker;

    /// <summary>
    /// Cursors for stepping through the two zone lists.
    /// </summary>
    private int _agentIndex;
    private int _smartObjectIndex;
    private MeshFilter _meshFilter;
    private MeshCollider _meshCollider;

    private Vector3 _offset = new Vector3();

    private List<StandaloneSoldierAgentCreationController> _agentControllersInZone = new List<StandaloneSoldierAgentCreationController>();
    private List<SmartObjectController> _smartObjectControllersInZone = new List<SmartObjectController>();

    private LayerMask _dragMask = new LayerMask();

    public SphereCollider markerCollider
    {
        get { return _collider; }
    }

    public GameObject targetMarker
    {
        get { return _targetMarker; }
    }

    void Start()
    {
        _meshFilter = GetComponent<MeshFilter>();
        _meshCollider = GetComponent<MeshCollider>();

        // Unparented so that dragging the zone does not carry the marker along; MoveTargetMarker
        // parents it to targets later.
        _targetMarker.transform.parent = null;
        // A single-bit mask, so drag raycasts hit only the SandboxGround layer.
        _dragMask = 1 << LayerMask.NameToLayer("SandboxGround");

        InitializeMesh();
    }


    /// <summary>
    /// The fractional part: 2.75 gives 0.75, and −0.25 gives 0.75 because the floor is −1.
    /// </summary>
    private float Fract(float value)
    {
        return value - Mathf.Floor(value);
    }

    /// <summary>
    /// The hit point is flattened to y = 0, so the offset keeps the zone's height and its grab
    /// point. With the zone at (5, 0, 5) and a hit at (4, 0, 6), the offset is (1, 0, −1).
    /// </summary>
    void OnMouseDown()
    {
        var mouse = Input.mousePosition;
        mouse.z = 0;
        var ray = Camera.main.ScreenPointToRay(mouse);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 100))
        {
            var hitPosition = new Vector3(hit.point.x, 0, hit.point.z);
            _offset = transform.position - hitPosition;
        }
    }

    /// <summary>
    /// If the ray misses the ground layer within 100 units, the zone stays where it is.
    /// </summary>
    void OnMouseDrag()
    {
        var mouse = Input.mousePosition;
        mouse.z = 0;
        var ray = Camera.main.ScreenPointToRay(mouse);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 100, _dragMask))
        {
            var hitPosition = new Vector3(hit.point.x, 0, hit.point.z);
            transform.position = hitPosition + _offset;
        }
    }

    /// <summary>
    /// Each enter adds one entry and each exit removes one, so an object with several colliders
    /// appears once for each collider inside the zone.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        StandaloneSoldierAgentCreationController agentController;
        if (this.GetComponentInHierarchy(collider.gameObject, out agentController))
            _agentControllersInZone.Add(agentController);

        SmartObjectController smartObjectController;
        if (this.GetComponentInHierarchy(collider.gameObject, out smartObjectController))
            _smartObjectControllersInZone.Add(smartObjectController);
    }

    void OnTriggerExit(Collider collider)
    {
        StandaloneSoldierAgentCreationController agentController;
        if (this.GetComponentInHierarchy(collider.gameObject, out agentController))
            _agentControllersInZone.Remove(agentController);

        SmartObjectController smartObjectController;
        if (this.GetComponentInHierarchy(collider.gameObject, out smartObjectController))
            _smartObjectControllersInZone.Remove(smartObjectController);
    }

    /// <summary>
    /// Checks the object itself, then its children, then its parents, and returns the first match.
    /// </summary>
    bool GetComponentInHierarchy<T>(GameObject gameObject, out T component) where T : MonoBehaviour
    {
        component = gameObject.GetComponent<T>();
        if (component != null)
            return true;

        component = gameObject.GetComponentInChildren<T>();
        if (component != null)
            return true;

        component = gameObject.GetComponentInParent<T>();
        if (component != null)
            return true;

        return false;
    }

    public Agent GetNextAgent()
    {
        var agentController = GetNextInZone(_agentControllersInZone, ref _agentIndex);
        if (agentController == null)
            return null;

        return agentController.agent;
    }

    public SmartObject GetNextSmartObject()
    {
        var smartObjectController = GetNextInZone(_smartObjectControllersInZone, ref _smartObjectIndex);
        if (smartObjectController == null)
            return null;

        return smartObjectController.smartObject;
    }

    /// <summary>
    /// Destroyed entries are purged first, which shifts later indices. With 3 entries, successive
    /// calls return entries 0, 1 and 2, then null with the marker hidden and the cursor reset, and
    /// then entry 0 again.
    /// </summary>
    private T GetNextInZone<T>(List<T> elementsInZone, ref int index)  where T : MonoBehaviour
    {
        elementsInZone.RemoveAll(t => t == null);

        if (index < elementsInZone.Count && elementsInZone[index] != null)
        {
            MoveTargetMarker(elementsInZone[index++].transform);
            return elementsInZone[index - 1];
        }
        else
        {
            index = 0;
            _targetMarker.SetActive(false);
            return null;
        }
    }

    /// <summary>
    /// Parents the marker to t and places it 0.1 above t's origin at unit local scale. A null t
    /// hides the marker and unparents it.
    /// </summary>
    public void MoveTargetMarker(Transform t)
    {
        _targetMarker.SetActive(t != null);
        _targetMarker.transform.parent = t;
        _targetMarker.transform.localPosition = new Vector3(0f, 0.1f, 0f);
        _targetMarker.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// An existing mesh that has vertices is rewritten in place, so it must already have inc*2
    /// vertices and inc*6 triangle indices.
    /// </summary>
    protected void InitializeMesh()
    {
        var mesh = _meshFilter.mesh;
        if (mesh.vertexCount == 0)
        {
            mesh = new Mesh();
            mesh.name = "GeneratedSandboxSelector";
            mesh.vertices = new Vector3[inc * 2];
            mesh.triangles = new int[inc * 2 * 3];
            mesh.uv = new Vector2[inc * 2];
        }

        var count = 0;
        var vertices = mesh.vertices;
        for (var i = 0; i < inc; i++)
        {
            var angle = i * 2 * Mathf.PI / inc;
            var cos = Mathf.Cos(angle);
            var sin = Mathf.Sin(angle);
            vertices[count++] = new Vector3(cos * radius, 0.3f, sin * radius);
            vertices[count++] = new Vector3(cos * (radius - width), 0.3f, sin * (radius - width));
        }
        mesh.vertices = vertices;

        count = 0;
        var uvs = mesh.uv;
        // Outer vertices get v = 1 and inner ones v = 0, so the texture runs across the band's
        // width.
        for (var i = 0; i < inc; i++)
        {
            uvs[count++] = new Vector2(0, 1);
            uvs[count++] = new Vector2(0, 0);
        }
        mesh.uv = uvs;

        count = 0;
        var triangles = mesh.triangles;
        // Uses the same quad pattern as the marker ring. With inc = 32 it makes 31 quads plus the
        // closing quad, for 192 indices.
        for (var i = 0; i < (inc - 1) * 2; i += 2)
        {
            triangles[count++] = i;
            triangles[count++] = i + 1;
            triangles[count++] = i + 2;
            triangles[count++] = i + 1;
            triangles[count++] = i + 3;
            triangles[count++] = i + 2;
        }

        triangles[count++] = vertices.Length - 2;
        triangles[count++] = vertices.Length - 1;
        triangles[count++] = 0;
        triangles[count++] = vertices.Length - 1;
        triangles[count++] = 1;
        triangles[count++] = 0;
        mesh.triangles = triangles;

        _meshFilter.mesh = mesh;
        // The collider shares the ring mesh, so mouse clicks register on the ring's own shape.
        _meshCollider.sharedMesh = mesh;
    }
}
