/*
 * Turns this scene's root on only during a battle whose config names this scene as its template.
 * It reads the current battle state when initialization completes and again on each change of that
 * state.
 */
using Valmetec.View;
using CyneTor.Enum;
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.View
{
	/// <summary>
	/// Shows the root of a battle template scene while the current battle uses this template.
	/// </summary>
	public class TemplateSceneView : AbstractView
    {
        [SerializeField]
        private GameObject _root;
        private BattleModel _battleModel;

        public TemplateSceneView() {}

        public override void Initialize()
        {
            _battleModel = WaitModel<BattleModel>();
        }

        public override void InitializationComplete()
        {
            _battleModel.battleStateChanged.Bind(OnBattleStateChanged);
            // Applies the current state right away, because the bound handler only runs on later
            // changes.
            OnBattleStateChanged(_battleModel.battleState);
        }

        private void OnDestroy()
        {
            if (_battleModel != null)
            {
                if (_battleModel.battleStateChanged.HasCallback(OnBattleStateChanged))
                {
                    _battleModel.battleStateChanged.Unbind(OnBattleStateChanged);
                }
            }
        }

        private void OnBattleStateChanged(BattleStateEnum state)
        {
            // OUT_OF_BATTLE always hides the root. In any other state, the root is shown only if
            // currentConfig.templateSceneName is the same as the name of the scene that holds this
            // object.
            _root.SetActive(state != BattleStateEnum.OUT_OF_BATTLE && _battleModel.currentConfig.templateSceneName == gameObject.scene.name);
        }
    }
}
