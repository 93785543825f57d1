/*
 * Loads the game's configuration at startup. It binds sixteen models, from soldiers and orders to
 * constants and lighting, and fifteen initialization controllers, one per InitializationEvent key
 * it handles, plus one material-creation controller. It then enqueues the initialization events as
 * start events. Each event is wrapped in ENQUEUE_START_EVENT, whose controller the navigation
 * extension binds, so the work goes through the startup queue rather than running at dispatch. The
 * queue receives the keys in the order written in DispatchStartEvents, which differs from the
 * order of the controller bindings.
 */
using RenleTia;
using CyneTor.Controller;
using CyneTor.Event;

using CyneTor.Model;

namespace CyneTor.Extension
{

	/// <summary>
	/// This extension initializes everything necessary for the game.
	/// </summary>
	public class InitializeConfigExtension : AbstractContextExtension
	{

		public override void BindExtensionModels()
		{
			BindModel< SoldiersModel >();
			BindModel< OrdersModel >();
			BindModel< ItemsModel >();
			BindModel< BattleModel >();
			BindModel< CampaignModel >();
			BindModel< LootTableModel >();
			BindModel< StoreModel >();
			BindModel< EventModel >();
			BindModel< UnlockableModel >();
			BindModel< ObjectiveModel >();
			BindModel< AnimatorInfoModel >();
			BindModel< ArenaModel >();
            BindModel< MaterialModel >();
			BindModel< GameLoggerModel >();
			BindModel< ConstantModel >();
			BindModel< LightingModel >();
		}

        /// <summary>
        /// INIT_PLAYER has no controller in this method, although DispatchStartEvents enqueues it;
        /// its controller is bound by the network extension. Renaming or moving either side breaks
        /// the link between the queued event and its handler.
        /// </summary>
        public override void BindExtensionControllers()
        {
			BindController< SoldiersInitializationController >( InitializationEvent.INIT_SOLDIERS );
			BindController< OrdersInitializationController >( InitializationEvent.INIT_ORDERS );
			BindController< ItemInitializationController >( InitializationEvent.INIT_ITEM );
			BindController< BattleModelInitializationController >( InitializationEvent.INIT_BATTLE );
			BindController< CampaignInitializationController >( InitializationEvent.INIT_CAMPAIGN );
			BindController< LootTablesInitializationController >( InitializationEvent.INIT_LOOT_TABLE );
			BindController< StoreInitializationController >( InitializationEvent.INIT_STORE );
			BindController< EventInitializationController >( InitializationEvent.INIT_EVENT );
			BindController< UnlockableInitializationController >( InitializationEvent.INIT_UNLOCKABLE );
			BindController< ArenaInitializationController >( InitializationEvent.INIT_ARENAS );
			BindController< ConstantInitializationController >( InitializationEvent.INIT_CONSTANT );
			BindController<ObjectiveInitializationController>(InitializationEvent.INIT_OBJECTIVES);
            BindController<RenderSettingsInitializationController>(InitializationEvent.INIT_RENDERSETTINGS);
			BindController<TutorialInitializationController>(InitializationEvent.INIT_TUTORIALS);
			BindController<AnimatorInfoInitializationController>(InitializationEvent.INIT_ANIMATOR_INFO);
            
			// CREATE_NEW is not enqueued at startup, so this controller is reached only when a
			// CreateMaterialEvent with that key is dispatched from elsewhere.
			BindController<CreateMaterialController>(CreateMaterialEvent.CREATE_NEW);
        }

		public override void BindExtensionServices()
		{ }



		/// <summary>
		/// This extension should dispatch events that initializes everything the game must have access to during startup.
		/// 
		/// These events should involve loading stuff that the individual features need, but ideally as few assets as possible.
		/// For example, pre-loading the various upgrade levels of a specific weapon might not be necessary, but parsing and storing the level config for that could be.
		/// </summary>
		/// <param name="dispatcher">Dispatcher.</param>
		public override void DispatchStartEvents(Valmetec.EventDispatcher.Dispatcher dispatcher)
		{
			// Events are enqueued in exactly the order of these lines: constants first, then
			// render settings, soldiers, items, campaign, orders, battle, loot tables, store,
			// events, unlockables, arenas, objectives, tutorials and animator info. Orders come
			// after campaign here even though their controller is bound before it. Reordering
			// these lines changes the queue order.
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_CONSTANT ) ) );
            dispatcher.Dispatch(new StartingApplicationEvent(StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent(InitializationEvent.INIT_RENDERSETTINGS)));
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_SOLDIERS ) ) );
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_ITEM ) ) );
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_CAMPAIGN ) ) );
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_ORDERS ) ) );
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_BATTLE ) ) );
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_LOOT_TABLE ) ) );
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_STORE ) ) );
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_EVENT ) ) );
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_UNLOCKABLE ) ) );
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_ARENAS ) ) );
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_OBJECTIVES ) ) );
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_TUTORIALS ) ) );
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_ANIMATOR_INFO ) ) );
			// INIT_PLAYER goes in last, after every config table, and is handled by the controller
			// the network extension binds.
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_PLAYER ) ) );
		}
	}
}
