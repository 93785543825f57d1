/*
 * Sets up a button that opens the battle recap popup in a pushed sequence. When the popup starts,
 * it builds the list of character recaps: allies only, plus enemies in PVP. It makes sure each
 * soldier's small portrait is loaded and cached by soldier id, then hands the list and the cache
 * to the popup. Closing the popup pops its view and stops its sequence.
 */
namespace CyneTor.View
{
	using System.Collections.Generic;

	using Jalratix;

	using ZalroZa;
	using Valmetec.View;

	using CyneTor.Enum;
	using CyneTor.Helper;
	using CyneTor.Model;
	using CyneTor.Type;

	using UnityEngine;
	using CyneTor.Type.Enum;

	public class BattleRecapView : AbstractView
    {
        [SerializeField]
        private SF_StandardIconButton _battleRecapButton;

        [SerializeField]
        private Sprite _battleRecapGenericIcon;

        private PlayerModel _playerModel;
        private BattleModel _battleModel;
        private LoadAssetService _loadAssetService;
        /// <summary>
        /// Kept for the view's lifetime, so a portrait is loaded at most once per soldier id
        /// however often the recap is opened.
        /// </summary>
        private Dictionary<uint, Sprite> _soldierIdToSmallPortrait = new Dictionary<uint, Sprite>();

        public BattleRecapView() { }

        public override void Initialize()
        {
            _playerModel = WaitModel<PlayerModel>();
            _battleModel = WaitModel<BattleModel>();
            _loadAssetService = GetService<LoadAssetService>();
        }

        public override void InitializationComplete()
        {
            _battleRecapButton.InitButton();
            _battleRecapButton.SetState(0, ShowBattleRecap);
            _battleRecapButton.RefreshIcon(_battleRecapGenericIcon);
            _battleRecapButton.RefreshIconColor(CustomColorHelper.PUR_BLACK);
        }

        private void ShowBattleRecap(int a)
        {
            PopupManager.instance.PushSequence((int)ApplicationStateEnum.PAUSE, 3, 1, 10, OnBattleRecapPopupStarted);
        }

        private void OnBattleRecapPopupStarted(AbstractPopupView popup)
        {
            BattleRecapPopup battleRecapPopup = (BattleRecapPopup)popup;

            // A new list is built so that appending enemies does not change the list held by the
            // battle model.
            List<CharacterRecap> characterRecaps = new List<CharacterRecap>(_battleModel.alliesCharacterRecaps);
            
            if(_playerModel.selectedGameModeEnum == GameModeEnum.PVP)
             {
                 characterRecaps.AddRange(_battleModel.enemiesCharacterRecaps);
             }

            for(int i = 0, n = characterRecaps.Count; i < n; ++i)
            {
                // Soldiers that repeat, in one recap or across openings, reuse the cached sprite
                // instead of loading it again.
                if(!_soldierIdToSmallPortrait.ContainsKey(characterRecaps[i].soldierConfig.id))
                {
                    _soldierIdToSmallPortrait[characterRecaps[i].soldierConfig.id] = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, characterRecaps[i].soldierConfig.portraitSmall, ZalroZa.AssetType.sprite) as Sprite;
                }
            }
            battleRecapPopup.SetPopupContent(characterRecaps, _soldierIdToSmallPortrait);
            battleRecapPopup.onCloseButtonPressed.Bind(CloseBattleRecapPopup);
        }

        private void CloseBattleRecapPopup(AbstractPopupView popup)
        {
            // The view is popped before the sequence is stopped.
            popup.currentSequence.PopView();
            popup.currentSequence.StopSequence();
        }
    }
}
