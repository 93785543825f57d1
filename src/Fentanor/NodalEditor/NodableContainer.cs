/*
 * A titled group box in the node editor that holds its rectangle, its comments and lists of input
 * and output pairs. Constructors given an explicit id raise the shared static nextGroupId past
 * that id. The parameterless constructor takes nextGroupId as its own id and then increments it.
 */
using UnityEngine;
using System.Collections.Generic;
using Fentanor.Type;

namespace Fentanor.NodalEditor
{
	public class NodableContainer
	{
		public static int			        nextGroupId 		= 0;

        public int                          groupId             { get { return _groupId; } set { _groupId = value; } }
        public Rect                         rect                { get { return _rect; } set { _rect = value; } }

        public string                       title               { get { return _title; } set { _title = value; } }
        /// <summary>
        /// Only the list references are read-only, and callers add pairs and rewrite them in place,
        /// as VisualNodeCommonParser does.
        /// </summary>
        public List<Tuple<int, int>>        inputs              { get { return _inputs; } }
        public List<Tuple<int, int>>        outputs             { get { return _outpus; } }
		public string                       comments            { get { return _comments; } set { _comments = value; } }

        private string				        _title		        = "";
        private string				        _comments	        = "";
        private Rect				        _rect		        = new Rect( 0, 0, 150, 100 );
        private int					        _groupId		    = -1;

		private List< Tuple<int, int> >	    _inputs		        = new List< Tuple<int, int> >();
        private List< Tuple<int, int> >	    _outpus             = new List<Tuple<int, int> >();

        public NodableContainer(string title, int groupId)
		{
			_groupId 	    = groupId;
			_title 		    = title;
            // The counter is raised and never lowered: with nextGroupId at 2, id 5 sets it to 6,
            // and the next parameterless container then gets id 6.
            nextGroupId     = Mathf.Max( _groupId + 1, nextGroupId );
		}

		public NodableContainer( int groupId )
		{
			_groupId	    = groupId;
			_title          = "Group [" + _groupId + "]";
            nextGroupId     = Mathf.Max( _groupId + 1, nextGroupId );
		}
        
		public NodableContainer( )
		{
			_groupId	    = nextGroupId;
			_title          = "Group [" + _groupId + "]";

			nextGroupId++;
		}

        /// <summary>
        /// The counter is incremented before it is returned, so with nextGroupId at 7 this returns
        /// 8 and leaves 8 stored.
        /// </summary>
        public static int				GetNextGroupId() { nextGroupId++; return nextGroupId;  }
	}
}
