/*
 * Creates and destroys soldier canvases as agents enter and leave the first AI environment.
 * Initialize either hooks that environment at once or, if none exists yet, waits for the
 * environmentAdded event. Once hooked, added agents are checked at the end of the frame and get a
 * canvas only if their job is the soldier job. Removed agents have their canvas destroyed. The
 * agent handlers are unbound in OnDestroy.
 */
using System.Collections;
using Fentanor.AI.Core.Msa;
using UnityEngine;

namespace CyneTor.View.InGame
{
    public class StandaloneSoldierCanvasesView : SoldierCanvasesView
    {
        public StandaloneSoldierCanvasesView()
        {
        }

        public override void Initialize()
        {
            _camera = Camera.main;
            
            // Environment 0 is assumed to be the battle environment; a null result means it has
            // not been created yet.
            _environment = EnvironmentManager.instance.GetEnvironment(0);
            if (_environment == null)
            {
                EnvironmentManager.instance.environmentAdded.Bind(OnEnvironmentAdded);
            }
            else
            {
                OnEnvironmentAdded();
            }
        }

        private void OnEnvironmentAdded(int layerId = 0)
        {
            // This check tells the two callers apart. Called straight from Initialize, the
            // callback is not bound, so the environment already fetched is kept. Called by the
            // event, the method unbinds itself so it runs only once, then fetches the environment
            // for the layer that was added.
            if (EnvironmentManager.instance.environmentAdded.HasCallback(OnEnvironmentAdded))
            {
                EnvironmentManager.instance.environmentAdded.Unbind(OnEnvironmentAdded);
                _environment = EnvironmentManager.instance.GetEnvironment(layerId);
            }
            _environment.agentAdded.Bind(OnAgentAdded);
            _environment.agentRemoved.Bind(OnAgentRemoved);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // This guard covers destruction before any environment was ever found.
            if (_environment != null)
            {
                if (_environment.agentAdded.HasCallback(OnAgentAdded))
                {
                    _environment.agentAdded.Unbind(OnAgentAdded);
                }

                if (_environment.agentRemoved.HasCallback(OnAgentRemoved))
                {
                    _environment.agentRemoved.Unbind(OnAgentRemoved);
                }
            }
        }

        private bool IsSoldier(Agent agent)
        {
            // Each step guards the next one, so agents without a job are skipped instead of
            // throwing.
            return agent != null && agent.job != null && agent.job.name == CyneTor.Helper.JobHelper.SOLDIER;
        }

        private void OnAgentAdded(Agent agent)
        {
            StartCoroutine(LateAgentAdded(agent));
        }

        private void OnAgentRemoved(Agent agent)
        {
            DestroyCanvas(agent);
        }

        private IEnumerator LateAgentAdded(Agent agent)
        {
            // The job check is delayed to the end of the frame in which the agent was added, not
            // run inside the agentAdded callback.
            yield return new WaitForEndOfFrame();
            if (IsSoldier(agent))
            {
                InstantiateCanvas(agent);
            }
        }

        /// <summary>
        /// The kill hook is overridden with an empty body, so canvases here are removed only
        /// through OnAgentRemoved.
        /// </summary>
        protected override void OnSoldierKilled(CyneTor.AiModule.HealthModule a)
        {
        }
    }
}
