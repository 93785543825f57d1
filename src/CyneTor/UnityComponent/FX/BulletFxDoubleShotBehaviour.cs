/*
 * Draws a shot as one quad that stretches from the active weapon's bullet anchor to the weapon's
 * maximum range, animated by warp and alpha sub-behaviours. Initialize needs sourceAgent set. It
 * reads range and anchor from the agent's modules, builds the quad, then derives a single lifetime
 * for both sub-behaviours from the warp speed curve. Reset only moves the effect back onto the
 * anchor, and only when both source and target agents are set.
 */
using CyneTor.AiModule;
using CyneTor.Controller;
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class BulletFxDoubleShotBehaviour : AbstractInGameFxBehaviour
    {
        [Space][SerializeField]
        private MeshFilter _bulletMeshFilter;

        [SerializeField]
        private AlphaOverTimeBehaviour _alphaOverTimeBehaviour;

        [SerializeField]
        private WarpOverTimeBehaviour _warpOverTimeBehaviour;

        [SerializeField]
        private float _bulletWidth = 1f;

        private WeaponModule _weaponModule;
        private WeaponFxModule _weaponFxModule;
        private float _distance;
        private static readonly float DIST_REF = 1f;
        private static readonly float INCREMENT_VALUE = 0.01f;

        public override void Initialize()
        {
            _weaponModule = sourceAgent.GetModule<WeaponModule>();
            _weaponFxModule = sourceAgent.GetModule<WeaponFxModule>();

            _distance = _weaponModule.weapon.maxRange;

            GameObject weapon = _weaponFxModule.GetWeaponBulletAnchor(WeaponSlotEnum.ACTIVE);
            transform.position = weapon.transform.position;

            // Initialize takes its rotation from the source actor, while Reset takes it from the
            // weapon anchor.
            transform.rotation = sourceAgent.actor.transform.rotation;

            SetPositions(Vector3.zero);
            ComputeLifetime();
        }

        public override void Reset()
        {
            if (sourceAgent != null && targetedAgent != null)
            {
                _weaponFxModule = sourceAgent.GetModule<WeaponFxModule>();

                GameObject weapon = _weaponFxModule.GetWeaponBulletAnchor(WeaponSlotEnum.ACTIVE);

                transform.position = weapon.transform.position;
                transform.rotation = weapon.transform.rotation;


            }
        }

        private void SetPositions(Vector3 offset)
        {
            Mesh mesh = null;
            Vector3[] vertices = null;
            Vector2[] uvs = null;
            int[] triangles = null;

            // A missing or empty mesh gets fresh arrays for 4 vertices and 6 indices. Otherwise
            // the existing arrays are rewritten in place, so they must hold at least that many.
            if (_bulletMeshFilter.mesh == null || _bulletMeshFilter.mesh.vertexCount == 0)
            {
                mesh = new Mesh();
                mesh.name = "GeneratedBulletHeadShot";
                vertices = new Vector3[4];
                uvs = new Vector2[4];
                triangles = new int[6];
            }
            else
            {
                mesh = _bulletMeshFilter.mesh;
                vertices = mesh.vertices;
                uvs = mesh.uv;
                triangles = mesh.triangles;
            }

            // The quad lies in the local y-z plane: bulletWidth high at the anchor, and shifted by
            // offset at z = _distance. UV x runs from 0 to DIST_REF along the length.
            float halfBullet = _bulletWidth * .5f;
            vertices[0] = new Vector3(0, halfBullet, 0);
            vertices[1] = new Vector3(offset.x, offset.y + halfBullet, _distance);
            vertices[2] = new Vector3(0, -halfBullet, 0);
            vertices[3] = new Vector3(offset.x, offset.y - halfBullet, _distance);

            mesh.vertices = vertices;

            uvs[0] = new Vector2(0f, 1f);
            uvs[1] = new Vector2(DIST_REF, 1f);
            uvs[2] = new Vector2(0f, 0f);
            uvs[3] = new Vector2(DIST_REF, 0f);

            mesh.uv = uvs;

            triangles[0] = 0;
            triangles[1] = 1;
            triangles[2] = 2;
            triangles[3] = 2;
            triangles[4] = 1;
            triangles[5] = 3;

            mesh.triangles = triangles;

            _bulletMeshFilter.mesh = mesh;
        }

        private void ComputeLifetime()
        {
            // Trapezoidal integration in 0.01-second steps. Each step adds the mean of the speeds
            // at t and t + 0.01 times the step, where speed is speedMax times the curve. The step
            // count at which the sum first reaches _distance becomes the lifetime. Example: a flat
            // curve of 1 with speedMax 50 adds 0.5 per step, so 10 takes 20 steps, or 0.2 s. A
            // distance of zero or less gives 0.
            float acc = 0;
            int dist = 0;
            if (_warpOverTimeBehaviour.warpDirection == WarpOverTimeBehaviour.WarpDirection.X)
            {
                while (acc < _distance)
                {
                    acc += ((_warpOverTimeBehaviour.xSpeedMax * _warpOverTimeBehaviour.xSpeedCurve.Evaluate(dist * INCREMENT_VALUE)) + (_warpOverTimeBehaviour.xSpeedMax * _warpOverTimeBehaviour.xSpeedCurve.Evaluate((dist + 1) * INCREMENT_VALUE))) * INCREMENT_VALUE * .5f;
                    dist++;
                }
                // Scale is the distance over the UV span DIST_REF, for example 12 for a range of
                // 12.
                _warpOverTimeBehaviour.startingScaleX = _distance / DIST_REF;
                _warpOverTimeBehaviour.startingOffsetX = DIST_REF;
            }
            else
            {
                while (acc < _distance)
                {
                    acc += ((_warpOverTimeBehaviour.ySpeedMax * _warpOverTimeBehaviour.ySpeedCurve.Evaluate(dist * INCREMENT_VALUE)) + (_warpOverTimeBehaviour.ySpeedMax * _warpOverTimeBehaviour.ySpeedCurve.Evaluate((dist + 1) * INCREMENT_VALUE))) * INCREMENT_VALUE * .5f;
                    dist++;
                }
                _warpOverTimeBehaviour.startingScaleY = _distance / DIST_REF;
                _warpOverTimeBehaviour.startingOffsetY = -DIST_REF;
            }

            // Alpha and warp share this lifetime with no delay, and the effect's own lifetime
            // matches it.
            _warpOverTimeBehaviour.lifetime = _alphaOverTimeBehaviour.lifetime = dist * INCREMENT_VALUE;
            _warpOverTimeBehaviour.delay = _alphaOverTimeBehaviour.delay = 0;
            lifetime = _warpOverTimeBehaviour.lifetime;
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

    }
}
