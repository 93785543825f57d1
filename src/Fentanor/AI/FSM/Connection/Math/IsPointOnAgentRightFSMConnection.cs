/*
 * Spatial test conditions that compare a target against an agent's facing. The first parameter is
 * the observer agent; the second is either a world point or another agent whose position is used.
 * Each builds the unit vector from the observer's position to the target and returns 1 or 0. Right
 * and left use the sign of FastMathf.CrossY against the facing direction, and front and behind use
 * Vector3.Dot. Each pair splits the same sign test, so its two members are complementary.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using UnityEngine;

namespace Fentanor.AI.FSM.Connection.Math {

	public class IsPointOnAgentRightFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new IsPointOnAgentRightFSMConnection();
		}

		public override float Evaluate() {
			Agent agent = AccessData<Agent>(GetParametersSymbol(0));
			Vector3 agentPosition = agent.actor.position;
			Vector3 agentNormal = agent.actor.direction;
			// Normalized so only the direction to the point matters, not its distance. A point at
			// the agent's own position gives Unity's zero vector.
			Vector3 otherAgentNormal = Vector3.Normalize(AccessData<Vector3>(GetParametersSymbol(1)) - agentPosition);
			// A result of exactly zero counts as right. The left variant uses < 0, so the pair
			// never both return 1.
			return Type.FastMathf.CrossY(ref agentNormal, ref otherAgentNormal) >= 0 ? 1.0f : 0.0f;
		}
	}

	public class IsAgentOnAgentRightFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new IsAgentOnAgentRightFSMConnection();
		}

		public override float Evaluate() {
			Agent agent = AccessData<Agent>(GetParametersSymbol(0));
			Vector3 agentPosition = agent.actor.position;
			Vector3 agentNormal = agent.actor.direction;
			// Same as the point variant, but the target is the second agent's actor position, read
			// at evaluation time.
			Vector3 otherAgentNormal = Vector3.Normalize(AccessData<Agent>(GetParametersSymbol(1)).actor.position - agentPosition);
			return Type.FastMathf.CrossY(ref agentNormal, ref otherAgentNormal) >= 0 ? 1.0f : 0.0f;
		}
	}

	public class IsPointOnAgentLeftFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new IsPointOnAgentLeftFSMConnection();
		}

		public override float Evaluate() {
			Agent agent = AccessData<Agent>(GetParametersSymbol(0));
			Vector3 agentPosition = agent.actor.position;
			Vector3 agentNormal = agent.actor.direction;
			Vector3 otherAgentNormal = Vector3.Normalize(AccessData<Vector3>(GetParametersSymbol(1)) - agentPosition);
			return Type.FastMathf.CrossY(ref agentNormal, ref otherAgentNormal) < 0 ? 1.0f : 0.0f;
		}
	}

	public class IsAgentOnAgentLeftFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new IsAgentOnAgentLeftFSMConnection();
		}

		public override float Evaluate() {
			Agent agent = AccessData<Agent>(GetParametersSymbol(0));
			Vector3 agentPosition = agent.actor.position;
			Vector3 agentNormal = agent.actor.direction;
			Vector3 otherAgentNormal = Vector3.Normalize(AccessData<Agent>(GetParametersSymbol(1)).actor.position - agentPosition);
			return Type.FastMathf.CrossY(ref agentNormal, ref otherAgentNormal) < 0 ? 1.0f : 0.0f;
		}
	}

	public class IsPointInFrontOfAgentFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new IsPointInFrontOfAgentFSMConnection();
		}

		public override float Evaluate() {
			Agent agent = AccessData<Agent>(GetParametersSymbol(0));
			Vector3 agentPosition = agent.actor.position;
			Vector3 agentNormal = agent.actor.direction;
			Vector3 otherAgentNormal = Vector3.Normalize(AccessData<Vector3>(GetParametersSymbol(1)) - agentPosition);
			// Example: facing (0,0,1) and target offset (1,0,1), which normalizes to about
			// (0.71,0,0.71), give dot 0.71 > 0, so 1. An offset of (1,0,0) gives dot 0, which is
			// not in front.
			return Vector3.Dot(agentNormal, otherAgentNormal) > 0.0f ? 1.0f : 0.0f;
		}
	}

	public class IsAgentInFrontOfAgentFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new IsAgentInFrontOfAgentFSMConnection();
		}

		public override float Evaluate() {
			Agent agent = AccessData<Agent>(GetParametersSymbol(0));
			Vector3 agentPosition = agent.actor.position;
			Vector3 agentNormal = agent.actor.direction;
			Vector3 otherAgentNormal = Vector3.Normalize(AccessData<Agent>(GetParametersSymbol(1)).actor.position - agentPosition);
			return Vector3.Dot(agentNormal, otherAgentNormal) > 0.0f ? 1.0f : 0.0f;
		}
	}


	public class IsPointBehindOfAgentFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new IsPointBehindOfAgentFSMConnection();
		}

		public override float Evaluate() {
			Agent agent = AccessData<Agent>(GetParametersSymbol(0));
			Vector3 agentPosition = agent.actor.position;
			Vector3 agentNormal = agent.actor.direction;
			Vector3 otherAgentNormal = Vector3.Normalize(AccessData<Vector3>(GetParametersSymbol(1)) - agentPosition);
			// Uses <= so a target exactly at the side, or at the agent's own position (zero
			// direction), is treated as behind.
			return Vector3.Dot(agentNormal, otherAgentNormal) <= 0.0f ? 1.0f : 0.0f;
		}
	}

	public class IsAgentBehindAgentFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new IsAgentBehindAgentFSMConnection();
		}

		public override float Evaluate() {
			Agent agent = AccessData<Agent>(GetParametersSymbol(0));
			Vector3 agentPosition = agent.actor.position;
			Vector3 agentNormal = agent.actor.direction;
			Vector3 otherAgentNormal = Vector3.Normalize(AccessData<Agent>(GetParametersSymbol(1)).actor.position - agentPosition);
			return Vector3.Dot(agentNormal, otherAgentNormal) <= 0.0f ? 1.0f : 0.0f;
		}
	}
}
