/*
 * Assigns deployment spots to soldier agents of both teams. For each team, GetOutOfCoverForTeam
 * collects the out-of-cover smart objects that allow deployment. DeployTeam then walks the team's
 * agents and gives each eligible one the nearest remaining spot on the XZ plane. It stores that
 * spot in the agent's blackboard and switches its tags. A claimed spot leaves the list, so agents
 * of one team never share a spot.
 */
using System.Collections.Generic;
using System;
using CyneTor.AiModule;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using UnityEngine;
using CyneTor.Helper;
using CyneTor.AiSmartObject;

namespace CyneTor.AiScripts.BehaviourNode
{
	public class DeployToOptimalOutOfCoverActionNode : ActionBehaviourNode
	{
		private Dictionary<uint, ArchetypeModule> _agentIdToArchetypeModule = new Dictionary<uint, ArchetypeModule>();
		private Dictionary<uint, BlackboardModule> _agentIdToBlackboardModule = new Dictionary<uint, BlackboardModule>();

		public DeployToOptimalOutOfCoverActionNode()
		{
		}

		public override AbstractBehaviourNode Clone()
		{
			return new DeployToOptimalOutOfCoverActionNode();
		}

		public override void Start()
		{
			// - team
			AgentSet blueAgents = this.AccessData<AgentSet>(this.GetParametersSymbol(0));
			AgentSet redAgents = this.AccessData<AgentSet>(this.GetParametersSymbol(1));

			// Each call builds its own spot list from the same layer, so both teams choose from
			// the full deployable set.
			DeployTeam(blueAgents, this.currentAgent.environment.GetTeamByName(TeamHelper.BLUE));
			DeployTeam(redAgents, this.currentAgent.environment.GetTeamByName(TeamHelper.RED));
		}

		public void DeployTeam(AgentSet teamAgents, Team team)
		{
			// find outOfCovers of the team
			List<OutOfCoverSmartObjectComponent> outOfCoverSortedList = this.GetOutOfCoverForTeam(team);

			List<Agent> agents = teamAgents.agents;

			// Walking backwards means agents later in the set choose first when spots run short.
			for (int i = agents.Count - 1; i >= 0; i--)
			{
				Agent agent = agents[i];
				BlackboardModule blackboard = this.GetModuleFromAgent<BlackboardModule>(agent, _agentIdToBlackboardModule);
				ArchetypeModule archetype = this.GetModuleFromAgent<ArchetypeModule>(agent, _agentIdToArchetypeModule);

				// Skips non-soldiers and agents already tagged DEPLOY, so running the node again
				// leaves earlier assignments in place.
				if (agent.job.name != JobHelper.SOLDIER || archetype.HasTag(TagHelper.DEPLOY))
				{
					continue;
				}
					
				Vector2 agentPosition = new Vector2(agent.actor.position.x, agent.actor.position.z);

				// Get closest cover to agent
				int outOfCoverIndex = -1;
				float closestDistance = float.MaxValue;

				for (int j = 0; j < outOfCoverSortedList.Count; j++)
				{
					Vector2 outOfCoverPosition = new Vector2(outOfCoverSortedList[j].smartObject.actor.transform.position.x, outOfCoverSortedList[j].smartObject.actor.transform.position.z);
					// Squared distance is enough to pick the minimum: an agent at (0,0) picks a
					// spot at (3,4), value 25, over one at (6,0), value 36.
					float distance = Vector2.SqrMagnitude(agentPosition - outOfCoverPosition);
					if (distance < closestDistance)
					{
						closestDistance = distance;
						outOfCoverIndex = j;
					}
				}

				// The index stays -1 only when no spots remain; that agent just loses SLEEP
				// without a deploy cover.
				if (outOfCoverIndex >= 0)
				{
					blackboard.data.Set<SmartObject>(BlackboardHelper.DEPLOY_COVER, outOfCoverSortedList[outOfCoverIndex].smartObject);
					archetype.AddTag(TagHelper.DEPLOY);
					archetype.RemoveTag(TagHelper.SLEEP);
					archetype.AddTag(TagHelper.EXIT_SPRINT);

					outOfCoverSortedList.RemoveAt(outOfCoverIndex);
				}
				else
				{
					archetype.RemoveTag(TagHelper.SLEEP);
				}
			}
		}

		public override void Step()
		{
		}

		public override bool Complete()
		{
			return true;
		}

		private T GetModuleFromAgent<T>(Agent target, Dictionary<uint, T> dictionary) where T : AbstractModule
		{
			if (dictionary.ContainsKey(target.id) == false)
			{
				dictionary[target.id] = target.GetModule<T>();
			}

			return dictionary[target.id];
		}

		private List<OutOfCoverSmartObjectComponent> GetOutOfCoverForTeam(Team team)
		{
			List<SmartObject> covers = this.currentAgent.environment.GetSmartObjectsByLayer(OutOfCoverHelper.COVER_KEY);
			List<OutOfCoverSmartObjectComponent> outOfCovers = new List<OutOfCoverSmartObjectComponent>();


			for (int i = 0; i < covers.Count; i++)
			{
				OutOfCoverSmartObjectComponent outOfCover = covers[i].GetComponent<OutOfCoverSmartObjectComponent>();
				outOfCovers.Add(outOfCover);
			}



			// initial remove for deployment
			outOfCovers.RemoveAll(delegate(OutOfCoverSmartObjectComponent a) {
				// Spots with allowDeployment false are dropped before any sorting.
				return !a.allowDeployment;
			});



			// sort covers from top blue to bottom red
			if (team.name == TeamHelper.BLUE)
			{
				// Blue orders by descending x, red by ascending x.
				outOfCovers.Sort(delegate(OutOfCoverSmartObjectComponent a, OutOfCoverSmartObjectComponent b) { return b.smartObject.position.x.CompareTo(a.smartObject.position.x); });
			}
			else
			{
				outOfCovers.Sort(delegate(OutOfCoverSmartObjectComponent a, OutOfCoverSmartObjectComponent b) { return a.smartObject.position.x.CompareTo(b.smartObject.position.x); });
			}

			// sort covers from closest to zero point
			outOfCovers.Sort(delegate(OutOfCoverSmartObjectComponent a, OutOfCoverSmartObjectComponent b) { return Vector3.SqrMagnitude(Vector3.zero - a.smartObject.position).CompareTo(Vector3.SqrMagnitude(Vector3.zero - b.smartObject.position)); });

			// DeployTeam picks by distance to each agent with a strict comparison, so this order
			// only decides which of two equally near spots is taken.
			return outOfCovers;
		}

		private bool IsTooFarFromStartPosition(string teamName, float coverPositionX, float middleGround)
		{
			if (String.CompareOrdinal(teamName, TeamHelper.BLUE) == 0)
			{
				return coverPositionX < middleGround;
			}

			return coverPositionX > middleGround;
		}

		private string CoverToString(SmartObject so)
		{
			return string.Format("cover {0}[{1}]({2}) at {3}", so.actor.gameObject.name, so.actor.transform.parent.name, so.GetHashCode().ToString().Replace("-", "m"), so.actor.transform.position);
		}

		private void LogCovers(string key, List<SmartObject> covers)
		{
			string result = key + "\n";
			foreach (var cover in covers)
			{
				result += CoverToString(cover) + "\n";
			}
		}
	}
}
