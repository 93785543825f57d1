namespace Fentanor.Collections.Graph
{
    /// <summary>
    /// IEdgeConnection is the content of a graph edge; the back edge of a non-oriented graph holds its mirror.
    /// </summary>
    public interface IEdgeConnection
    {
        /// <summary>
        /// Graph.BindNodes calls Mirror to build the connection of the back edge in a non-oriented
        /// graph.
        /// </summary>
        IEdgeConnection Mirror();

        IEdgeConnection mirror { get; set; }
    }
}
