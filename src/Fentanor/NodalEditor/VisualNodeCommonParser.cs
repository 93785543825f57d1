/*
 * Rebuilds editor layout from JSON. ParseContainerData turns the containers array into
 * NodableContainers keyed by groupId. ParseVisualData sets one node's rectangle and comments, and
 * looks its groupId up in that dictionary to find its container. MapContainerOnNode then rewrites
 * each container's pairs from node indices to node ids.
 */
using Fentanor.Collection;
using Fentanor.Type;
using System.Collections.Generic;
using Json.Parser;
using UnityEngine;

namespace Fentanor.NodalEditor
{
	public class VisualNodeCommonParser
	{
		/// <summary>
		/// Scratch list that MapContainerOnNode uses to index the dictionary's values; it is
		/// cleared at the start of each call.
		/// </summary>
		static List<NodableContainer> containerValues = new List<NodableContainer>();

		static public void ParseVisualData( GraphNode<Nodable> node, JSON rawData, Dictionary<int,NodableContainer> containers )
		{
			// The rect list is read as x, y, width and height, so it needs at least four values.
			List<float>	coords          = rawData.ToFloatList( "rect" );

			int	groupId					= rawData.fields.ContainsKey("groupId")		? rawData.ToInt("groupId")			: -1;

			node.content.comments       = rawData.fields.ContainsKey("comments")	? rawData.ToString("comments")		: null;
		    node.content.rect           = new Rect( coords[0], coords[1], coords[2], coords[3] );

			// A missing groupId becomes -1, and an id that is not in containers leaves the node's
			// container as it was.
			if (groupId != -1 && containers.ContainsKey( groupId ) )
 				node.content.container = containers[groupId];
		}

		static public Dictionary<int,NodableContainer>	ParseContainerData( JSON rawData )
		{
			List<JSON>								containerData   = rawData.ToJSONList( "containers" );
			Dictionary<int,NodableContainer>		result			= new Dictionary<int,NodableContainer>();

			for ( int i = 0; i < containerData.Count; i++ )
			{
				JSON	        nodableJSON         = containerData[ i ];
			
				List<float>		rect				= nodableJSON.ToFloatList( "rect" );

				string			title				= nodableJSON.ToString( "title" );
                // Inputs and outputs are flat lists read two values at a time, so [3, 0, 7, 1]
                // becomes the pairs (3, 0) and (7, 1).
                List<int>       inputs              = nodableJSON.ToIntList( "inputs" );
                List<int>       outputs             = nodableJSON.ToIntList( "outputs" );

				string			comments			= nodableJSON.ToString( "comments" );
				int             groupId             = nodableJSON.ToInt( "groupId" );

                // The constructor that takes a title and an id also pushes
                // NodableContainer.nextGroupId past this groupId.
                NodableContainer container             = new NodableContainer( title, groupId );

				container.comments      = comments;
				container.rect			= new Rect( rect[0], rect[1], rect[2], rect[3] );

                for (int j = 0; j < inputs.Count; j += 2)
                    container.inputs.Add( new Tuple<int, int>( inputs[j], inputs[j+1] ) );

                for (int j = 0; j < outputs.Count; j += 2)
                    container.outputs.Add( new Tuple<int, int>( outputs[j], outputs[j+1] ) );

                // A repeated groupId replaces the container stored earlier.
                result[groupId] = container;
			}

			return result;
		}

		static public void MapContainerOnNode( Dictionary<int,NodableContainer> containers, Graph<Nodable> graph )
		{
			containerValues.Clear();
			containerValues.AddRange( containers.Values );

			for ( int i = containerValues.Count, j = 0; j < i; j++ )
			{
				NodableContainer		container	        = containerValues[j];
				int						inputsCount			= container.inputs.Count;
				int						outputsCount		= container.outputs.Count;
			 
                // v0 is read as an index into graph.Nodes and replaced by that node's id, and v1
                // is kept as it is. A second call on the same containers would read those stored
                // ids as indices.
                for ( int k = 0; k < inputsCount; k++ )
                    container.inputs[k].v0 = graph.Nodes[container.inputs[k].v0].id;
             
                for ( int k = 0; k < outputsCount; k++ )
                    container.outputs[k].v0 = graph.Nodes[container.outputs[k].v0].id;
			}
		}
	}
}
