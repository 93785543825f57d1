/*
 * Drives application startup by watching the starting application model, a fixed set of data
 * models and the network service connection. Every READY state from a watched model, and network
 * readiness either at start or on its first connect, dispatches a DEQUEUE_START_EVENT, so that
 * event can be sent many times. When the starting application model reports READY, an application
 * state change event with the value 2 is dispatched. Dispatch forwards any given event to the
 * dispatcher.
 */
using DeviceParams;
using ZalroZa;
using RenleTia;
using Valmetec.Event;
using Valmetec.Model;
using Valmetec.Network;
using Valmetec.Service;
using ValmetecHistory.Event;
using CyneTor.Event;
using CyneTor.Model;
namespace CyneTor.Service{public class StartingApplicationService:AbstractService{NetworkService _networkService;StartingApplicationModel _startingApplicationModel;DeviceParamsModel _deviceParamsModel;
/// <summary>
/// These model fields are used only to bind their stateChanged events in BindInitializationModels;
/// nothing else here reads them.
/// </summary>
AssetBundleModel _assetBundleModel;SoldiersModel _soldiersModel;OrdersModel _ordersModel;ItemsModel _itemsModel;BattleModel _battleModel;CampaignModel _campaignModel;LootTableModel _lootTableModel;
StoreModel _storeModel;EventModel _eventModel;UnlockableModel _unlockableModel;ArenaModel _arenaModel;PlayerModel _playerModel;ConstantModel _constantModel;ObjectiveModel _objectiveModel;LightingModel
 _lightingModel;TutorialModel _tutorialModel;AnimatorInfoModel _animatorInfoModel;public override void Start(){updateMode=ServiceUpdateMode.RARELY;_networkService=GetService<NetworkService>();_startingApplicationModel=GetModel<StartingApplicationModel>();
// If the network service is already initialized, start events are dequeued at once; otherwise the
// connected handler does it later.
_startingApplicationModel.stateChanged.Bind(StartApplicationHandler);BindInitializationModels();if(_networkService.IsInit()){DequeueStartEvents();}else{_networkService.connected.Bind(NetworkServiceInitializedHandler);}}void StartApplicationHandler(ModelState
 state){if(state==ModelState.READY){Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE,2));}}void BindInitializationModels(){_deviceParamsModel=GetModel<DeviceParamsModel>();
_assetBundleModel=GetModel<AssetBundleModel>();_soldiersModel=GetModel<SoldiersModel>();_ordersModel=GetModel<OrdersModel>();_itemsModel=GetModel<ItemsModel>();_battleModel=GetModel<BattleModel>();_campaignModel=GetModel<CampaignModel>();
_lootTableModel=GetModel<LootTableModel>();_storeModel=GetModel<StoreModel>();_eventModel=GetModel<EventModel>();_unlockableModel=GetModel<UnlockableModel>();_arenaModel=GetModel<ArenaModel>();_playerModel=GetModel<PlayerModel>();
_constantModel=GetModel<ConstantModel>();_objectiveModel=GetModel<ObjectiveModel>();_lightingModel=GetModel<LightingModel>();_tutorialModel=GetModel<TutorialModel>();_animatorInfoModel=GetModel<AnimatorInfoModel>();
((AbstractStateModel)_deviceParamsModel).stateChanged.Bind(ModelStateChangedHandler);((AbstractStateModel)_assetBundleModel).stateChanged.Bind(ModelStateChangedHandler);_soldiersModel.stateChanged.Bind(ModelStateChangedHandler);_ordersModel.stateChanged.Bind(ModelStateChangedHandler);
// All models share ModelStateChangedHandler, so it cannot tell which model became READY, and each
// READY triggers its own dequeue dispatch.
_itemsModel.stateChanged.Bind(ModelStateChangedHandler);_battleModel.stateChanged.Bind(ModelStateChangedHandler);_campaignModel.stateChanged.Bind(ModelStateChangedHandler);_lootTableModel.stateChanged.Bind(ModelStateChangedHandler);
_storeModel.stateChanged.Bind(ModelStateChangedHandler);_eventModel.stateChanged.Bind(ModelStateChangedHandler);_unlockableModel.stateChanged.Bind(ModelStateChangedHandler);_arenaModel.stateChanged.Bind(ModelStateChangedHandler);
_playerModel.stateChanged.Bind(ModelStateChangedHandler);_constantModel.stateChanged.Bind(ModelStateChangedHandler);_objectiveModel.stateChanged.Bind(ModelStateChangedHandler);_lightingModel.stateChanged.Bind(ModelStateChangedHandler);
// The connected handler ignores its bool argument and unbinds itself before dispatching, so it
// dispatches only on the first connect.
_tutorialModel.stateChanged.Bind(ModelStateChangedHandler);_animatorInfoModel.stateChanged.Bind(ModelStateChangedHandler);}void ModelStateChangedHandler(ModelState state){if(state==ModelState.READY){DequeueStartEvents();}}void
 NetworkServiceInitializedHandler(bool a){_networkService.connected.Unbind(NetworkServiceInitializedHandler);DequeueStartEvents();}void DequeueStartEvents(){Dispatcher.Dispatch(new ValmetecEvent(StartingApplicationEvent.DEQUEUE_START_EVENT));
}public void Dispatch(IEvent startEvent){Dispatcher.Dispatch(startEvent);}public override void Update(){}public override void Destroy(){}}}
