/*
 * Draws a single bullet quad from this object to the targeted agent and sets its warp so the
 * stretch lasts as long as the curve-driven travel over that flat distance. Reset resets the warp,
 * lets ComputeLifetime write its starting scale, offset, lifetime and delay, then rebuilds the
 * mesh. Both of those steps need _distance measured first. Pause and Resume forward to the warp.
 */
using Fentanor.AI.Core.Msa;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
  public class BulletFxHeadShotBehaviour : AbstractAbilityShotFxBehaviour
  {
    private static readonly float DIST_REF = 1f;
    private static readonly float INCREMENT_VALUE = 0.01f;

    [Space]
    [SerializeField] private MeshFilter _meshFilter;
    [SerializeField] private WarpOverTimeBehaviour _warpOverTimeBehaviour;
    [SerializeField] private float _bulletWidth = 1f;

    public BulletFxHeadShotBehaviour()
    { }

    public override void Initialize()
    { }

    public override void Reset()
    {
      var distVec3 = new Vector3(targetedAgent.actor.position.x - transform.localPosition.x, 0f, targetedAgent.actor.position.z - transform.localPosition.z);
      _distance = distVec3.magnitude;

      // The warp is reset before ComputeLifetime assigns its starting values, lifetime and delay.
      _warpOverTimeBehaviour.Reset();
      lifetime = ComputeLifetime();
      SetPositions(Vector3.zero);

      base.Reset();
    }

    /// <summary>
    /// Builds the same quad shape from _bulletWidth. Vertices 0 and 2 are the top and bottom at the
    /// origin, and 1 and 3 sit at Z = _distance, shifted by offset. An existing non-empty mesh is
    /// rewritten in place.
    /// </summary>
    private void SetPositions(Vector3 offset)
    {
      Mesh mesh = null;
      Vector3[] vertices = null;
      Vector2[] uv = null;
      int[] triangles = null;
      if (_meshFilter.mesh == null || _meshFilter.mesh.vertexCount == 0)
      {
        mesh = new Mesh();
        mesh.name = "GeneratedBulletFxHeadShot";
        vertices = new Vector3[4];
        uv = new Vector2[4];
        triangles = new int[6];
      }
      else
      {
        mesh = _meshFilter.mesh;
        vertices = mesh.vertices;
        uv = mesh.uv;
        triangles = mesh.triangles;
      }
      var widthVal = _bulletWidth * 0.5f;
      vertices[0] = new Vector3(0f, widthVal, 0f);
      vertices[1] = new Vector3(offset.x, offset.y + widthVal, _distance);
      vertices[2] = new Vector3(0f, -widthVal, 0f);
      vertices[3] = new Vector3(offset.x, offset.y - widthVal, _distance);
      mesh.vertices = vertices;

      uv[0] = new Vector2(0f, 1f);
      uv[1] = new Vector2(DIST_REF, 1f);
      uv[2] = new Vector2(0f, 0f);
      uv[3] = new Vector2(DIST_REF, 0f);
      mesh.uv = uv;

      triangles[0] = 0;
      triangles[1] = 1;
      triangles[2] = 2;
      triangles[3] = 2;
      triangles[4] = 1;
      triangles[5] = 3;
      mesh.triangles = triangles;

      _meshFilter.mesh = mesh;
    }

    /// <summary>
    /// Integrates speedMax times the speed curve by the trapezoid rule in 0.01-second slices until
    /// the covered distance reaches _distance. Example: with speedMax 20 and a curve rising
    /// linearly from 0 to 1 over one second, the first slice adds (0 + 0.2) × 0.01 × 0.5 = 0.001.
    /// </summary>
    protected override float ComputeLifetime()
    {
      var acc = 0f;
      var iterations = 0;
      if (_warpOverTimeBehaviour.warpDirection == WarpOverTimeBehaviour.WarpDirection.X)
      {
        while (acc < _distance)
        {
          var step = ((_warpOverTimeBehaviour.xSpeedMax * _warpOverTimeBehaviour.xSpeedCurve.Evaluate((iterations) * INCREMENT_VALUE)) + (_warpOverTimeBehaviour.xSpeedMax * _warpOverTimeBehaviour.xSpeedCurve.Evaluate((iterations + 1) * INCREMENT_VALUE))) * INCREMENT_VALUE * .5f;
          // The stall test uses the end time of this slice, so the loop quits as soon as a slice
          // with no speed reaches the last key.
          if (IsStalled(step, (iterations + 1) * INCREMENT_VALUE, _warpOverTimeBehaviour.xSpeedCurve))
            break;
          acc += step;
          iterations++;
        }
        _warpOverTimeBehaviour.startingScaleX = _distance / DIST_REF;
        _warpOverTimeBehaviour.startingOffsetX = DIST_REF;
      }
      else
      {
        while (acc < _distance)
        {
          var step = ((_warpOverTimeBehaviour.ySpeedMax * _warpOverTimeBehaviour.ySpeedCurve.Evaluate((iterations) * INCREMENT_VALUE)) + (_warpOverTimeBehaviour.ySpeedMax * _warpOverTimeBehaviour.ySpeedCurve.Evaluate((iterations + 1) * INCREMENT_VALUE))) * INCREMENT_VALUE * .5f;
          if (IsStalled(step, (iterations + 1) * INCREMENT_VALUE, _warpOverTimeBehaviour.ySpeedCurve))
            break;
          acc += step;
          iterations++;
        }
        _warpOverTimeBehaviour.startingScaleY = _distance / DIST_REF;
        _warpOverTimeBehaviour.startingOffsetY = -DIST_REF;
      }

      // The lifetime is a whole number of slices; a zero distance yields 0.
      _warpOverTimeBehaviour.lifetime = iterations * INCREMENT_VALUE;
      _warpOverTimeBehaviour.delay = 0f;

      return _warpOverTimeBehaviour.lifetime;
    }

    /// <summary>
    /// True when the step adds nothing and either the curve has no keys or the time has reached its
    /// last key. A zero step before that point still counts as elapsed time.
    /// </summary>
    private static bool IsStalled(float step, float time, AnimationCurve curve)
    {
      return step <= 0f && (curve.length == 0 || time >= curve[curve.length - 1].time);
    }

    public override void Pause()
    {
      _warpOverTimeBehaviour.Pause();
    }

    public override void Resume()
    {
      _warpOverTimeBehaviour.Resume();
    }
  }
}
