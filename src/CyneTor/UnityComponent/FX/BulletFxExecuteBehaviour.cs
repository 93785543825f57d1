/*
 * Draws a thin bullet streak and a wider smoke streak from this object toward the targeted agent,
 * and times both to the bullet warp's travel. Reset measures the flat distance to the target
 * first, because the meshes and the lifetime simulation both read _distance. ComputeLifetime
 * integrates the bullet warp's speed curve. It gives the result, with zero delays, to both warps
 * and the alpha fade so that all three end together.
 */
using Fentanor.AI.Core.Msa;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
  public class BulletFxExecuteBehaviour : AbstractAbilityShotFxBehaviour
  {
    /// <summary>
    /// The bullet warp's starting scale is _distance over DIST_REF and the smoke's is _distance
    /// over SMOKE_DIST_REF, so a 20-unit shot gives 20 and 2.
    /// </summary>
    private static readonly float DIST_REF = 1f;
    private static readonly float SMOKE_DIST_REF = 10f;
    private static readonly float INCREMENT_VALUE = 0.01f;

    [Space]
    [SerializeField] private AlphaOverTimeBehaviour _alphaOverTimeBehaviour;
    [Space]
    [SerializeField] private MeshFilter _bulletMeshFilter;
    [SerializeField] private MeshFilter _smokeMeshFilter;
    [SerializeField] private WarpOverTimeBehaviour _bulletWarpOverTimeBehaviour;
    [SerializeField] private WarpOverTimeBehaviour _smokeWarpOverTimeBehaviour;
    [SerializeField] private float _bulletWidth = 1f;
    [SerializeField] private float _smokeWidth = 3f;

    public BulletFxExecuteBehaviour()
    { }

    public override void Initialize()
    { }

    public override void Reset()
    {
      // Only the X and Z gaps count: gaps of 3 and 4 give a distance of 5 whatever the height
      // difference.
      var distVec3 = new Vector3(targetedAgent.actor.position.x - transform.localPosition.x, 0f, targetedAgent.actor.position.z - transform.localPosition.z);
      _distance = distVec3.magnitude;

      SetPositions(_bulletMeshFilter, Vector3.zero, _bulletWidth, DIST_REF);
      SetPositions(_smokeMeshFilter, Vector3.zero, _smokeWidth, SMOKE_DIST_REF);
      lifetime = ComputeLifetime();

      base.Reset();
    }

    /// <summary>
    /// Writes a quad that runs along Z from the origin to _distance and is width tall along Y. A
    /// new mesh is made only when the filter's mesh is missing or empty. Otherwise its arrays are
    /// overwritten in place, so they must hold at least four vertices, four UVs and six indices.
    /// </summary>
    private void SetPositions(MeshFilter mf, Vector3 offset, float width, float distRef)
    {
      Mesh mesh = null;
      Vector3[] vertices = null;
      Vector2[] uv = null;
      int[] triangles = null;
      if (mf.mesh == null || mf.mesh.vertexCount == 0)
      {
        mesh = new Mesh();
        mesh.name = "GeneratedBulletFxExecute";
        vertices = new Vector3[4];
        uv = new Vector2[4];
        triangles = new int[6];
      }
      else
      {
        mesh = mf.mesh;
        vertices = mesh.vertices;
        uv = mesh.uv;
        triangles = mesh.triangles;
      }
      var widthVal = width * 0.5f;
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

      // Triangles 0-1-2 and 2-1-3 share the 1-2 diagonal and together cover the quad.
      triangles[0] = 0;
      triangles[1] = 1;
      triangles[2] = 2;
      triangles[3] = 2;
      triangles[4] = 1;
      triangles[5] = 3;
      mesh.triangles = triangles;

      mf.mesh = mesh;
    }

    /// <summary>
    /// For each 0.01-second slice, adds the distance given by the trapezoid rule on speedMax times
    /// the speed curve, until the total reaches _distance; the slice count times 0.01 is the
    /// lifetime. Example: speedMax 50 and a curve flat at 1 give 0.5 per slice, so 10 units take 20
    /// slices, or 0.2 seconds.
    /// </summary>
    protected override float ComputeLifetime()
    {
      var acc = 0f;
      var iterations = 0;
      // The direction comes from the bullet warp only; any value other than X uses the Y settings.
      if (_bulletWarpOverTimeBehaviour.warpDirection == WarpOverTimeBehaviour.WarpDirection.X)
      {
        while (acc < _distance)
        {
          var step = ((_bulletWarpOverTimeBehaviour.xSpeedMax * _bulletWarpOverTimeBehaviour.xSpeedCurve.Evaluate((iterations) * INCREMENT_VALUE)) + (_bulletWarpOverTimeBehaviour.xSpeedMax * _bulletWarpOverTimeBehaviour.xSpeedCurve.Evaluate((iterations + 1) * INCREMENT_VALUE))) * INCREMENT_VALUE * .5f;
          // Ends the loop once the speed is zero or negative past the curve's last key, so a curve
          // that never covers the distance cannot loop forever.
          if (step <= 0f && iterations * INCREMENT_VALUE >= CurveEnd(_bulletWarpOverTimeBehaviour.xSpeedCurve))
            break;
          acc += step;
          iterations++;
        }
        _bulletWarpOverTimeBehaviour.startingScaleX = _distance / DIST_REF;
        _bulletWarpOverTimeBehaviour.startingOffsetX = DIST_REF;

        _smokeWarpOverTimeBehaviour.startingScaleX = _distance / SMOKE_DIST_REF;
        _smokeWarpOverTimeBehaviour.startingOffsetX = 1f;
      }
      else
      {
        while (acc < _distance)
        {
          var step = ((_bulletWarpOverTimeBehaviour.ySpeedMax * _bulletWarpOverTimeBehaviour.ySpeedCurve.Evaluate((iterations) * INCREMENT_VALUE)) + (_bulletWarpOverTimeBehaviour.ySpeedMax * _bulletWarpOverTimeBehaviour.ySpeedCurve.Evaluate((iterations + 1) * INCREMENT_VALUE))) * INCREMENT_VALUE * .5f;
          if (step <= 0f && iterations * INCREMENT_VALUE >= CurveEnd(_bulletWarpOverTimeBehaviour.ySpeedCurve))
            break;
          acc += step;
          iterations++;
        }
        _bulletWarpOverTimeBehaviour.startingScaleY = _distance / DIST_REF;
        _bulletWarpOverTimeBehaviour.startingOffsetY = -DIST_REF;

        _smokeWarpOverTimeBehaviour.startingScaleY = _distance / SMOKE_DIST_REF;
        _smokeWarpOverTimeBehaviour.startingOffsetY = -SMOKE_DIST_REF;
      }

      _bulletWarpOverTimeBehaviour.lifetime = iterations * INCREMENT_VALUE;

      _smokeWarpOverTimeBehaviour.lifetime = _bulletWarpOverTimeBehaviour.lifetime;
      _alphaOverTimeBehaviour.lifetime = _bulletWarpOverTimeBehaviour.lifetime;

      _bulletWarpOverTimeBehaviour.delay = 0f;

      _smokeWarpOverTimeBehaviour.delay = 0f;
      _alphaOverTimeBehaviour.delay = 0f;

      return _bulletWarpOverTimeBehaviour.lifetime;
    }

    /// <summary>
    /// Time of the last key, or 0 for a curve with no keys.
    /// </summary>
    private static float CurveEnd(AnimationCurve curve)
    {
      return curve.length > 0 ? curve[curve.length - 1].time : 0f;
    }

    public override void Pause()
    {
      _bulletWarpOverTimeBehaviour.Pause();
      _smokeWarpOverTimeBehaviour.Pause();
    }

    public override void Resume()
    {
      _bulletWarpOverTimeBehaviour.Resume();
      _smokeWarpOverTimeBehaviour.Resume();
    }
  }
}
