/*
 * Lets a one-finger drag scrub the hub camera along an animation. The Animator's Speed parameter
 * drives movement, and the clip's normalized time is the camera's position. Initialize registers
 * the camera. Entering HUB zeroes the speed, jumps to _startingPosition, activates the hub camera
 * and accepts input after 0.5 s; any other state turns the view off. Dragging sets the speed in
 * proportion to horizontal finger movement. On release, an out-of-bounds position snaps back at a
 * speed proportional to the overshoot. Otherwise the speed decays through two curves for up to one
 * second, then the position is clamped into _bounds.
 */
using System;
using RenleTia;
using Valmetec.Event;
using Valmetec.Network;
using Valmetec.View;
using ValmetecHistory.Model;
using CyneTor.Event;
using CyneTor.Helper;
using UnityEngine;
using CyneTor.Enum;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    public class HubCameraView : AbstractView
    {
        /// <summary>
        /// Normalized time, from 0 to 1, at which the animation starts on each entry to HUB.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        private float _startingPosition = 0.5f;
        [SerializeField]
        private float _speed = 20;
        [SerializeField]
        private bool _invertAxis;
        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private Camera _camera;
        private Animator _animator;

        /// <summary>
        /// Finger x in whole pixels from the previous touch event, used for the per-frame drag
        /// delta.
        /// </summary>
        private int _oldPosX;
        private bool _active;
        /// <summary>
        /// Time since entering HUB; touch input is ignored until it reaches 0.5 s.
        /// </summary>
        private float _elapsedTime;
        /// <summary>
        /// True from a touch Began until its Ended or Canceled, so moves are only applied to a drag
        /// that started while active.
        /// </summary>
        private bool _down;
        private bool _decelerate;
        private bool _snap;
        private float _currentSpeed;
        private float _oldSpeed;
        /// <summary>
        /// Seconds since the deceleration began; deceleration stops once this reaches 1.
        /// </summary>
        private float _deceleratingElapsedTime;

        private static readonly string SPEED = "Speed";
        [SerializeField]
        private AnimationCurve _globalDecelerationCurve = new AnimationCurve();
        [SerializeField]
        private AnimationCurve _decelerationCurve = new AnimationCurve();
        /// <summary>
        /// Allowed normalized-time range, with x as the minimum and y as the maximum. The default
        /// Vector2.up is (0, 1), the whole clip.
        /// </summary>
        [SerializeField]
        private Vector2 _bounds = Vector2.up;

        public override void Initialize()
        {
            _camera = GetComponent<Camera>();
            _animator = GetComponent<Animator>();

            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();

            Dispatcher.Dispatch(new CameraRegisterEvent(CameraEvent.REGISTER_CAMERA, CameraEnum.HUB, _camera));
        }

        public void OnDestroy()
        {
            if (_applicationStateHistoryModel != null)
            {
                // The Action<int> cast gives the method group a definite delegate type; Bind uses
                // the same cast, so the two match.
                if (_applicationStateHistoryModel.applicationStateChanged.HasCallback((Action<int>)ApplicationStateChangedHandler))
                {
                    _applicationStateHistoryModel.applicationStateChanged.Unbind((Action<int>)ApplicationStateChangedHandler);
                }
            }
        }

        public override void InitializationComplete()
        {

            _applicationStateHistoryModel.applicationStateChanged.Bind((Action<int>)ApplicationStateChangedHandler);
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }

        private void ApplicationStateChangedHandler(int applicationState)
        {
            if (applicationState == (int)ApplicationStateEnum.HUB)
            {
                _currentSpeed = 0;
                _animator.SetFloat(SPEED, _currentSpeed);
                // Restarts layer 0 at _startingPosition with zero speed, so the camera opens at a
                // fixed spot.
                _animator.Play(0, 0, _startingPosition);
                Dispatcher.Dispatch(new CameraEvent(CameraEvent.ACTIVATE_CAMERA, CameraEnum.HUB));

                // Restarts the 0.5 s input delay.
                _elapsedTime = 0.0f;
                _active = true;
            }
            else
            {
                // Leaving HUB cancels any coasting or snapping so nothing carries over to the next
                // entry.
                _decelerate = false;
                _active = false;
                _snap = false;
            }
        }

        void Update()
        {
            if (!_active)
            {
                return;
            }

            if (_elapsedTime >= 0.5f)
            {
                // Only single-finger touches are read; snapping and deceleration below still run
                // with other touch counts.
                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        _decelerate = false;
                        _oldPosX = (int)Input.GetTouch(0).position.x;
                        var animatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                        if (!animatorStateInfo.loop)
                        {
                            // A non-looping state's normalized time can run past 0–1; replaying at
                            // the clamped time pins the camera inside the clip before a new drag.
                            _animator.Play(0, 0, Mathf.Clamp(animatorStateInfo.normalizedTime, 0, 1));
                        }
                        _down = true;
                    }
                    else if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        if (_down)
                        {
                            // Delta is pixels moved as a fraction of screen width, positive when
                            // the finger moves left. On a 1080-pixel-wide screen, moving 54 px
                            // left gives 0.05, so speed = 0.05 × 20 × 1000 = 1000 with the default
                            // _speed.
                            float delta = (float)(_oldPosX - (int)Input.GetTouch(0).position.x) / (float)Screen.width;
                            _currentSpeed = (_invertAxis ? -delta : delta) * _speed * 1000;
                            _animator.SetFloat(SPEED, _currentSpeed);
                            _oldPosX = (int)Input.GetTouch(0).position.x;
                        }
                    }
                    else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                    {
                        if (_down)
                        {
                            var animatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                            // Releasing outside _bounds switches to snapping; inside, it starts
                            // coasting from the last drag speed.
                            if (animatorStateInfo.normalizedTime < _bounds.x || animatorStateInfo.normalizedTime > _bounds.y)
                            {
                                _snap = true;
                            }
                            else
                            {
                                _deceleratingElapsedTime = 0;
                                _decelerate = true;
                                _oldSpeed = _currentSpeed;
                            }
                            _down = false;
                        }
                    }
                }

                if (_snap)
                {
                    var animatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                    if (animatorStateInfo.normalizedTime < _bounds.x || animatorStateInfo.normalizedTime > _bounds.y)
                    {
                        // a is the overshoot past the nearer bound. For example, time 1.02 with
                        // bounds.y = 1 gives a = 0.02 and a speed of −200, back toward the range.
                        // A position below bounds.x gives a positive speed.
                        float a = animatorStateInfo.normalizedTime < _bounds.x ? _bounds.x - animatorStateInfo.normalizedTime : animatorStateInfo.normalizedTime - _bounds.y;
                        _currentSpeed = (animatorStateInfo.normalizedTime < _bounds.x ? a : -a) * 10000;
                        _animator.SetFloat(SPEED,_currentSpeed);
                    }
                    else
                    {
                        _snap = false;
                        _animator.SetFloat(SPEED, 0);
                        // Once back inside, the position is set to the closer bound. With bounds
                        // (0, 1) and time 0.98, 0.98 is not less than 0.02, so it plays at 1.
                        if (animatorStateInfo.normalizedTime - _bounds.x < _bounds.y - animatorStateInfo.normalizedTime)
                        {
                            _animator.Play(0, 0, _bounds.x);
                        }
                        else
                        {
                            _animator.Play(0, 0, _bounds.y);
                        }
                    }
                }
                else if (_decelerate)
                {
                    var animatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                    // Speed = global curve at the current position × deceleration curve at elapsed
                    // time × release speed, so the fall-off can differ along the track.
                    _currentSpeed = _globalDecelerationCurve.Evaluate(animatorStateInfo.normalizedTime) * _decelerationCurve.Evaluate(_deceleratingElapsedTime) * _oldSpeed;
                    // Coasting ends after one second or on reaching a bound; the position is
                    // clamped into _bounds and the speed is zeroed.
                    if (_deceleratingElapsedTime >= 1 || animatorStateInfo.normalizedTime <= _bounds.x || animatorStateInfo.normalizedTime >= _bounds.y)
                    {
                        _animator.Play(0, 0, Mathf.Clamp(animatorStateInfo.normalizedTime, _bounds.x, _bounds.y));
                        _currentSpeed = 0;
                        _decelerate = false;
                    }
                    _deceleratingElapsedTime += Time.deltaTime;
                    _animator.SetFloat(SPEED, _currentSpeed);
                }
            }
            else
            {
                // Input stays off until 0.5 s after entering HUB.
                _elapsedTime += Time.deltaTime;
            }
        }
    }
}
