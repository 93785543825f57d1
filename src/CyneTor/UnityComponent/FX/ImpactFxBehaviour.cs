/*
 * Places a hit particle effect on the targeted agent. Reset chooses sizes and colours according to
 * criticalImpact, turns the trail to point along the shot from source to target, and moves the
 * effect half a unit toward the source. It also sets the effect's height from the target's
 * morphology and whether the target is in cover. After Reset, the effect stops itself when the
 * source is killed or changes target. It recomputes its height whenever the target's blackboard
 * reports a cover change. Stop unbinds all three callbacks.
 */
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Helper;
using CyneTor.Type;
using System;
using System.Collections.Generic;
using UnityEngine;
using SmartObject = Fentanor.AI.Core.Msa.SmartObject;

namespace CyneTor.UnityComponent.FX
{
    public class ImpactFxBehaviour : AutoParticleSystemFxBehaviour
    {
        /// <summary>
        /// Heights are keyed by morphology. MAN_HVY has only a standing entry, because GetY never
        /// looks up cover for that morphology. A morphology missing from the table being read is
        /// not a key, so the indexer would throw.
        /// </summary>
        protected readonly Dictionary<string, float> CROUCHING_Y_OFFSETS = new Dictionary<string, float>
        {
            { MorphologyHelper.FEM_STD, 0.79999995f },
            { MorphologyHelper.MAN_STD, 0.79999995f }
        };

        protected readonly Dictionary<string, float> STANDING_Y_OFFSETS = new Dictionary<string, float>
        {
            { MorphologyHelper.FEM_STD, 1.1f },
            { MorphologyHelper.MAN_STD, 1.1f },
            { MorphologyHelper.MAN_HVY, 1.7f }
        };

        [SerializeField]
        protected ParticleSystem _impactTrailParticleSystem;

        [Space]
        [SerializeField]
        protected List<Color> _normalColors = new List<Color>();

        [SerializeField]
        protected List<Color> _criticalColors = new List<Color>();

        [Space]
        [SerializeField]
        protected Vector2 _normalSize = Vector2.one * 0.5f;

        [SerializeField]
        protected Vector2 _criticalSize = Vector2.one;

        [HideInInspector]
        public bool criticalImpact = false;

        protected BlackboardModule _blackboardModule;
        protected HealthModule _sourceHealthModule;
        protected TargetModule _sourceTargetModule;
        protected List<ParticleSystem> _particleSystems;

        protected ParticleSystem.MinMaxCurve _normalCurve = new ParticleSystem.MinMaxCurve();
        protected ParticleSystem.MinMaxCurve _criticalCurve = new ParticleSystem.MinMaxCurve();

        public override void Initialize()
        {
            base.Initialize();
            // Passing true includes inactive children. Unity also returns this object's own system
            // first if it has one, and that system is the one that receives the size curve below.
            _particleSystems = new List<ParticleSystem>(this.GetComponentsInChildren<ParticleSystem>(true));

            // Two different values are stored as an ordered minimum and maximum. Equal values
            // become a single constant. For example, (0.7, 0.3) gives a minimum of 0.3 and a
            // maximum of 0.7, while the default normal size (0.5, 0.5) gives the constant 0.5.
            if (!Mathf.Approximately(_normalSize.x, _normalSize.y))
            {
                _normalCurve.constantMin = Mathf.Min(_normalSize.x, _normalSize.y);
                _normalCurve.constantMax = Mathf.Max(_normalSize.x, _normalSize.y);
            }
            else
                _normalCurve.constant = _normalSize.x;

            if (!Mathf.Approximately(_criticalSize.x, _criticalSize.y))
            {
                _criticalCurve.constantMin = Mathf.Min(_criticalSize.x, _criticalSize.y);
                _criticalCurve.constantMax = Mathf.Max(_criticalSize.x, _criticalSize.y);
            }
            else
                _criticalCurve.constant = _criticalSize.x;
        }

