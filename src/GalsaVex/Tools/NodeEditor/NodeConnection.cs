/*
 * Edge data for the node editor graph, recording the exit index the edge leaves from and the enter
 * index it arrives at, which is 0 unless given. Both Mirror and mirror yield null, and the setter
 * discards its value.
 */
using Fentanor.Collections.Graph;
using UnityEngine;

namespace GalsaVex.Tools.NodeEditor
{
	public class NodeConnection : IEdgeConnection
	{
		public int exitIndex           { get { return _exitIndex;  } }
		public int enterIndex          { get { return _enterIndex; } }
		
		private int _exitIndex    = 0;
		private int _enterIndex   = 0;

		public NodeConnection( int exitIndex, int enterIndex = 0 )
		{
			_exitIndex  = exitIndex;
			_enterIndex = enterIndex;
		}

		public IEdgeConnection	Mirror				( )						{ return null; }
		public IEdgeConnection	mirror
		{
			set { }
			get { return null; }
		}
	}
}
