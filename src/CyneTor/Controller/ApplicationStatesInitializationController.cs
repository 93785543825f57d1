/*
 * Builds the application's navigation graph of screen states and picks the first screen. Execute
 * acts only while the state history has no current state. It then registers twenty states, binds
 * pairs of them, and finally sets the first state named by the triggering
 * InitializeApplicationStatesEvent. CreationComplete must run before Execute, because Execute uses
 * the history model fetched there. Each BindStates call takes a first and a second state, and many
 * calls also pass false as a third argument. Which calls pass false is part of the graph's
 * behavior, so changing it changes navigation.
 */
using Valmetec.Controller;
using ValmetecHistory.Model;
using CyneTor.Model;
using CyneTor.Type.Enum;
using CyneTor.Service;
using CyneTor.Event;
using RenleTia;

namespace CyneTor.Controller
{
    /// <summary>
    /// Controller to initialize the application states.
    /// </summary>
    public class ApplicationStatesInitializationController : AbstractController
    {

        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private SceneModel _sceneModel;

        public ApplicationStatesInitializationController()
        {

        }

        /// <summary>
        /// When currentStateId is anything other than -1, Execute does nothing at all, including
        /// ignoring the event's first state.
        /// </summary>
        public override void Execute()
        {
            // if the state history is empty, we add all application's states
            if (_applicationStateHistoryModel.currentStateId == -1)
            {
                // adding states
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.TERMS_AND_CONDITIONS);
                // All twenty states are added before any binding, and every state named in the
                // bindings below is one of them.
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.LOGIN);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.MAIN_MENU);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.CAMPAIGN_PICK_AREA);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.BASECAMP);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.BASECAMP_SOLDIERS);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.MISSION_BRIEFING);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.EVENT_MISSION_BRIEFING);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.BATTLE);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.CAMPAIGN_PICK_MISSION);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.DEBRIEFING);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.SOLDIER_INFO);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.SHOP);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.ARENA);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.ARENA_LEADERBOARD);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.EVENT_PICK_AREA);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.EVENT_PICK_MISSION);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.BASECAMP_SOLDIER_PROGRESSION_SKILLTREE);
                _applicationStateHistoryModel.AddState((int)ApplicationStateEnum.NEWS);

                // binding states
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.TERMS_AND_CONDITIONS, (int)ApplicationStateEnum.LOGIN);
                // After terms and conditions to login, the campaign area pick binds to the three
                // basecamp screens, and BASECAMP and BASECAMP_SOLDIERS in turn bind to
                // BASECAMP_COMBAT_ROOM, all without the flag.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.CAMPAIGN_PICK_AREA, (int)ApplicationStateEnum.BASECAMP);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.CAMPAIGN_PICK_AREA, (int)ApplicationStateEnum.BASECAMP_SOLDIERS);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.CAMPAIGN_PICK_AREA, (int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP, (int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP_SOLDIERS, (int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM);
                // This is the first binding that passes false. Every other binding out of
                // DEBRIEFING, to the two campaign pick states and to the shop, passes false too.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.DEBRIEFING, (int)ApplicationStateEnum.BASECAMP, false);
                // The combat room binds to both briefings, soldier info and the event mission pick
                // without the flag; the binding from soldier info back to the combat room passes
                // false.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM, (int)ApplicationStateEnum.MISSION_BRIEFING);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM, (int)ApplicationStateEnum.EVENT_MISSION_BRIEFING);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM, (int)ApplicationStateEnum.SOLDIER_INFO);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM, (int)ApplicationStateEnum.EVENT_PICK_MISSION);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.SOLDIER_INFO, (int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM, false);
                // The campaign mission pick binds to soldier info and the mission briefing here,
                // and further down to BASECAMP, SHOP and the skill tree.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.CAMPAIGN_PICK_MISSION, (int)ApplicationStateEnum.SOLDIER_INFO);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.CAMPAIGN_PICK_MISSION, (int)ApplicationStateEnum.MISSION_BRIEFING);
                // ARENA and ARENA_LEADERBOARD are bound in both directions, with false only on the
                // call from the leaderboard to the arena.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.ARENA, (int)ApplicationStateEnum.ARENA_LEADERBOARD);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.ARENA_LEADERBOARD, (int)ApplicationStateEnum.ARENA, false);
                // The event path binds like the campaign one: the event area pick leads to the
                // event mission pick, which binds to the combat room, the event briefing and
                // soldier info.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.EVENT_PICK_AREA, (int)ApplicationStateEnum.EVENT_PICK_MISSION);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.EVENT_PICK_MISSION, (int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.EVENT_PICK_MISSION, (int)ApplicationStateEnum.EVENT_MISSION_BRIEFING);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.EVENT_PICK_MISSION, (int)ApplicationStateEnum.SOLDIER_INFO);
                // Both briefing states bind the same three ways: to BATTLE and
                // BASECAMP_COMBAT_ROOM with false, and to BASECAMP without it.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.MISSION_BRIEFING, (int)ApplicationStateEnum.BATTLE, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.MISSION_BRIEFING, (int)ApplicationStateEnum.BASECAMP);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.MISSION_BRIEFING, (int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.EVENT_MISSION_BRIEFING, (int)ApplicationStateEnum.BATTLE, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.EVENT_MISSION_BRIEFING, (int)ApplicationStateEnum.BASECAMP);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.EVENT_MISSION_BRIEFING, (int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM, false);
                // BATTLE has only two bindings, this one and the one to MAIN_MENU further down,
                // and both pass false.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BATTLE, (int)ApplicationStateEnum.DEBRIEFING, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.DEBRIEFING, (int)ApplicationStateEnum.CAMPAIGN_PICK_MISSION, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.DEBRIEFING, (int)ApplicationStateEnum.CAMPAIGN_PICK_AREA, false);
                // Both mission pick screens bind to BASECAMP without the flag.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.CAMPAIGN_PICK_MISSION, (int)ApplicationStateEnum.BASECAMP);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.EVENT_PICK_MISSION, (int)ApplicationStateEnum.BASECAMP);
                // Four screens bind to SHOP without the flag here. DEBRIEFING binds with false,
                // and MAIN_MENU and the skill tree add their own shop bindings further down.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.CAMPAIGN_PICK_MISSION, (int)ApplicationStateEnum.SHOP);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.EVENT_PICK_MISSION, (int)ApplicationStateEnum.SHOP);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.CAMPAIGN_PICK_AREA, (int)ApplicationStateEnum.SHOP);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM, (int)ApplicationStateEnum.SHOP);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.DEBRIEFING, (int)ApplicationStateEnum.SHOP, false);
                // Every binding out of SHOP passes false: to both mission picks, the campaign area
                // pick, the combat room, the skill tree, BASECAMP, DEBRIEFING and, below,
                // MAIN_MENU.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.SHOP, (int)ApplicationStateEnum.CAMPAIGN_PICK_MISSION, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.SHOP, (int)ApplicationStateEnum.EVENT_PICK_MISSION, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.SHOP, (int)ApplicationStateEnum.CAMPAIGN_PICK_AREA, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.SHOP, (int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.SHOP, (int)ApplicationStateEnum.BASECAMP_SOLDIER_PROGRESSION_SKILLTREE, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.SHOP, (int)ApplicationStateEnum.BASECAMP, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.SHOP, (int)ApplicationStateEnum.DEBRIEFING, false);
                // MAIN_MENU binds to eight screens, all without the flag.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.MAIN_MENU, (int)ApplicationStateEnum.CAMPAIGN_PICK_AREA);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.MAIN_MENU, (int)ApplicationStateEnum.BASECAMP);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.MAIN_MENU, (int)ApplicationStateEnum.CAMPAIGN_PICK_MISSION);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.MAIN_MENU, (int)ApplicationStateEnum.SHOP);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.MAIN_MENU, (int)ApplicationStateEnum.ARENA);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.MAIN_MENU, (int)ApplicationStateEnum.EVENT_PICK_AREA);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.MAIN_MENU, (int)ApplicationStateEnum.BASECAMP_SOLDIER_PROGRESSION_SKILLTREE);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.MAIN_MENU, (int)ApplicationStateEnum.NEWS);
                // Sixteen states bind to MAIN_MENU, all with false. TERMS_AND_CONDITIONS,
                // DEBRIEFING, SOLDIER_INFO and MAIN_MENU itself are the four added states without
                // such a call.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.LOGIN, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.CAMPAIGN_PICK_AREA, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP_SOLDIERS, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.MISSION_BRIEFING, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.EVENT_MISSION_BRIEFING, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BATTLE, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.CAMPAIGN_PICK_MISSION, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.SHOP, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.ARENA, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.ARENA_LEADERBOARD, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP_SOLDIER_PROGRESSION_SKILLTREE, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.EVENT_PICK_AREA, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.EVENT_PICK_MISSION, (int)ApplicationStateEnum.MAIN_MENU, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.NEWS, (int)ApplicationStateEnum.MAIN_MENU, false);
                // The skill tree binds to the campaign area pick, the campaign mission pick and
                // the shop without the flag. The bindings from the two campaign picks to the skill
                // tree pass false.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP_SOLDIER_PROGRESSION_SKILLTREE, (int)ApplicationStateEnum.CAMPAIGN_PICK_AREA);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP_SOLDIER_PROGRESSION_SKILLTREE, (int)ApplicationStateEnum.CAMPAIGN_PICK_MISSION);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP_SOLDIER_PROGRESSION_SKILLTREE, (int)ApplicationStateEnum.SHOP);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.CAMPAIGN_PICK_AREA, (int)ApplicationStateEnum.BASECAMP_SOLDIER_PROGRESSION_SKILLTREE, false);
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.CAMPAIGN_PICK_MISSION, (int)ApplicationStateEnum.BASECAMP_SOLDIER_PROGRESSION_SKILLTREE, false);
                // The combat room's binding to the skill tree passes no flag, unlike the two
                // campaign pick bindings just above.
                _applicationStateHistoryModel.BindStates((int)ApplicationStateEnum.BASECAMP_COMBAT_ROOM, (int)ApplicationStateEnum.BASECAMP_SOLDIER_PROGRESSION_SKILLTREE);

                // Expects the triggering event to be an InitializeApplicationStatesEvent; the
                // first state is set only after every binding exists.
                ApplicationStateEnum firstStateEnum = GetEvent<InitializeApplicationStatesEvent>().firstState;
                _applicationStateHistoryModel.SetApplicationState((int)firstStateEnum);
            }
        }

        public override void CreationComplete()
        {
            // Execute reads the history model assigned here.
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
            _sceneModel = GetModel<SceneModel>();
        }

        public override void Reset()
        {
        }
    }
}
