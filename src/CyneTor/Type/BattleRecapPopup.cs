/*
 * Shows per-character battle statistics for two teams across four tabs. SetPopupContent stores the
 * recap list and sprite lookup, clears both team widgets, and switches to tab 0. SetContent is
 * bound to the tab widget's switch signal; it picks the tab's colour, sorts the shared list in
 * descending order of that tab's stat, and writes one row per character. Gauges are scaled against
 * each team's first row, which after sorting holds that team's highest value. Initialize must run
 * before SetPopupContent so the tab callback is bound.
 */
using Jalratix;
using Signal;
using CyneTor.Helper;
using CyneTor.Type;
using CyneTor.Widget;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.Type
{
    public class BattleRecapPopup : AbstractPopupView
    {
        /// <summary>
        /// The first four values match the tab indices 0 to 3 registered in Initialize and compared
        /// in SetContent and SetContentRow.
        /// </summary>
        public enum BATTLE_RECAP_TAB
        {
            DAMAGE,
            MITIGATION,
            PROTECTION,
            CONTROL,
            COUNT,
            NONE
        }

        [SerializeField] private SF_BasicButton _closeButton;
        [SerializeField] private TabPanelWidget _tabWidget;
        [SerializeField] private TeamBattleRecapWidget _playerBattleRecapWidget;
        [SerializeField] private TeamBattleRecapWidget _enemyBattleRecapWidget;
        /// <summary>
        /// SetContent sorts this list in place, so the caller's list is reordered on every tab
        /// switch.
        /// </summary>
        private List<CharacterRecap> _characterRecaps;
        /// <summary>
        /// Must hold an entry for every recap's soldierConfig.id; the dictionary indexer throws
        /// KeyNotFoundException otherwise.
        /// </summary>
        private Dictionary<uint, Sprite> _soldierIdToSprite;
        private int _battleRecapTabIndex = 0;
        private Color _currentColor = Color.black;
        /// <summary>
        /// Becomes false as soon as a non-blue row is written. It decides whether the enemy widget
        /// is shown.
        /// </summary>
        private bool _isEnemyRecapEmpty = true;
        /// <summary>
        /// A negative value means no reference has been taken yet for the current tab.
        /// GetGaugePercentage then adopts the first value it sees for that team.
        /// </summary>
        private float _playerBestRecapValue = float.MinValue;
        private float _enemyBestRecapValue = float.MinValue;
        private Signal<BattleRecapPopup> _onCloseButtonPressed = new Signal<BattleRecapPopup>();

        public Signal<BattleRecapPopup> onCloseButtonPressed
        {
            get { return _onCloseButtonPressed; }
        }

        public override void Initialize()
        {
            _closeButton.onClick.AddListener(ClickOnCloseButton);
            _tabWidget.InitTabs();

            // Tab indices 0 to 3 follow the order of BATTLE_RECAP_TAB.
            _tabWidget.SetTab(0/*DAMAGE*/, null);
            _tabWidget.SetTab(1/*MITIGATION*/, null);
            _tabWidget.SetTab(2/*PROTECTION*/, null);
            _tabWidget.SetTab(3/*CONTROL*/, null);
            _tabWidget.onTabSwitched.Bind(SetContent);
        }

        public void SetPopupContent(List<CharacterRecap> recaps, Dictionary<uint, Sprite> soldierIdToSprite)
        {
            _playerBattleRecapWidget.Clear();
            _enemyBattleRecapWidget.Clear();
            _characterRecaps = recaps;
            _soldierIdToSprite = soldierIdToSprite;
            // Reset so the enemy panel stays hidden unless the new data holds a non-blue
            // character.
            _isEnemyRecapEmpty = true;
            _tabWidget.SwitchTab(0);
        }

        private void SetContent(int battleRecapTabIndex)
        {
            _battleRecapTabIndex = battleRecapTabIndex;
            // Both references are cleared for each tab, so the new tab's top row per team becomes
            // the gauge reference.
            _enemyBestRecapValue = float.MinValue;
            _playerBestRecapValue = float.MinValue;
            _playerBattleRecapWidget.Refresh();
            _enemyBattleRecapWidget.Refresh();

            if (_battleRecapTabIndex == (int)BATTLE_RECAP_TAB.DAMAGE)
            {
                _currentColor = CustomColorHelper.SOLDIER_DAMAGE;
                // Descending order. Equal values compare as 0, and List.Sort is not stable, so
                // ties may come out in any order.
                _characterRecaps.Sort((x, y) => x.damage == y.damage ? 0 : (x.damage > y.damage ? -1 : 1));
            }
            else if (_battleRecapTabIndex == (int)BATTLE_RECAP_TAB.MITIGATION)
            {
                _currentColor = CustomColorHelper.SOLDIER_TANKINESS;
                _characterRecaps.Sort((x, y) => x.damageTaken == y.damageTaken ? 0 : (x.damageTaken > y.damageTaken ? -1 : 1));
            }
            else if (_battleRecapTabIndex == (int)BATTLE_RECAP_TAB.PROTECTION)
            {
                _currentColor = CustomColorHelper.SOLDIER_SUPPORT;
                _characterRecaps.Sort((x, y) => x.heal == y.heal ? 0 : (x.heal > y.heal ? -1 : 1));
            }
            else if (_battleRecapTabIndex == (int)BATTLE_RECAP_TAB.CONTROL)
            {
                _currentColor = CustomColorHelper.SOLDIER_CC;
                _characterRecaps.Sort((x, y) => x.ccAppliedDuration == y.ccAppliedDuration ? 0 : (x.ccAppliedDuration > y.ccAppliedDuration ? -1 : 1));
            }

            // Runs after the sort, so each team's first row carries its top value, which
            // GetGaugePercentage relies on.
            for (int i = 0, count = _characterRecaps.Count; i < count; i++)
            {
                SetContentRow(_characterRecaps[i]);
            }
        }

        private void SetContentRow(CharacterRecap characterRecap)
        {   
            // Columns with no stat for the current tab are passed to SetRow as -1. The control tab
            // fills only the first column.
            int row3content = 0;
            float row1content = 0, row2content = 0;

            if (_battleRecapTabIndex == (int)BATTLE_RECAP_TAB.DAMAGE)
            {
                row1content = characterRecap.damage;
                row2content = characterRecap.damagePerSecond;
                row3content = characterRecap.kill;
            }
            else if (_battleRecapTabIndex == (int)BATTLE_RECAP_TAB.MITIGATION)
            {
                row1content = characterRecap.damageTaken;
                row2content = characterRecap.damageTakenPerSecond;
                row3content = -1;
            }
            else if (_battleRecapTabIndex == (int)BATTLE_RECAP_TAB.PROTECTION)
            {
                row1content = characterRecap.heal;
                row2content = characterRecap.healPerSecond;
                row3content = -1;
            }
            else if (_battleRecapTabIndex == (int)BATTLE_RECAP_TAB.CONTROL)
            {
                row1content = characterRecap.ccAppliedDuration;
                row2content = -1;
                row3content = -1;
            }

            bool isMvp = characterRecap.isMvp;
            // Computed per row in sorted order; see GetGaugePercentage for how the first row per
            // team sets the scale.
            float gaugePercentage = GetGaugePercentage(characterRecap, row1content);

            // Any teamName other than BLUE goes to the enemy widget.
            if (characterRecap.teamName == TeamHelper.BLUE)
            {
                _playerBattleRecapWidget.SetRow(characterRecap.soldierConfig.firstName,
                    characterRecap.soldierConfig.secondName,
                    _soldierIdToSprite[characterRecap.soldierConfig.id],
                    0,
                    row3content,
                    row1content,
                    row2content,
                    gaugePercentage,
                    _currentColor,
                    characterRecap.isDead,
                    isMvp,
                    false);
            }
            else
            {
                _enemyBattleRecapWidget.SetRow(characterRecap.soldierConfig.firstName,
                    characterRecap.soldierConfig.secondName,
                    _soldierIdToSprite[characterRecap.soldierConfig.id],
                    0,
                    row3content,
                    row1content,
                    row2content,
                    gaugePercentage,
                    _currentColor,
                    characterRecap.isDead,
                    isMvp,
                    false);

                _isEnemyRecapEmpty = false;
            }

            // Runs after every row, so the enemy widget appears once any enemy row exists. It
            // stays hidden when all rows are blue.
            _enemyBattleRecapWidget.gameObject.SetActive(!_isEnemyRecapEmpty);
        }

        private float GetGaugePercentage(CharacterRecap characterRecap, float value)
        {
            // Example: blue damages sorted as 500 then 250. On the first call, refValue is
            // float.MinValue, so 500 is stored and the gauge is 1.0. On the second call, the gauge
            // is 250 / 500 = 0.5.
            float refValue = characterRecap.teamName == TeamHelper.BLUE ? _playerBestRecapValue : _enemyBestRecapValue;
            if (refValue < 0)
            {
                if (characterRecap.teamName == TeamHelper.BLUE)
                    _playerBestRecapValue = value;
                else
                    _enemyBestRecapValue = value;

                refValue = value;
            }

            // If the top value is 0, the reference stays 0 and every gauge for that team is 0
            // instead of a division by zero.
            return refValue > 0 ? value / refValue : 0;
        }

        /// <summary>
        /// The int argument from the button callback is ignored.
        /// </summary>
        private void ClickOnCloseButton(int a)
        {
            _onCloseButtonPressed.Execute(this);
        }

        public override void Hide()
        {
            // The close signal is disposed after the base hide runs, on every hide.
            base.Hide();
            _onCloseButtonPressed.Dispose();
        }
    }
}
