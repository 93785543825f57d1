/*
 * Represents one waypoint node whose outgoing links sit in connexion and incoming links in
 * precedent, and draws it as Scene-view gizmos. AddConnexion and RemoveConnexion keep both sides
 * in step by adding or removing a mirror Waypoint in the target controller's precedent list.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentanor.AI.Core.Msa.Module;


namespace Fentanor.AI.Controller
{
	[AddComponentMenu("Fentanor/Waypoints/WaypointController")]
	public class WaypointController : MonoBehaviour
	{
		public bool startNode = false;
		public string tagName = string.Empty;
		public bool breakSmoothness = false;
		public bool locked = false;

		public BlackboardRawDataCollection dataContainer = new BlackboardRawDataCollection();

		/// <summary>
		/// Outgoing links; a mirrored one also records the entry it placed in the target's
		/// precedent list.
		/// </summary>
		[SerializeField]
		public List<Waypoint> connexion = new List<Waypoint>(); 
		[HideInInspector] public List<Waypoint> precedent = new List<Waypoint>();

		/// <summary>
		/// Both properties return the live lists, so edits made through them skip the mirror
		/// bookkeeping.
		/// </summary>
		public List<Waypoint> connexions { get { return connexion; } }
		public List<Waypoint> precedents { get { return precedent; } }


		[HideInInspector]
		public bool overrideSize = false;
		[HideInInspector]
		public float navZoneSize = 1f;


		#region API

		public void ClearConnexion()
		{
			// Walks backwards because RemoveConnexion shrinks the list; clearing precedent
			// afterwards empties only this node's incoming list, while the source controllers keep
			// their outgoing entries.
			for (int i = connexion.Count - 1; i >= 0; --i)
				RemoveConnexion(connexion[i]);
			connexion.Clear();
			precedent.Clear();
		}

		/// <summary>
		/// Ajoute la connexion vers le waypoint passe en parametre
		/// </summary>
		public void AddConnexion(Waypoint waypoint, bool mirrored)
		{
			connexion.Add(waypoint);
			if (mirrored)
			{
				// The mirror keeps the link weight and points back at this controller, so the
				// target sees an incoming link from here.
				Waypoint newMirroredWpt = new Waypoint();
				newMirroredWpt.weight = waypoint.weight;
				newMirroredWpt.waypointController = this;
				waypoint.mirror = newMirroredWpt;
				waypoint.waypointController.precedent.Add(newMirroredWpt);
			}
		}

		public void RemoveConnexion(Waypoint waypoint)
		{
			connexion.Remove(waypoint);
			if (waypoint.mirror != null)
				waypoint.waypointController.precedent.Remove(waypoint.mirror);
		}

		#endregion

		#region Unity Functions

		void OnDrawGizmosSelected()
		{
			// clean la liste des connexions
			for (int i = connexion.Count - 1; i >= 0; --i)
			{
				// Unity compares destroyed controllers equal to null, so links to waypoints
				// deleted from the scene are dropped here.
				if (connexion[i].waypointController == null)
					connexion.RemoveAt(i);
			}
			// clean la liste des precedents
			for (int i = precedent.Count - 1; i >= 0; --i)
			{
				if (precedent[i].waypointController == null)
					precedent.RemoveAt(i);
			}

			DrawWaypoint(locked ? new Color(0.8f, 0.8f, 0.2f, 0.85f) : new Color(0.2f, 0.8f, 0.2f, 0.85f), false);
		}

		void OnDrawGizmos()
		{
			DrawWaypoint(locked ? new Color(0.8f, 0.2f, 0.2f, 0.85f) : new Color(0.2f, 0.2f, 0.8f, 0.85f), true);

		}

		void DrawWaypoint(Color color, bool displayArc)
		{
			List<Vector3> vertices = new List<Vector3>();
			// Marker size follows the scene camera distance clamped to 1..100: at 60 units the
			// circle radius is 2 and the cube edge is 1.5.
			float size = Mathf.Max(1f, Mathf.Min(Vector3.Distance(Camera.current.transform.position, transform.position), 100f));
			
			float angleRad = 2.0f * Mathf.PI;
			// About 63 points at 0.1 rad steps; the ring is drawn in whatever Gizmos color is
			// current, since the node color is set only afterwards.
			for (float i = 0; i < angleRad; i += 0.1f)
			{
				float x, y;
				x = (size / 30.0f) * Mathf.Cos(i);
				y = (size / 30.0f) * Mathf.Sin(i);
				vertices.Add(new Vector3(transform.position.x + x, transform.position.y, y + transform.position.z));
			}

			int end = vertices.Count;
			for (int i = 0; i < end - 1; i++)
			{
				Gizmos.DrawLine(vertices[i], vertices[i + 1]);
			}
			if (vertices.Count > 0)
				Gizmos.DrawLine(vertices[vertices.Count - 1], vertices[0]);

			Gizmos.color = color;
			Gizmos.DrawCube(transform.position, Vector3.one * (size / 40));

			int count = connexion.Count;
			for (int i = 0; i < count; i++)
			{
				Waypoint connector = connexion[i];
				if (connector != null && connector.waypointController != null)
				{
					// Green is the weight over 20, so weight 10 gives 0.5 and 20 or more gives
					// full green.
					if (locked)
						Gizmos.color = new Color(1f, (float)connector.weight / 20f, 0f, 1f);
					else
						Gizmos.color = new Color(0f, (float)connector.weight / 20f, 1f, 1f);
					Gizmos.DrawLine(transform.position, connector.waypointController.transform.position);
				}
			}
		}

		#endregion
	}
}
