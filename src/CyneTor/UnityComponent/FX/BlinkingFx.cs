/*
 * Makes every renderer under a root object flash on and off for the last part of an effect's
 * lifetime, then leaves them all visible. InitializeRenderers fills the renderer list and must
 * come before Start, because Start does nothing when the list is empty. Start splits the lifetime
 * into a silent delay and a blinking phase and reuses two timers between runs. The delay timer's
 * stop handler starts the blink timer. Each tick of the blink timer flips every renderer, and its
 * stop handler turns them all back on. Stop cancels whichever timer is running and restores
 * visibility.
 */
using Fentanor.AI.Core.Msa;
using System;
using System.Collections.Generic;
using UnityEngine;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace CyneTor.UnityComponent.FX
{
    public class BlinkingFx : IBlinkableFx
    {
        /// <summary>
        /// The blink timer is built with 1 / BLINKING_SPEED next to its duration, which is 0.1 for
        /// this value of 10. Each tick of that timer flips every renderer.
        /// </summary>
        private static readonly float BLINKING_SPEED = 10f;

        private Timer _delayTimer;
        private Timer _blinkingtimer;

        private List<Renderer> _renderers = new List<Renderer>();
 
        public void InitializeRenderers(GameObject root)
        {
            // Unity's list overload refills _renderers in place. A later call replaces the
            // previous set rather than adding to it.
            root.GetComponentsInChildren(_renderers);
        }

        public void Start(Environment environment, float lifetime, float blinkLifetime = -1f)
        {
            // A restart first cancels any running timers and shows every renderer, so a new run
            // never begins from a half-hidden state.
            Stop();

            if (_renderers.Count == 0)
                return;

            // The requested blink length is used only when it is positive and shorter than the
            // lifetime; otherwise the whole lifetime blinks. For example, lifetime 5 with blink 1
            // gives a blink of 1 and a delay of 4. Lifetime 5 with the default -1 gives a blink of
            // 5 and a delay of 0.
            blinkLifetime = blinkLifetime > 0f && blinkLifetime < lifetime ? blinkLifetime : lifetime;
            float delayLifetime = lifetime - blinkLifetime;

            // Timers are created on the first Start and only given a new duration afterwards, so
            // repeated runs reuse the same two instances.
            if (_blinkingtimer == null)
                _blinkingtimer = new Timer(blinkLifetime, 1f / BLINKING_SPEED, false, environment);
            else
                _blinkingtimer.SetTime(blinkLifetime);

            // With no delay, blinking starts at once; otherwise OnDelayStopped starts it when the
            // delay runs out.
            if (delayLifetime > 0f)
            {
                if (_delayTimer == null)
                    _delayTimer = new Timer(delayLifetime, false, environment);
                else
                    _delayTimer.SetTime(delayLifetime);

                _delayTimer.stopped.Bind(OnDelayStopped);
                _delayTimer.Start();
            }
            else
            {
                _blinkingtimer.ticked.Bind(OnTicked);
                _blinkingtimer.stopped.Bind(OnBlinkingStopped);
                _blinkingtimer.Start();
            }
        }

        public void Stop()
        {
            if (_blinkingtimer != null && _blinkingtimer.isRunning)
            {
                _blinkingtimer.Dispose();
                _blinkingtimer.Stop();
            }

            if (_delayTimer != null && _delayTimer.isRunning)
            {
                _delayTimer.Dispose();
                _delayTimer.Stop();
            }

            // Null entries are skipped here because renderers may have been destroyed since
            // InitializeRenderers collected them.
            for (int i = 0, count = _renderers.Count; i < count; i++)
                if (_renderers[i] != null)
                    _renderers[i].enabled = true;
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        private void OnDelayStopped(Timer a)
        {
            _delayTimer.Dispose();
            _delayTimer.Stop();

            _blinkingtimer.ticked.Bind(OnTicked);
            _blinkingtimer.stopped.Bind(OnBlinkingStopped);
            _blinkingtimer.Start();
        }

        private void OnTicked(Timer a)
        {
            for (int i = 0, count = _renderers.Count; i < count; i++)
                _renderers[i].enabled = !_renderers[i].enabled;
        }

        private void OnBlinkingStopped(Timer a)
        {
            _blinkingtimer.Dispose();
            _blinkingtimer.Stop();

            // Blinking can end on either phase, so every renderer is switched back on to leave the
            // object visible.
            for (int i = 0, count = _renderers.Count; i < count; i++)
                _renderers[i].enabled = true;
        }
    }
}
