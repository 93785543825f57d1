/*
 * Sets HAS_SMART_COVER on each registered agent that has a suitable free cover near its target.
 * The first Initialize sets up shared state for the instance: a looping 0.1-second timer and the
 * Cover-layer list. That list is kept current through the environment's add and remove signals.
 * Later calls only add the agent and bind its removed signal. Each tick clears cover claims by
 * agents that have left the environment. It then searches all covers for every agent that has a
 * target.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using CyneTor.Helper;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.AI.Watcher
{
	public class HasSmartCoverNearbyWatcher : AbstractArchetypePropertyWatcher
	{
		private static readonly string SMART_OBJECT_COVER = "Cover";

		private Timer _timer;
		private Environment _environment;
		private List<Agent> _agents = new List<Agent>();
		private List<SmartObject> _covers = new List<SmartObject>();

		public HasSmartCoverNearbyWatcher() { }

		public override AbstractArchetypePropertyWatcher Clone()
		{
			return new HasSmartCoverNearbyWatcher();
		}

		protected override void Initialize(Environment environment, Agent agent)
		{
			// A null timer marks the first call, so the shared setup runs once per instance.
			if (_timer == null)
			{
				_timer = new Timer(0.1f, true, environment);
				_covers = environment.GetSmartObjectsByLayer(SMART_OBJECT_COVER);
				_environment = environment;
				_timer.looped.Bind(TimerLoopedHandler);
				_timer.Start();
				environment.smartObjectAdded.Bind(SmartObjectAddedHandler);
				environment.smartObjectRemoved.Bind(SmartObjectRemovedHandler);
			}
			
			_agents.Add(agent);
			agent.removed.Bind(AgentRemovedHandler);
		}

		private void SmartObjectAddedHandler(SmartObject smartObject)
		{
			if (smartObject.layer == SMART_OBJECT_COVER)
			{
				_covers.Add(smartObject);
			}
		}

		private void SmartObjectRemovedHandler(SmartObject smartObject)
		{
			if (smartObject.layer == SMART_OBJECT_COVER)
			{
				_covers.Remove(smartObject);
			}
		}

		private void TimerLoopedHandler(Timer t)
		{
			// A claim held by an agent no longer in the environment is cleared, so that cover
			// becomes free again.
			for (int i = 0; i < _covers.Count; i++)//remove missing covers
			{
				SmartObject cover = _covers[i];
				Agent hiddenAgent = cover.data.Get<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT);
				if(hiddenAgent != null && !_environment.HasAgent(hiddenAgent))
				{
					cover.data.Set<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, null);
				}
			}
			foreach (Agent agent in _agents)
			{
				// Agents without a TargetModule are skipped, so their tag stays as it was.
				if (agent.GetModule<TargetModule>() == null) continue;
				SmartObject weapon = agent.GetModule<SmartObjectModule>().GetCurrentSmartObject("Weapon");
				Agent target = agent.GetModule<TargetModule>().targetAgent;
				// Range is read from the agent's current Weapon smart object and caps the
				// cover-to-target distance.
				float range = weapon.data.Get<float>(BlackboardHelper.RANGE);

				if (target != null)
				{
					float sqrMin = float.PositiveInfinity;
					SmartObject smartCover = null;

					// This direction points from the target to the agent.
					Vector3 aimigDirection = Vector3.Normalize(agent.actor.position - target.actor.position);
					for (int i = 0; i < _covers.Count; i++)
					{
						SmartObject cover = _covers[i];
						float distance = Vector3.Distance(agent.actor.position, cover.position);

						Agent coverAgent = cover.data.Get<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT);
						// Only covers that are free or already held by this agent qualify.
						if (coverAgent == null || coverAgent == agent)
						{
							if (IsCoverInFrontOfTarget(cover, target))
							{
								// A cover within 1 unit of the agent qualifies without the sight
								// and range tests. Example: weapon range 20, a cover 0.5 away is
								// accepted even if it sits 3 from the target.
								if (distance < 1 || (IsCoverInSight(aimigDirection, cover, target) && IsCoverInRange(cover, target, range)))
								{
									if (distance < sqrMin)
									{
										sqrMin = distance;
										smartCover = cover;
									}
								}
							}
						}
					}

					// Only whether any cover was found matters; the chosen cover itself is not
					// used further.
					if(smartCover != null)
					{
						AddTag(agent, TagHelper.HAS_SMART_COVER);
					}
					else
					{
						RemoveTag(agent, TagHelper.HAS_SMART_COVER);
					}
				}
				else
				{
					RemoveTag(agent, TagHelper.HAS_SMART_COVER);
				}
			}
		}

		/// <summary>
		/// Compares the cover's forward axis with the direction from cover to target. A dot of 0.1
		/// or more means the target lies within about 84 degrees of the cover's front.
		/// </summary>
		private bool IsCoverInFrontOfTarget(SmartObject cover, Agent target)
		{
			Vector3 aimigDirection = (cover.actor.gameObject.transform.rotation * Vector3.forward).normalized;
			Vector3 forwardDirection = Vector3.Normalize(target.actor.position - cover.position);

			float dot = Vector3.Dot(aimigDirection , forwardDirection);

			return dot >= 0.1f;
		}

		/// <summary>
		/// Compares target-to-agent with target-to-cover. A cover on that line gives dot 1 and
		/// passes, while one at right angles gives 0 and fails. The 0.45 limit allows about 63
		/// degrees.
		/// </summary>
		private bool IsCoverInSight(Vector3 direction, SmartObject cover, Agent target)
		{
			Vector3 sightingDirection = Vector3.Normalize(cover.position - target.actor.position);
			float dot = Vector3.Dot(direction, sightingDirection);

			return dot >= 0.45f;
		}

		/// <summary>
		/// Example with range 20: a cover 5 from the target fails, 10 passes, and 25 fails.
		/// </summary>
		private bool IsCoverInRange(SmartObject cover, Agent target, float range)
		{
			return (Vector3.Distance(cover.position, target.actor.position) >= 7.5f)
				&& (Vector3.Distance(cover.position, target.actor.position) <= range);
		}

		/// <summary>
		/// Dropping the agent stops later ticks from touching it.
		/// </summary>
		private void AgentRemovedHandler(Agent agent)
		{
			int index = _agents.IndexOf(agent);
			if (index != -1)
			{
				_agents.RemoveAt(index);
			}
		}

		/// <summary>
		/// Removes the agent as AgentRemovedHandler does, then unbinds its removed handler.
		/// </summary>
		public override void Dispose(Agent agent)
		{
			int index = _agents.IndexOf(agent);
			if (index != -1)
			{
				_agents.RemoveAt(index);
			}

			if (agent.removed.HasCallback(AgentRemovedHandler))
			{
				agent.removed.Unbind(AgentRemovedHandler);
			}
		}
	}
}
