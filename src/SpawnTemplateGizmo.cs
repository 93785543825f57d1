/*
 * Draws a translucent magenta slab, width by depth and 0.1 high, at the object, then snaps the
 * object to the origin.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpawnTemplateGizmo : MonoBehaviour
{
    public float width = 30.0f;
    public float depth = 15.0f;

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0, 1, 0.5f);
        Gizmos.DrawCube(transform.position, new Vector3(width, 0.1f, depth));
        transform.position = Vector3.zero;
    }
}
