/*
 * Holds the two team name strings, Red and Blue.
 */
namespace CyneTor.Helper
{
    public static class TeamHelper
    {
        public static readonly string RED = "Red";
        public static readonly string BLUE = "Blue";
    }
}
