/*
 * Soldier view holding a name prefab and behaviour field; its SetAgent ignores the agent, so it
 * builds and binds nothing.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.UnityComponent.InGame;
using UnityEngine;

namespace CyneTor.View.InGame
{
	public class SoldierNameView : AbstractSoldierView
	{
		[SerializeField]
		private GameObject _namePrefab;

		private SoldierNameBehaviour _nameBehaviour;

		public override void SetAgent(Environment environment, Agent agent)
		{
			// Do nothing
		}
	}
}
