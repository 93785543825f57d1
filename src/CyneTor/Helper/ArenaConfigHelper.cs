/*
 * Holds key names for arena config entries and turns an arena name into the integer value of its
 * ArenaEnum member.
 */
namespace CyneTor.Helper
{
    using CyneTor.Enum;
    using System;

    public static class ArenaConfigHelper
    {
        public static readonly string ROOT            = "arenas";
        public static readonly string KEY_ID          = "id";
        public static readonly string KEY_NAME        = "name";
        public static readonly string KEY_SCENE       = "scene";
        public static readonly string KEY_RENDER_SETTINGS = "settings";
        public static readonly string KEY_COVERS      = "covers";

        /// <summary>
        /// Upper-cases the name before Enum.Parse, so any casing of a member name matches. An
        /// unknown name throws ArgumentException, and a null name throws on ToUpper.
        /// </summary>
        public static int ConvertNameReferenceToId(string name)
        {
            return (int)System.Enum.Parse(typeof(ArenaEnum), name.ToUpper());
        }
    }
}
