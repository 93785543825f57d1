/*
 * Tracks UI-wide flags and a registry of TutorialElementView objects keyed by name, so code can
 * wait for an element that may not exist yet. WaitElement either calls back at once or parks one
 * callback for that name. UpdateView later registers the view, then fires and drops the parked
 * callback. The loading-display and block-all-UI setters store their flag and raise their signal
 * with the new value.
 */
using UnityEngine;
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.View;
using System;
using Signal;

namespace CyneTor.Model
{
    public class UIModel : Valmetec.Model.IModel
    {
        private Dictionary<string, TutorialElementView> _views = new Dictionary<string, TutorialElementView>();
        /// <summary>
        /// At most one pending callback per key: a later WaitElement for the same name replaces the
        /// earlier one.
        /// </summary>
        private Dictionary<string, Action<string, TutorialElementView>> _viewKeyToReadyAction = new Dictionary<string, Action<string, TutorialElementView>>();

        private Signal<bool> _inGameLoadingDisplayChanged = new Signal<bool>();
		public Signal<bool> inGameLoadingDisplayChanged { get { return _inGameLoadingDisplayChanged; } }

        private Signal<bool> _rewardScreenSequenceEnded = new Signal<bool>();
        public Signal<bool> rewardScreenSequenceEnded { get { return _rewardScreenSequenceEnded; } }	

		private Signal<bool> _shouldBlockAllUIChanged = new Signal<bool>();
		public Signal<bool> shouldBlockAllUIChanged {
			get {
				return _shouldBlockAllUIChanged;
			} 
		}

		private bool _shouldBlockAllUI;
		public bool shouldBlockAllUI {
			get {
				return _shouldBlockAllUI;
			}
			set {
				_shouldBlockAllUI = value;
				// Raises the signal on every assignment, even when the value does not change.
				shouldBlockAllUIChanged.Execute (value);
			}
		}

        private bool _isInGameLoadingDisplayed;
        public bool isInGameLoadingDisplayed
        {
            get
            {
                return _isInGameLoadingDisplayed;
            }
            set
            {
                _isInGameLoadingDisplayed = value;
                inGameLoadingDisplayChanged.Execute(value);
                // Writes the backing field directly, so blocking follows the loading display
                // without raising shouldBlockAllUIChanged; that signal only reports changes made
                // through shouldBlockAllUI.
                _shouldBlockAllUI = value;
            }
        }

        public UIModel() : base()
        {
        }

        public void UpdateView(string key, TutorialElementView view){
			// Overwrites any earlier view under the key. A waiting callback then runs with this
			// new view, whether or not the view is obsolete, and is removed so it fires only once.
			_views[key] = view;
			if(_viewKeyToReadyAction.ContainsKey(key)){
				_viewKeyToReadyAction [key].Invoke (key, _views [key]);
				_viewKeyToReadyAction.Remove (key);
			}
        }
			
        /// <summary>
        /// Removes only the view; a callback already waiting on this key stays registered.
        /// </summary>
        public void ForgetView(string key){
			_views.Remove (key);
        }

        public void Destroy()
        {
            
        }

        public void Reset()
        {

        }

        public void WaitElement(string elementName, Action<string, TutorialElementView> tutorialElementComplete){
			// A registered view that is obsolete counts as not ready, so the callback waits for
			// the next UpdateView with that key.
			if (_views.ContainsKey (elementName) && !_views[elementName].isObsolete) {
				tutorialElementComplete.Invoke (elementName, _views[elementName]);
			} else {
				_viewKeyToReadyAction[elementName] = tutorialElementComplete;
			}
        }
        
		public TutorialElementView GetElement(string elementName){
			// Returns the registered view even if it is obsolete, or null when the key is unknown.
			if(_views.ContainsKey(elementName)){
				return _views [elementName];
			}
			return null;
		}
    }
}
