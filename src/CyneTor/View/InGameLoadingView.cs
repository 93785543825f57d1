/*
 * Shows or hides the root object whenever the UI model's in-game loading display signal fires,
 * passing its boolean straight to SetActive.
 */
using RenleTia;
using CyneTor.Model;
using Valmetec.View;
using UnityEngine;

namespace CyneTor.View
{
    public class InGameLoadingView : AbstractView
    {
        [SerializeField]
        private GameObject _root;

        private UIModel _uiModel;

        public InGameLoadingView()
        {

        }

        public override void Initialize()
        {
            _uiModel = GetModel<UIModel>(this);
        }

        private void ShowInGameLoading(bool shouldShow)
        {
			_root.SetActive(shouldShow);
        }

        public override void InitializationComplete()
        {
            // Binds here, after Initialize has fetched the model.
            _uiModel.inGameLoadingDisplayChanged.Bind(ShowInGameLoading);
        }

    }
}
