/*
 * One outgoing edge of a waypoint: its target controller and a weight from 0 to 50 passed to
 * BindNodes.
 */
using System;
using UnityEngine;

namespace Fentanor.AI.Controller
{
	[Serializable]
	public class Waypoint
	{
		[SerializeField]
		public WaypointController waypointController;

		[Range(0f, 50f)]
		public float weight = 1f;

        [HideInInspector]
        public Waypoint mirror = null;

		public Waypoint()
		{
			waypointController = null;
			weight = 1f;
		}
	}
}
