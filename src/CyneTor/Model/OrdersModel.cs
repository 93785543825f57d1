/*
 * Manages two order slots across waves. SetOrdersSelection builds an Order for each chosen config
 * id, and every index-based method forwards to the Order in that slot. SetState also tracks which
 * slot is playing and how many times each slot entered INIT. OnWaveEnded and OnWaveStart lock and
 * unlock both slots and pause or resume the timers of disabled orders; OnWaveStart then raises
 * ordersAvailable. Slots must be filled before any index call, and Clear leaves the arrays null.
 */
using System.Collections.Generic;
using Valmetec.Model;
using Valmetec.Type;
using CyneTor.Type;
using Signal;
using CyneTor.Type.Enum;
using CyneTor.Enum;

namespace CyneTor.Model
{
    public class OrdersModel : AbstractStateModel
    {
        /// <summary>
        /// Passed by value to each new Order at selection time, so later changes do not reach
        /// Orders already built.
        /// </summary>
        public float showThreshold;
        /// <summary>
        /// Takes effect only when UpdateCooldownBoost runs, which pushes the current value to both
        /// slots.
        /// </summary>
        public float cooldownBoost;

        public Dictionary<uint, OrderConfig> idToConfig = new Dictionary<uint, OrderConfig>();

        /// <summary>
        /// Index 0 and 1 are the two slots; selectedIds, _selection and _initCounts share that
        /// indexing.
        /// </summary>
        public uint[] selectedIds = new uint[2];
        private Order[] _selection = new Order[2];

        private int[] _initCounts = new int[2];
        public int[] initCounts {
            get { return _initCounts; }
        }

        /// <summary>
        /// int.MinValue means no slot is playing; SetState sets this on INIT and restores the
        /// sentinel on DISABLED.
        /// </summary>
        public int currentPlayingOrderIndex = int.MinValue;
        public int currentSelectingOrderIndex = int.MinValue;

        /// <summary>
        /// ids may hold at most two entries, since a third index overruns the slot arrays. Each id
        /// must be in idToConfig, or the indexer throws KeyNotFoundException. Old Orders are
        /// cleared before being replaced, and each new slot's INIT count restarts at 0.
        /// </summary>
        public void SetOrdersSelection(uint[] ids)
        {
            if(_selection[0] != null)
            {
                _selection[0].Clear();
            }
            if(_selection[1] != null)
            {
                _selection[1].Clear();
            }

            for(int i = 0; i < ids.Length; i++)
            {
                _selection[i] = new Order(idToConfig[ids[i]], showThreshold);
                _initCounts[i] = 0;
                selectedIds[i] = ids[i];
            }
        }

        public OrderConfig GetConfigByIndex(int index)
        {
            return _selection[index].config;
        }

        /// <summary>
        /// Bookkeeping happens before the Order changes state. Example: SetState(1, INIT) twice
        /// gives initCounts[1] == 2 and currentPlayingOrderIndex == 1. SetState(1, DISABLED) then
        /// sets the index back to int.MinValue while the count stays 2; other states leave both
        /// untouched.
        /// </summary>
        public void SetState(int index, OrderStateEnum state)
        {
            if(state == OrderStateEnum.INIT)
            {
                currentPlayingOrderIndex = index;
                _initCounts[index]++;
            }
            else if(state == OrderStateEnum.DISABLED)
            {
                currentPlayingOrderIndex =  int.MinValue;
            }

            _selection[index].ChangeState(state);
        }

        public OrderStateEnum GetOrderState(int index)
        {
            return _selection[index].state;
        }

        public Signal<OrderConfig, OrderStateEnum> GetOrderStateChange(int index)
        {
            return _selection[index].stateChanged;
        }

        /// <summary>
        /// true starts the Order's show timer rather than showing it at once; false stops the show.
        /// </summary>
        public void Show(int index, bool isShowed)
        {
            if(isShowed)
            {
                _selection[index].StartShowTimer();
            }
            else
            {
                _selection[index].StopShow();
            }
        }

        public bool IsOrderShowed(int index)
        {
            return _selection[index].isShowed;
        }

        public Signal<OrderConfig, bool> GetOrderShowed(int index)
        {
            return _selection[index].showed;
        }

        public void Lock(int index, bool isLocked)
        {
            _selection[index].Lock(isLocked);
        }

        public bool IsOrderLocked(int index)
        {
            return _selection[index].isLocked;
        }

        public Signal<OrderConfig, bool> GetOrderLocked(int index)
        {
            return _selection[index].locked;
        }
        
        public Fentanor.AI.Core.Msa.Timer GetTimer(int index)
        {
            return _selection[index].timer;
        }

        public Signal<OrderConfig, Fentanor.AI.Core.Msa.Timer> GetOrderTimerTicked(int index)
        {
            return _selection[index].timerTicked;
        }

        public Signal<OrderConfig, Fentanor.AI.Core.Msa.Timer> GetOrderTimerStopped(int index)
        {
            return _selection[index].timerStopped;
        }

        public Signal.Signal ordersAvailable = new Signal.Signal();

        /// <summary>
        /// Expects both slots to hold an Order; an empty slot throws NullReferenceException. Each
        /// Order is locked, an ACTIVE one moves to COOLDOWN and a DISABLED one has its timer
        /// paused. A shown one is hidden by setting isShowed directly rather than through StopShow.
        /// </summary>
        public void OnWaveEnded()
        {
            for(int i = 0; i < _selection.Length; i++)
            {
                _selection[i].Lock(true);

                if(_selection[i].state == OrderStateEnum.ACTIVE)
                {
                    _selection[i].ChangeState(OrderStateEnum.COOLDOWN);
                }

                if(_selection[i].state == OrderStateEnum.DISABLED)
                {
                    _selection[i].timer.Pause();
                }

                if(_selection[i].isShowed)
                {
                    _selection[i].isShowed = false;
                }
            }
        }

        /// <summary>
        /// Unlocks both slots and resumes the timers of DISABLED orders, then raises
        /// ordersAvailable once, after both slots are handled.
        /// </summary>
        public void OnWaveStart()
        {
            for(int i = 0; i < _selection.Length; i++)
            {
                _selection[i].Lock(false);

                if(_selection[i].state == OrderStateEnum.DISABLED)
                {
                    _selection[i].timer.Resume();
                }
            }

            ordersAvailable.Execute();
        }

        public void UpdateCooldownBoost()
        {
            for(int i = _selection.Length, j = 0; j < i; j++)
            {
                _selection[j].UpdateCooldownBoost(cooldownBoost);
            }
        }

        /// <summary>
        /// Runs the inherited teardown first and then Clear, so the slots are emptied last.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            Clear();
        }

        /// <summary>
        /// Clears each non-null Order, then drops the slot array, the selected ids and all configs,
        /// and resets the inherited state to its default. Afterwards _selection and selectedIds are
        /// null, so any index-based method, SetOrdersSelection or a second Clear throws
        /// NullReferenceException.
        /// </summary>
        public void Clear()
        {
            for(int i = _selection.Length, j = 0; j < i; j++)
            {
                if(_selection[j] != null)
                {
                    _selection[j].Clear();
                }
            }
            _selection = null;

            selectedIds = null;
            idToConfig.Clear();

            state = default(ModelState);
        }
    }
}
