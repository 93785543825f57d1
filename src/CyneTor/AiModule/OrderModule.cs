/*
 * Mirrors the state of each order held in the environment's OrdersModel as tags on the owner's
 * ArchetypeModule, and relays every state change through orderStateChanged. Initialize looks up
 * both dependencies and subscribes to the per-order state and visibility signals. After that,
 * OnOrderStateChange and OnOrderShowed add and remove the configured tags. ChangeOrderState lets
 * callers set the state of whichever order the model reports as currently playing.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Signal;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using System;
using UnityEngine;

namespace CyneTor.AiModule
{
    public class OrderModule : AbstractModule
    {
        #region Field
        private OrdersModel _ordersModel;
        private ArchetypeModule _archetype;

        private Agent _mainAgent;
        #endregion

        #region Signal
        public Signal<Agent> mainAgentChanged = new Signal<Agent>();
        public Signal<OrderConfig, OrderStateEnum> orderStateChanged = new Signal<OrderConfig, OrderStateEnum>();
        #endregion

        #region Shortcut
        /// <summary>
        /// The setter raises mainAgentChanged on every assignment, including a repeat of the same
        /// agent or null.
        /// </summary>
        public Agent mainAgent { get { return _mainAgent; } set { _mainAgent = value; mainAgentChanged.Execute(value); } }
        #endregion

        #region Inheritance
        public override System.Type Type()
        {
            return typeof(OrderModule);
        }

        public override void Initialize(global::Fentanor.AI.Core.Msa.Environment environment)
        {
            // Requires an ArchetypeModule on the owner and an OrdersModel in the environment; both
            // are used by the handlers without null checks.
            _archetype = owner.GetModule<ArchetypeModule>();

            _ordersModel = environment.GetModel<OrdersModel>();
            
            // Each index of selectedIds gets one state handler and one visibility handler. With an
            // empty array nothing is bound, and this module never changes a tag.
            int totalOrders = _ordersModel.selectedIds.Length;
            for(int i = 0; i< totalOrders; ++i)
            {
                _ordersModel.GetOrderStateChange(i).Bind(OnOrderStateChange);
                _ordersModel.GetOrderShowed(i).Bind(OnOrderShowed);
            }
        }
        #endregion

        #region EventHandler
        private void OnOrderShowed(OrderConfig config, bool isShowed)
        {
            if(isShowed)
            {
                _archetype.AddTag(config.tagShow);
            }
            else
            {
                _archetype.RemoveTag(config.tagShow);
            }
        }
        #endregion

        #region Logic
        /// <summary>
        /// Returns false and leaves the model untouched when currentPlayingOrderIndex is negative,
        /// meaning no order is playing; otherwise it writes the state for that index and returns
        /// true.
        /// </summary>
        public bool ChangeOrderState(OrderStateEnum state)
        {
            if(_ordersModel.currentPlayingOrderIndex < 0)
            {
                return false;
            }

            _ordersModel.SetState(_ordersModel.currentPlayingOrderIndex, state);

            return true;
        }

        /// <summary>
        /// Tag lifecycle per order: INIT adds tagInit, SPLASH removes it, ACTIVE adds tagStart and
        /// tagRunning, and NONE swaps tagRunning for tagStop. Any other state leaves the tags
        /// unchanged.
        /// </summary>
        private void OnOrderStateChange(OrderConfig config, OrderStateEnum state)
        {
            if(state == OrderStateEnum.INIT)
            {
                _archetype.AddTag(config.tagInit);
            }
            else if (state == OrderStateEnum.SPLASH)
            {
                _archetype.RemoveTag(config.tagInit);
            }
            else if(state == OrderStateEnum.ACTIVE)
            {
                _archetype.AddTag(config.tagStart);
                _archetype.AddTag(config.tagRunning);
            }
            else if(state == OrderStateEnum.NONE)
            {
                _archetype.RemoveTag(config.tagRunning);
                _archetype.AddTag(config.tagStop);
            }

            // Relayed for every state, including those that have no tag branch above.
            orderStateChanged.Execute(config, state);
        }
        #endregion

        #region Inheritance
        public override void Reset()
        {

        }

        public override void Pause()
        {

        }

        public override void Resume()
        {

        }

        public override void Update(global::Fentanor.AI.Core.Msa.Environment environment)
        {

        }

        

        #endregion
    }
}
