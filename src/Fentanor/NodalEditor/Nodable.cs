/*
 * Editor-side data for one graph node: its on-screen rectangle, an optional group container,
 * free-text comments and the INodableTarget it decorates.
 */
using UnityEngine;

namespace Fentanor.NodalEditor
{
	public class Nodable
	{
		public string			        comments        { get { return _comments;  } set { _comments = value;  } }
		public NodableContainer         container       { get { return _container; } set { _container = value; } }
		public Rect						rect			{ get { return _rect;      } set { _rect = value;      } }
		public INodableTarget	        decorated	    { get { return _decorated; } set { _decorated = value; } }

		/// <summary>
		/// Starts at 100 by 100 at the origin until parsed layout data replaces it.
		/// </summary>
		private Rect					_rect		    = new Rect( 0, 0, 100, 100 );
		private NodableContainer        _container      = null;
		private INodableTarget			_decorated      = null;
		private string                  _comments       = null;
	}
}
