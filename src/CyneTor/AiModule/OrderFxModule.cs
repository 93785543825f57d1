/*
 * Turns order-related visual effects into start and end notifications through four boolean
 * signals. PlayInGameFxBehaviour adds an effect to the inherited collection and hooks its stopped
 * event back into this module. It then raises true on the signal that matches the effect type. An
 * effect can end through an explicit StopInGameFxBehaviour call or through its own stopped event,
 * and both paths go through StopOrderFx, which raises false for the matching duration-type effect.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Signal;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.UnityComponent.FX;
using System;
using UnityEngine;

namespace CyneTor.AiModule
{
    public class OrderFxModule : AbstractFxModule
    {
        #region Field
        /// <summary>
        /// Raised with true when an ORDER_AGAIN_ACTIVATION_01 effect is played; StopOrderFx has no
        /// branch for this type, so this class only ever raises it with true.
        /// </summary>
        private Signal<OrderFxModule, bool> _againActivated = new Signal<OrderFxModule, bool>();
        #endregion

        #region Shortcut
        public Signal<OrderFxModule, bool> againActivated { get { return _againActivated; } }
        #endregion

        #region Field
        /// <summary>
        /// Raised with true by ORDER_FIRE_SUPPORT_ACTIVATION_01 but with false by
        /// ORDER_FIRE_SUPPORT_DURATION_01, so its start and its end come from two different effect
        /// types.
        /// </summary>
        private Signal<OrderFxModule, bool> _fireSupportActivated = new Signal<OrderFxModule, bool>();
        #endregion

        #region Shortcut
        public Signal<OrderFxModule, bool> fireSupportActivated { get { return _fireSupportActivated; } }
        #endregion

        #region Field
        /// <summary>
        /// Focused and hold both use a single duration effect type for starting and stopping.
        /// </summary>
        private Signal<OrderFxModule, bool> _focusedActivated = new Signal<OrderFxModule, bool>();
        #endregion

        #region Shortcut
        public Signal<OrderFxModule, bool> focusedActivated { get { return _focusedActivated; } }
        #endregion

        #region Field
        private Signal<OrderFxModule, bool> _holdActivated = new Signal<OrderFxModule, bool>();
        #endregion

        #region Shortcut
        public Signal<OrderFxModule, bool> holdActivated { get { return _holdActivated; } }
        #endregion



        #region Constructor
        public OrderFxModule(SF_FxService fxService) : base(fxService)
        {
        }
        #endregion

        #region Inheritance
        public override System.Type Type()
        {
            return typeof(OrderFxModule);
        }
        #endregion


        #region Inheritance
        public override void Reset()
        {
            base.Reset();

            _againActivated.Dispose();
            _fireSupportActivated.Dispose();
            _focusedActivated.Dispose();
            _holdActivated.Dispose();
        }
        #endregion




        #region Inheritance
        public override void PlayInGameFxBehaviour(FxEnum fxType, Agent sourceAgent, float lifetime, params object[] parameters)
        {
            // AddFxBehaviour may return null; the stopped hook is then skipped, but the matching
            // activation signal below is still raised.
            AbstractInGameFxBehaviour fxBehaviour = _fxCollection.AddFxBehaviour(fxType, sourceAgent, owner, lifetime, parameters);
            if (fxBehaviour != null)
            {
                // Routing the effect's own end into OnFxBehaviourStopped lets StopOrderFx raise
                // the false signal even when nobody calls StopInGameFxBehaviour.
                fxBehaviour.stopped.Bind(OnFxBehaviourStopped);
            }

            if(fxType == FxEnum.ORDER_AGAIN_ACTIVATION_01)
            {
                _againActivated.Execute(this, true);
            }else if (fxType == FxEnum.ORDER_FIRE_SUPPORT_ACTIVATION_01)
            {
                _fireSupportActivated.Execute(this, true);
            }
            else if (fxType == FxEnum.ORDER_FOCUSED_DURATION_01)
            {
                _focusedActivated.Execute(this, true);
            }
            else if (fxType == FxEnum.ORDER_HOLD_COVER_DURATION)
            {
                _holdActivated.Execute(this, true);
            }
        }
        #endregion

        #region Inheritance
        public override void StopInGameFxBehaviour(FxEnum fxType)
        {
            // The base stop runs first, then the order signal is raised, so listeners see the
            // effect already stopped.
            base.StopInGameFxBehaviour(fxType);
            StopOrderFx(fxType);
        }
        #endregion

        #region Inheritance
        protected override void OnFxBehaviourStopped(FxEnum fxType)
        {
            base.OnFxBehaviourStopped(fxType);

            StopOrderFx(fxType);
        }
        #endregion


        #region Utils
        /// <summary>
        /// Maps a stopped effect type to its signal with false. Types without a branch, including
        /// every activation type, raise nothing here.
        /// </summary>
        private void StopOrderFx(FxEnum fxType)
        {
            if (fxType == FxEnum.ORDER_FIRE_SUPPORT_DURATION_01)
            {
                _fireSupportActivated.Execute(this, false);
            }
            else if (fxType == FxEnum.ORDER_FOCUSED_DURATION_01)
            {
                _focusedActivated.Execute(this, false);
            }
            else if (fxType == FxEnum.ORDER_HOLD_COVER_DURATION)
            {
                _holdActivated.Execute(this, false);
            }
        }
        #endregion
    }
}
