/*
 * Looks up where an item can be obtained, then opens the find-item screen. Execute resets the
 * locator model, sets its reference to the item id and pulls it from the server. On success the
 * four returned lists (missions, events, store and gacha) are indexed by id, listeners are
 * notified and the scene is loaded.
 */
namespace CyneTor.Controller
{
    using Event;
    using Model;
    using ValmetecHistory.Model;

    public class GetFindItemInfoController : NetworkAbstractController
    {
        private ItemLocatorModel _itemLocatorModel;
        private SceneModel _sceneModel;
        private ApplicationStateHistoryModel _applicationStateHistoryModel;

        public GetFindItemInfoController() : base()
        {
        }

        public override void CreationComplete()
        {
            base.CreationComplete();
            _itemLocatorModel = GetModel<ItemLocatorModel>();
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
            _sceneModel = GetModel<SceneModel>();
        }

        public override void Execute()
        {
            uint itemId = GetEvent<ItemEvent>().itemId;
            _itemLocatorModel.lastItemIdSearched = itemId;
            _itemLocatorModel.Reset();
            // The reference is set after Reset so the reset cannot clear it, and the pull is made
            // with useIdentifier set to true.
            _itemLocatorModel.reference = itemId;
            PullModel(_itemLocatorModel,null,true);
        }

        public override void NetworkActivitySuccess()
        {
            int missionCount = _itemLocatorModel.missions.Count;
            for (int i = 0; i < missionCount; ++i)
            {
                // Because this uses indexer assignment, an id that appears twice keeps the later
                // entry and does not throw.
                _itemLocatorModel.missionIdToFindItemResponse[_itemLocatorModel.missions[i].id] = _itemLocatorModel.missions[i];
            }
            int eventCount = _itemLocatorModel.events.Count;
            for (int i = 0; i < eventCount; ++i)
            {
                _itemLocatorModel.eventIdToFindItemResponse[_itemLocatorModel.events[i].id] = _itemLocatorModel.events[i];
            }
            int storeCount = _itemLocatorModel.store.Count;
            for (int i = 0; i < storeCount; ++i)
            {
                _itemLocatorModel.storeIdToFindItemResponse[_itemLocatorModel.store[i].id] = _itemLocatorModel.store[i];
                
            }
            int gachaCount = _itemLocatorModel.gacha.Count;
            for (int i = 0; i < gachaCount; ++i)
            {
                _itemLocatorModel.gachaIdToFindItemResponse[_itemLocatorModel.gacha[i].id] = _itemLocatorModel.gacha[i];
            }
            // Listeners are notified before the application state changes and before the scene
            // load starts.
            _itemLocatorModel.itemFound.Execute();
            _applicationStateHistoryModel.SetApplicationState(12);
            _sceneModel.LoadScene(Type.Enum.ApplicationStateEnum.FIND_ITEM);
        }

        public override void Reset()
        {
        }
    }
}