        public override void Reset()
        {
            base.Reset();

            _blackboardModule = targetedAgent.GetModule<BlackboardModule>();
            _sourceHealthModule = sourceAgent.GetModule<HealthModule>();
            _sourceTargetModule = sourceAgent.GetModule<TargetModule>();

            if (_impactTrailParticleSystem != null)
            {
                // The direction from source to target is flattened onto the horizontal plane. Acos
                // of its dot product with world forward gives an unsigned yaw between 0 and 180
                // degrees, and the sign is taken from x. For example, (1,0,0) gives 90, (-1,0,0)
                // gives -90, and (0,0,-1) gives 180.
                Vector3 direction = Vector3.Normalize(new Vector3(targetedAgent.actor.position.x - sourceAgent.actor.position.x, 0f, targetedAgent.actor.position.z - sourceAgent.actor.position.z));
                float cosAngle = Vector3.Dot(Vector3.forward, direction);
                float angle = Mathf.Acos(cosAngle) * Mathf.Rad2Deg;

                if (direction.x < 0)
                    angle *= -1f;

                 _impactTrailParticleSystem.transform.rotation = Quaternion.Euler(0f, angle, 0f);
            }

            // Only the first system receives the size curve. The system at index i takes colour i
            // when that colour exists, so systems beyond the end of the colour list keep their own
            // colours.
            for (int i = 0, count = _particleSystems.Count; i < count; i++)
            {
                ParticleSystem.MainModule particleSystemMain = _particleSystems[i].main;

                if (criticalImpact)
                {
                    if (i == 0)
                        particleSystemMain.startSize = _criticalCurve;

                    if (i < _criticalColors.Count)
                        particleSystemMain.startColor = _criticalColors[i];
                }
                else
                {
                    if (i == 0)
                        particleSystemMain.startSize = _normalCurve;

                    if (i < _normalColors.Count)
                       particleSystemMain.startColor = _normalColors[i];
                }
            }

            // These subscriptions rely on the modules fetched above, so both agents must provide
            // them before Reset runs.
            _sourceHealthModule.killed.Bind(OnKilled);
            _sourceTargetModule.targetAgentChanged.Bind(OnTargetChanged);
            _blackboardModule.changed.Bind(OnBlackBoardChanged);

            // This shift points the other way, from target toward source, and moves the effect
            // half a unit toward the shooter.
            Vector3 direction2 = Vector3.Normalize(new Vector3(sourceAgent.actor.position.x - targetedAgent.actor.position.x, 0f, sourceAgent.actor.position.z - targetedAgent.actor.position.z)) * 0.5f;
            transform.localPosition += direction2;

            // Only y is replaced; the existing x and z of the offset are kept.
            Vector3 offset = _moving.offset;
            offset.y = GetY();
            _moving.offset = offset;
        }

        public override void Stop()
        {
            base.Stop();

            if (_blackboardModule != null && _blackboardModule.changed.HasCallback(OnBlackBoardChanged))
                _blackboardModule.changed.Unbind(OnBlackBoardChanged);

            if (_sourceHealthModule != null && _sourceHealthModule.killed.HasCallback(OnKilled))
                _sourceHealthModule.killed.Unbind(OnKilled);

            if (_sourceTargetModule != null && _sourceTargetModule.targetAgentChanged.HasCallback(OnTargetChanged))
                _sourceTargetModule.targetAgentChanged.Unbind(OnTargetChanged);
        }

        private void OnKilled(HealthModule a)
        {
            Stop();
        }

        private void OnTargetChanged(TargetModule a)
        {
            Stop();
        }

        private void OnBlackBoardChanged(BlackboardModule a, string key)
        {
            // A null or empty key, or the cover key, triggers a height recompute; changes to any
            // other key are ignored.
            if (String.IsNullOrEmpty(key) || key == BlackboardHelper.COVER)
            {
                Vector3 offset = _moving.offset;
                offset.y = GetY();
                _moving.offset = offset;
            }
        }

        /// <summary>
        /// Without a soldier entry in the blackboard the height is 0. MAN_HVY always gets its
        /// standing height of 1.7. Other morphologies get 0.79999995 when a cover object is stored
        /// and 1.1 when it is not.
        /// </summary>
        private float GetY()
        {
            SoldierConfig soldier = _blackboardModule.data.Get<SoldierConfig>(BlackboardHelper.SOLDIER);
           
            if (soldier != null)
            {
                SmartObject cover = null;

                if (soldier.morphology != MorphologyHelper.MAN_HVY)
                    cover = _blackboardModule.data.Get<SmartObject>(BlackboardHelper.COVER);

                return cover != null ? CROUCHING_Y_OFFSETS[soldier.morphology] : STANDING_Y_OFFSETS[soldier.morphology];
            }

            return 0f;
        }
    }
}
