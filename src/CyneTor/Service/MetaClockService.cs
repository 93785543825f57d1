/*
 * Turns elapsed time into whole seconds and uses them to count down refill timers for the player's
 * refillable items, granting units as timers run out and then firing clockTicked. Update feeds it
 * from Unity's frame time and carries fractions of a second forward. ChangePauseState stops that
 * feed, and on resume it applies the whole paused span measured with the system clock. The list of
 * refillable ids is copied from the player model's refill map in ModelsReady, so nothing is
 * counted down before then.
 */
using RenleTia;
using Valmetec.Service;
using CyneTor.Model;
using CyneTor.Helper;
using System;
using UnityEngine;
using System.Collections.Generic;
using CyneTor.Type;
using Valmetec.Type;

namespace CyneTor.Service
{
    public class MetaClockService : AbstractService 
    {
        private Signal.Signal _clockTicked = new Signal.Signal();
        /// <summary>
        /// float.MinValue marks that no frame has been seen yet.
        /// </summary>
        private float _lastUpdateTime = float.MinValue;
        private double _pauseTime = double.MinValue;
        private PlayerModel _playerModel;
        private ConstantModel _constantModel;
        private List<uint> _refillableItemsIds;
        private float _pastTime = 0f;
        private bool _isPaused = false;

        public MetaClockService()
        {
        }

        public Signal.Signal clockTicked
        {
            get
            {
                return _clockTicked;
            }
        }

        public override void Destroy()
        {
        }

        public override void Start()
        {
            _constantModel = this.GetModel<ConstantModel>();
            _playerModel = WaitModel<PlayerModel>();
        }

        public override void ModelsReady()
        {
            _refillableItemsIds  = new List<uint>(_playerModel.itemIdToRefillSecondSpent.Keys);
        }

        private void ClockUpdate(Timer calledTimer)
        {
            ApplyDeltaTime(1);
        }

        public override void Update()
        {
            // The first frame only sets the reference time, so time before it is not counted.
            if (_lastUpdateTime < 0)
            {
                _lastUpdateTime = Time.time;
                return;
            }
            
            if(_isPaused)
                return;

            _pastTime += Time.time - _lastUpdateTime;
            _lastUpdateTime = Time.time;

            if (_pastTime < 1f)
                return;

            ApplyDeltaTime((int)_pastTime);
            // Keeps the fraction: 2.7 seconds applies 2 and leaves 0.7 for later frames.
            _pastTime = _pastTime - (int)_pastTime;
        }

        public void ChangePauseState(bool isPause)
        {
            if (_isPaused == isPause)
            {
                return;
            }
            
            if (isPause)
            {
                _isPaused = true;
               _pauseTime = System.TimeSpan.FromTicks(System.DateTime.Now.Ticks).TotalSeconds;
            }
            else
            {
                // Measures seconds since the pause with the system clock; the cast drops the
                // fraction.
                double timeElapsed = System.TimeSpan.FromTicks(System.DateTime.Now.Ticks).TotalSeconds - _pauseTime;
                ApplyDeltaTime((int)timeElapsed);
                _isPaused = false;
               _pauseTime = double.MinValue;
               // Resetting the frame reference stops the next Update from counting the paused span
               // a second time.
               _lastUpdateTime = Time.time;
            }
        }

        private void ApplyDeltaTime(int deltaTime)
        {
            if (_refillableItemsIds == null || deltaTime < 1)
            {
                return;
            }

            // Each counter drops by deltaTime. While a counter is at or below zero, energy adds
            // the PVE regen interval and the red and blue keys add the event regen interval, and
            // one unit is granted if the item is below its cap. Example: energy at 5 with a
            // 60-second interval and deltaTime 130 goes to -125, -65, -5 and 55, granting three
            // units. Other items get no interval added and stop after one unit per call.
            for (int i = 0; i < _refillableItemsIds.Count; i++)
            {
                _playerModel.itemIdToRefillSecondSpent[_refillableItemsIds[i]] -= deltaTime;

                while (_playerModel.itemIdToRefillSecondSpent[_refillableItemsIds[i]] <= 0)
                {
                    if (_refillableItemsIds[i] == ItemIdHelper.ENERGY_ID)
                    {
                        _playerModel.itemIdToRefillSecondSpent[_refillableItemsIds[i]] += (int) _constantModel.idToConstant[ConstantIdHelper.PVE_ENERGY_REGEN];
                    }
                    else if (_refillableItemsIds[i] == ItemIdHelper.RED_KEY_ID || _refillableItemsIds[i] == ItemIdHelper.BLUE_KEY_ID)
                    {
                        _playerModel.itemIdToRefillSecondSpent[_refillableItemsIds[i]] += (int)_constantModel.idToConstant[ConstantIdHelper.EVENT_ENERGY_REGEN];
                    }
                    
                    // At the cap the timer still rolls over, but no unit is added.
                    if (_playerModel.GetItemQuantity(_refillableItemsIds[i]) < ItemHelper.GetItemCap(_playerModel, _constantModel, _refillableItemsIds[i]))
                    {
                        _playerModel.AddItems(_refillableItemsIds[i], 1);
                    }

                    if (_refillableItemsIds[i] != ItemIdHelper.ENERGY_ID && _refillableItemsIds[i] != ItemIdHelper.RED_KEY_ID && _refillableItemsIds[i] != ItemIdHelper.BLUE_KEY_ID)
                    {
                        break;
                    }
                }
            }

            _clockTicked.Execute();
        }
    }
}
