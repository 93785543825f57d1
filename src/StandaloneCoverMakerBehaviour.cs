/*
 * Holds inspector references to a marker collider and a smart object controller, with no logic.
 */
using Fentanor.AI.Controller;
using UnityEngine;

public class StandaloneCoverMakerBehaviour : MonoBehaviour
{
    public Collider markerCollider;
    public SmartObjectController smartObjectController;
}
