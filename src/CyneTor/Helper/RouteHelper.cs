/*
 * Holds a server base address for each environment and the route and field name strings used in
 * server calls. Every base address ends with a slash and no route starts with one, so a base and a
 * route join by plain concatenation.
 */
using CyneTor.Enum;
using System.Collections.Generic;

//<summary>Route  definitions for server calls</summary>
namespace CyneTor.Helper
{
    public static class RouteHelper
    {
        /// <summary>
        /// Only four environments have an entry. Looking up any other EnvironmentEnum value with
        /// the indexer throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<EnvironmentEnum, string> ENVIRONMENT_TO_SERVER_URL = new Dictionary<EnvironmentEnum, string>()
        {
            { EnvironmentEnum.LOCAL, "http://local.gameserver.example/api/" },
            { EnvironmentEnum.DEV02, "http://10.0.3.173:8081/api/" },
            { EnvironmentEnum.SPRINT, "https://sprint.gameserver.example/api/" },
            { EnvironmentEnum.STAGING, "https://staging.gameserver.example/api/" }            
        };

        /// <summary>
        /// Resource routes are separated by slashes, while action routes use dotted names.
        /// </summary>
        public const string PLAYER_SOLDIER = "player/soldier";
        public const string PLAYER_SOLDIERS = "player/soldiers";
        public const string PLAYER_EVENTS = "player/events";
        public const string PLAYER_OBJECTIVES = "player/objectives";
        public const string PLAYER_FIND_ITEM = "player/item";
        public const string MISSION_SIMULATE = "mission.simulate";
        public const string MISSION_PLAY = "mission.play";
        public const string MISSION_PREPARE = "mission.prepare";
        public const string CHAPTER_COLLECT = "chapter.collect";
        public const string GEAR_ASSIGN = "gear.assign";
        public const string GEARSLOT_LEVELUP = "gearslot.levelup";
        public const string OBJECTIVE_CLAIM = "completion.collect";
        public const string EVENT_PREPARE = "event.prepare";
        public const string EVENT_PLAY = "event.play";
        public const string EVENT_SIMULATE = "event.simulate";
        public const string SOLDIER_LEVELUP = "soldier.levelup";
        public const string SOLDIER_UNLOCK = "soldier.unlock";
        public const string SOLDIER_RANKUP = "soldier.rankup";
        /// <summary>
        /// From here on the strings are single words or camelCase names, not slash or dot routes.
        /// </summary>
        public const string SOLDIER = "soldier";
        public const string HARD_ENERGY = "hard.energy";
        public const string REFERENCE = "reference";
        public const string NUMBER = "number";
        public const string SLOT = "slot";
        public const string LEVEL = "level";
        public const string SOLDIER_REFERENCE = "soldierReference";
        public const string GEAR_REFERENCE = "gearReference";
        public const string COMPLETED = "completed";
        public const string SOLDIER_DEAD = "soldierDead";
        public const string SECOND_SPENT = "secondSpent";
        public const string SOLDIERS = "soldiers";
        public const string ORDERS = "orders";
        public const string LEADER = "leader";
        public const string EVENT_ID = "eventId";
        public const string MISSION_ID = "missionId";

        public const string SEPARATOR = "|";

        /// <summary>
        /// Holds the prepare and play routes for missions and events, but not the simulate routes.
        /// Lookups are exact, case-sensitive matches.
        /// </summary>
        public static readonly System.Collections.Generic.HashSet<string> IGNORED_INGAME_LOADING_SCENE_NAME = new System.Collections.Generic.HashSet<string>() {
            MISSION_PREPARE, EVENT_PREPARE, MISSION_PLAY, EVENT_PLAY 
        };
    }
}
