using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Reactive;
using Fentanor.Type;
using UnityEngine;

namespace Fentanor.AI.Behaviour
{
	/// <summary>
	/// Follows another agent by alternating two bound actions, "checkDistance" and "searchPath",
	/// where each one schedules the other.
	/// </summary>
	public class FollowAgentBehaviour : AbstractReactiveBehaviour
	{
		private Agent	_followedAgent		= null;
		
		private float	_sqrDistToStart		= 1.0f;
		private float 	_sqrOptimalDist		= 0.0f;
		
		private LocomotionModule	_locomotion	= null;
		private NavigationModule	_navigation	= null;

		private BodyModule			_followedBody		= null;
		private LocomotionModule	_followedLocomotion	= null;
		
		private float	_optimalDist		= 0.0f;
		
		private Vector3	_targetPosition 	= new Vector3();
		
		private Vector3	_normalizedOffset	= new Vector3();
		private float	_magnitudeOffset	= 0.0f;
		
		private float	_bodySqrMagnitude	= 0.0f;
				
		public FollowAgentBehaviour(Agent followedAgent, float optimalDist, Vector3 offset)
		{
			_followedAgent = followedAgent;

			_magnitudeOffset	= Vector3.Magnitude(offset); //On calcule la magnitude de l'offset avant de le normaliser.
			_normalizedOffset	= offset.normalized; 
			// The offset length is added so the allowed gap is measured to the offset point. For
			// example, optimalDist 3 with offset (0,0,4) gives 7, squared 49.
			_optimalDist		= optimalDist + _magnitudeOffset;
			_sqrOptimalDist		= _optimalDist * _optimalDist;
		}
		
		public override void Initialize(Agent owner)
		{
			_followedLocomotion	= _followedAgent.GetModule<LocomotionModule>();
			_locomotion			= owner.GetModule<LocomotionModule>();
			_navigation			= owner.GetModule<NavigationModule>();

			_followedBody = _followedAgent.GetModule<BodyModule>();
			BodyModule localBodyModule = owner.GetModule<BodyModule>();
			// Squared own bounding radius: inside this distance of the target point the agent
			// counts as arrived. All comparisons stay squared to avoid square roots.
			_sqrDistToStart			= localBodyModule.body.boundingSphereRadius * localBodyModule.body.boundingSphereRadius;
			// Contact threshold is both radii plus one unit, squared. Radii 0.5 and 0.5 give
			// (0.5+0.5+1)^2 = 4.
			_bodySqrMagnitude		= Mathf.Pow(localBodyModule.body.boundingSphereRadius + _followedBody.body.boundingSphereRadius + 1.0f, 2.0f);

			BindAction(SearchPath, "searchPath");
			BindAction(CheckDistance, "checkDistance");
		}
		
		private void CheckDistance(Agent owner)
		{
			//Calcul de la distance au carré avec la cible.
			float sqrDist = Vector3.SqrMagnitude(owner.actor.position - _followedLocomotion.actor.position);

			/* Si l'agent a décollé de la cible, on met le point de déplacement à son niveau.
			 * Sinon, on décale le point de déplacement par rapport à sa position. */
			if (sqrDist > _sqrOptimalDist)
				_targetPosition = _followedLocomotion.actor.position;
			else
				_targetPosition = _followedLocomotion.actor.position + _followedLocomotion.actor.orientation * _normalizedOffset * _magnitudeOffset;

			//Si on a une height, on utilise.
			if (_locomotion.engine.useTerrainHeight)
				_targetPosition = new Vector3(_targetPosition.x, TerrainUtils.GetHeight(_locomotion.engine.terrain, _targetPosition.x, _targetPosition.z), _targetPosition.z);

			//Calcul de la distance pour arrivée sur la cible.
			float targetSqrDistance = Vector3.SqrMagnitude(_targetPosition - _locomotion.actor.position);

			//Si la cible est collée à l'owner, on arrête l'agent.
			if (sqrDist < _bodySqrMagnitude)
			{
				// The agent is halted but the loop keeps going, so it moves again once the
				// followed agent pulls away.
				_locomotion.engine.targetSpeed = 0.0f;
				SetNextAction("searchPath");
			}
			else if (targetSqrDistance > _optimalDist * _optimalDist) //Sinon si la distance jusqu'au point  target  est supérieure à la distance max autorisée, on veut se rapprocher au plus vite.
			{
				_locomotion.engine.targetSpeed = _locomotion.engine.maxSpeed;
				SetNextAction("searchPath");
			}
			/* Sinon si on est trop loin du point d'arrivée mais que l'on ne l'a pas encore atteint on adapte la vitesse de notre agent à celle 
			 * de l'agent suivit pour éviter de le décoller, et on relance un chemin pour éviter les collisions. */
			else if (targetSqrDistance < _optimalDist * _optimalDist && targetSqrDistance > _sqrDistToStart && _locomotion.running)
			{
				// Matching the followed agent's speed keeps the gap steady instead of
				// overshooting.
				_locomotion.engine.targetSpeed = _followedLocomotion.engine.speed;
				SetNextAction("searchPath");
			}
			else if (_locomotion.running) //Sinon on est assez proche de la cible pour être considéré a côté d'elle.
				_locomotion.Stop();
		}
		
		private void SearchPath(Agent owner)
		{
			// The navigation module is optional; without it the agent moves straight at the point.
			if (_navigation != null)
				_navigation.FindPathTo(_targetPosition);
			else //Lorsque l'on ne passe pas par le module de navigation.
			{
				_locomotion.MoveTo(_targetPosition);
				_locomotion.Restore();
			}

			// Going back to "checkDistance" recomputes the target point after every path request.
			SetNextAction("checkDistance");
		}
	}
}
