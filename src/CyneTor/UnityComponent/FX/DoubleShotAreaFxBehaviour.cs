/*
 * Draws a flat, three-strip area mesh that reaches from the source agent's position out to its
 * weapon's maximum range and narrows toward the centre line over a set duration. Reset reads the
 * weapon module, places and orients the effect on the source actor, and builds the mesh. Each
 * frame, Update feeds the speed curve into UpdateMesh to move the strip edges inward, and Stop is
 * called once the duration has elapsed.
 */
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class DoubleShotAreaFxBehaviour : AbstractAreaFxBehaviour
    {
        private WeaponModule _weaponModule = null;
        private float _elapsedTime = 0f;
        private bool _isPlaying = false;

        [HideInInspector]
        public float width = 0.5f;

        [Space]
        [SerializeField] private float _totalWidth = 1f;
        [SerializeField] private float _duration = 1f;
        [SerializeField] private AnimationCurve _speedCurve = new AnimationCurve();

        protected override void InitializeMesh()
        {
            // An existing mesh is reused as it stands, so it must already have 12 vertices, 12 UVs
            // and 18 triangle indices for the writes below.
            Mesh mesh = _meshFilter.mesh;

            if (mesh.vertexCount == 0)
            {
                mesh = new Mesh();
                mesh.name = "GeneratedDroneStrikeAreaMesh";
                // Three quads of four vertices each: an outer strip on the left, a middle strip
                // and an outer strip on the right.
                mesh.vertices = new Vector3[4 * 3];
                mesh.uv = new Vector2[4 * 3];
                mesh.triangles = new int[6 * 3];
            }

            Vector3[] vertices = mesh.vertices;

            // With _totalWidth 1 and width 0.1, half is 0.5 and constWidth is 0.4, so the outer
            // strips span x 0.4 to 0.5 on each side and the middle strip spans -0.4 to 0.4.
            float totalWidth = _totalWidth * 0.5f;
            float constWidth = totalWidth - width;
            // The strips run along local z from 0 to the weapon's maximum range, so _weaponModule
            // has to be set before this is called.
            float totalHeight = _weaponModule.weapon.maxRange;

            // Strips that meet share edge positions but keep their own vertices, so each strip can
            // carry its own UV value.
            vertices[0] = new Vector3(-totalWidth, Y_OFFSET, 0);
            vertices[1] = new Vector3(-totalWidth, Y_OFFSET, totalHeight);
            vertices[2] = new Vector3(-constWidth, Y_OFFSET, 0);
            vertices[3] = new Vector3(-constWidth, Y_OFFSET, totalHeight);
            vertices[4] = new Vector3(-constWidth, Y_OFFSET, 0);
            vertices[5] = new Vector3(-constWidth, Y_OFFSET, totalHeight);
            vertices[6] = new Vector3(constWidth, Y_OFFSET, 0);
            vertices[7] = new Vector3(constWidth, Y_OFFSET, totalHeight);
            vertices[8] = new Vector3(constWidth, Y_OFFSET, 0);
            vertices[9] = new Vector3(constWidth, Y_OFFSET, totalHeight);
            vertices[10] = new Vector3(totalWidth, Y_OFFSET, 0);
            vertices[11] = new Vector3(totalWidth, Y_OFFSET, totalHeight);

            mesh.vertices = vertices;

            // The u coordinate holds 1 on the outer strips and _alpha on the middle strip; v is
            // always 0.
            Vector2[] uvs = mesh.uv;
            uvs[0] = new Vector2(1f, 0);
            uvs[1] = new Vector2(1f, 0);
            uvs[2] = new Vector2(1f, 0);
            uvs[3] = new Vector2(1f, 0);
            uvs[4] = new Vector2(_alpha, 0);
            uvs[5] = new Vector2(_alpha, 0);
            uvs[6] = new Vector2(_alpha, 0);
            uvs[7] = new Vector2(_alpha, 0);
            uvs[8] = new Vector2(1f, 0);
            uvs[9] = new Vector2(1f, 0);
            uvs[10] = new Vector2(1f, 0);
            uvs[11] = new Vector2(1f, 0);
            mesh.uv = uvs;

            // Each strip is made of two triangles, (a, a+1, a+2) and (a+2, a+1, a+3), with a being
            // 0, 4 or 8.
            int[] triangles = mesh.triangles;
            triangles[0] = 0;
            triangles[1] = 1;
            triangles[2] = 2;
            triangles[3] = 2;
            triangles[4] = 1;
            triangles[5] = 3;
            triangles[6] = 4;
            triangles[7] = 5;
            triangles[8] = 6;
            triangles[9] = 6;
            triangles[10] = 5;
            triangles[11] = 7;
            triangles[12] = 8;
            triangles[13] = 9;
            triangles[14] = 10;
            triangles[15] = 10;
            triangles[16] = 9;
            triangles[17] = 11;
            mesh.triangles = triangles;

            _meshFilter.mesh = mesh;
        }

        private void UpdateMesh(float percent)
        {
            Mesh mesh = _meshFilter.mesh;

            Vector3[] vertices = mesh.vertices;

            // Percent 0 keeps the full half-width and percent 1 shrinks it to 0; at 0.5 with
            // _totalWidth 1 and width 0.1 the edges sit at 0.25 and 0.15.
            float totalWidth = Mathf.Max(0, _totalWidth * 0.5f - percent * _totalWidth * 0.5f);
            // Clamped at zero so the inner edges never cross the centre line once the half-width
            // drops below width.
            float constWidth = Mathf.Max(0, totalWidth - width);

            vertices[0].x = -totalWidth;
            vertices[1].x = -totalWidth;
            vertices[2].x = -constWidth;
            vertices[3].x = -constWidth;
            vertices[4].x = -constWidth;
            vertices[5].x = -constWidth;
            vertices[6].x = constWidth;
            vertices[7].x = constWidth;
            vertices[8].x = constWidth;
            vertices[9].x = constWidth;
            vertices[10].x = totalWidth;
            vertices[11].x = totalWidth;

            mesh.vertices = vertices;
        }

        public override void Reset()
        {
            // Reset must set the weapon module and width before calling InitializeMesh, because
            // the mesh uses both.
            _weaponModule = sourceAgent.GetModule<WeaponModule>();

            transform.localPosition = sourceAgent.actor.position;
            transform.localRotation = sourceAgent.actor.orientation;

            lifetime = _duration;

            width = 0.1f;

            InitializeMesh();

            _elapsedTime = 0f;
            _isPlaying = true;
        }

        private void Update()
        {
            if (_isPlaying)
            {
                // On the first frame at or past _duration, the mesh is fully collapsed and the
                // effect stops, which clears _isPlaying so Update does nothing more.
                if (_elapsedTime >= _duration)
                {
                    UpdateMesh(1);
                    Stop();
                }
                else
                {
                    // The curve is sampled at the elapsed seconds and divided by _duration, so a
                    // curve that reaches _duration at the end collapses the strips fully.
                    UpdateMesh(_speedCurve.Evaluate(_elapsedTime) / _duration);
                    _elapsedTime += Time.deltaTime;
                }
            }
        }

        public override void Stop()
        {
            base.Stop();

            _elapsedTime = 0f;
            _isPlaying = false;
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }
    }
}
