/*
 * Fills one soldier tile in a collection list and routes its two clicks. InitTile builds the
 * tile's children once: a rank widget, a row of gear widgets, and an activate button that takes
 * over the _activateFeedback slot. SetSoldierTile then writes a soldier's data and picks one of
 * three looks: unlocked, locked but activatable (rank gauge full), or locked. Clicks on the tile
 * and on the activate button are both re-raised with the soldier id stored by the last
 * SetSoldierTile, and both TutorialElementViews are tagged with that id.
 */
using UnityEngine;
using UnityEngine.UI;
using CyneTor.View;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Helper;
using System.Text;
using Signal;
using System;
using CyneTor.Enum;
using CyneTor.Model;

namespace CyneTor.Widget
{
    /// <summary>
    /// Implements IBadgeNotification so a classic badge can attach to this tile's transform.
    /// </summary>
    public class SoldierCollectionTileWidget : MonoBehaviour, IBadgeNotification
    {
        [SerializeField]
        private CustomText  _nameText;
        [SerializeField]
        private CustomText  _gearLevelText;
        [SerializeField]
        private CustomText  _powerText;
        [SerializeField]
        private CustomText  _tokenCompletion;
        [SerializeField]
        private CustomText  _soldierLevel;
        [SerializeField]
        private CustomText  _firstName;
        [SerializeField]
        private CustomText  _weaponName;

        [SerializeField]
        private Image       _soldierPortrait;
        [SerializeField]
        private Image       _background;
        [SerializeField]
        private Image       _weaponImage;
        [SerializeField]
        private Image       _weaponRarity;
        [SerializeField]
        private Image       _rankGaugeFiller;
        [SerializeField]
        private Image       _loopIcon;
        [SerializeField]
        private Image       _factionIcon;

        [SerializeField]
        GameObject          _lockFeedback;
        [SerializeField]
        GameObject          _activateFeedback;

        [SerializeField]
        Transform           _rankParent;
        [SerializeField]
        Transform           _gearParent;

        [SerializeField]
        SoldierRankWidget   _rankPrefab;

        [SerializeField]
        BasicGearWidget     _basicGearPrefab;

        [SerializeField]
        Material            _desaturateMaterial;

        [SerializeField]
        SF_StandardButton     _standardButtonPrefab;


        /// <summary>
        /// Id of the soldier last shown; both click signals send it, and it is 0 until
        /// SetSoldierTile runs.
        /// </summary>
        uint                _soldierID;
        SoldierRankWidget   _rankWidget;
        SF_BasicButton  _tileButton;
        BasicGearWidget[] _gearWidgets;

        StringBuilder       _stringbuilder = new StringBuilder();


        protected Signal<uint> _onTileClicked = new Signal<uint>();
        public Signal<uint> onTileClicked { get { return _onTileClicked; } }

        protected Signal<uint> _onActivateClicked = new Signal<uint>();
        public Signal<uint> onActivateClicked { get { return _onActivateClicked; } }


        private void Awake()
        {
            // The tile button must sit on this same GameObject. Hooking it up in Awake makes
            // clicks work even before InitTile runs.
            _tileButton = gameObject.GetComponent<SF_BasicButton>();
            _tileButton.onClick.AddListener(OnSoldierTileClicked);

        }

        /// <summary>
        /// Must run once before SetSoldierTile, which reads _rankWidget, _gearWidgets and the
        /// replaced _activateFeedback.
        /// </summary>
        public void InitTile(int nbGearPerSoldier, string activateKeyword)
        {
            _rankWidget = GameObject.Instantiate(_rankPrefab).GetComponent<SoldierRankWidget>();
            _rankWidget.transform.SetParent(_rankParent);
            // The zeroed offsets below stretch the rank widget to fill its parent's anchors.
            _rankWidget.transform.localScale = Vector3.one;
            ((RectTransform)_rankWidget.transform).offsetMin = Vector2.zero;
            ((RectTransform)_rankWidget.transform).offsetMax = Vector2.zero;

            // nbGearPerSoldier fixes how many gearStates entries SetSoldierTile reads.
            _gearWidgets = new BasicGearWidget[nbGearPerSoldier];
            for (int i = 0; i < nbGearPerSoldier; i++)
            {
                _gearWidgets[i] = GameObject.Instantiate(_basicGearPrefab).GetComponent<BasicGearWidget>();
                _gearWidgets[i].transform.SetParent(_gearParent);
                _gearWidgets[i].transform.localScale = Vector3.one;
            }
            _powerText.color = CustomColorHelper.ACTIVE_BLUE;
            _loopIcon.color = CustomColorHelper.ACTIVE_BLUE;


            var button = GameObject.Instantiate(_standardButtonPrefab).GetComponent<SF_StandardButton>();
            button.InitButton();
            // Registers OnActivateClicked as the Enabled state's action, with activateKeyword as
            // its label; ChangeState then shows that state.
            button.SetState((int)SF_StandardButton.StateEnum.Enabled, activateKeyword, OnActivateClicked);
            button.ChangeState((int)SF_StandardButton.StateEnum.Enabled);

            button.transform.SetParent(_activateFeedback.transform);
			
			// The placeholder carries the tutorial settings. They are copied onto a new component
			// on the button, with the button's rect as the hit zone, so tutorial targeting follows
			// the button. Destroy removes the old component at the end of the frame, not at once.
			TutorialElementView oldTuto = _activateFeedback.GetComponent<TutorialElementView>();
			TutorialElementView newTuto = button.gameObject.AddComponent<TutorialElementView>();
			newTuto.isStatic = oldTuto.isStatic;
			newTuto.prefix = oldTuto.prefix;
			newTuto.canvasRenderMode = oldTuto.canvasRenderMode;
			newTuto.hitZones.Add(button.GetComponent<RectTransform>());

			GameObject.Destroy(oldTuto);
			
            RectTransform rect = button.transform as RectTransform;
            rect.localScale = Vector2.one;
            // The left and right edges sit on the anchors, while the top and bottom sit half the
            // button's height away from them; for example, a height of 60 gives offsets of -30 and
            // +30.
            float halfHeight = rect.rect.height * 0.5f;
            rect.offsetMin = new Vector2(0, -halfHeight);
            rect.offsetMax = new Vector2(0, halfHeight);

            // From here on, _activateFeedback refers to the button, so SetSoldierTile shows, hides
            // and tags the button instead of the placeholder.
            _activateFeedback = button.gameObject;
            // Every Graphic under the lock overlay, including the root's own if it has one, is
            // tinted grey once here.
            Graphic[] graphics = _lockFeedback.transform.GetComponentsInChildren<Graphic>();
            for(int i = 0; i < graphics.Length; i++)
            {
                graphics[i].color = CustomColorHelper.DISABLE_GREY;
            }
        }

        /// <summary>
        /// When isUnlocked is true, gearStates needs at least as many entries as there are gear
        /// widgets; otherwise it is not read.
        /// </summary>
        public void SetSoldierTile(uint soldierID, bool isUnlocked, string name, string firstName, string weaponName, string soldierLevel, string gearGrade, string tokenCount, 
            int power, int rank, float rankCompletion, Sprite portrait, Sprite weaponIcon, Sprite factionIcon, BasicGearWidget.BasicGearState[] gearStates)
        {
            _soldierID = soldierID;

            _nameText.text = name;
            _soldierPortrait.sprite = portrait;

            _firstName.text = firstName;
            _weaponName.text = weaponName;
            _weaponRarity.color = Color.magenta;
            _weaponImage.sprite = weaponIcon;

            _tokenCompletion.text = tokenCount;

            _rankGaugeFiller.fillAmount = rankCompletion;

            _factionIcon.sprite = factionIcon;

            _rankWidget.SetRank(isUnlocked, rank);

            // These four elements show only for unlocked soldiers; the branches below handle the
            // remaining elements.
            _gearLevelText.gameObject.SetActive(isUnlocked);
            _powerText.gameObject.SetActive(isUnlocked);
            _soldierLevel.gameObject.SetActive(isUnlocked);
            _gearParent.gameObject.SetActive(isUnlocked);

            if (isUnlocked) //Personnage debloque
            {
                _stringbuilder.Length = 0;
                _soldierLevel.text = soldierLevel;

                _stringbuilder.Length = 0;
                _gearLevelText.text = gearGrade;

                _powerText.text = power.ToString();

                // Null restores the Image's default material, undoing the desaturated copy that a
                // locked state may have left on a reused tile.
                _soldierPortrait.material = null;

                _lockFeedback.gameObject.SetActive(false);
                _loopIcon.gameObject.SetActive(false);
                _activateFeedback.gameObject.SetActive(false);
                RefreshBackgroundColor(CustomColorHelper.TILE_NORMAL);


                for (int i = 0; i < _gearWidgets.Length; i++)
                {
                    _gearWidgets[i].RefreshGearIcon(gearStates[i]);
                }

            }
            else//Personnage locked
            {
                // Each call makes a fresh copy of the desaturate material, so enabling the keyword
                // never alters the shared asset.
                _soldierPortrait.material = new Material(_desaturateMaterial);  //Applique le material desaturer au personnage si on peut l'afficher
                _soldierPortrait.material.EnableKeyword(ShaderModel.DESATURATE_KEYWORD);

                // A full rank gauge means the locked soldier can be activated. For example,
                // rankCompletion 1.0 shows the activate button on a TILE_ACTIVATE background,
                // while 0.75 shows the lock overlay and loop icon on TILE_LOCK.
                if (rankCompletion >= 1f)//Personnage locked mais peut etre activé
                {
                    _lockFeedback.gameObject.SetActive(false);
                    _activateFeedback.gameObject.SetActive(true);
                    // Relies on InitTile, which added this component to the button.
                    _activateFeedback.GetComponent<TutorialElementView>().SetRef(soldierID);
                    _loopIcon.gameObject.SetActive(false);
                    RefreshBackgroundColor(CustomColorHelper.TILE_ACTIVATE);
                }
                else //Personnage locked mais ne peut pas etre activé
                {
                    _lockFeedback.gameObject.SetActive(true);
                    _activateFeedback.gameObject.SetActive(false);
                    _loopIcon.gameObject.SetActive(true);
                    RefreshBackgroundColor(CustomColorHelper.TILE_LOCK);
                }
            }

            // The tile root must carry its own TutorialElementView.
            GetComponent<TutorialElementView>().SetRef(soldierID);

        }

        /// <summary>
        /// The background and the button's defaultColor both take the state colour, so the two stay
        /// in step.
        /// </summary>
        private void RefreshBackgroundColor(Color color)
        {
            _background.color = color;
            _tileButton.defaultColor = color;
        }


        #region button handler
        /// <summary>
        /// In both handlers the argument is ignored; listeners receive the stored soldier id.
        /// </summary>
        private void OnSoldierTileClicked(int a)
        {
            _onTileClicked.Execute(_soldierID);
        }


        private void OnActivateClicked(int a)
        {
            _onActivateClicked.Execute(_soldierID);
        }
        #endregion


        #region IBadgeNotification implementation
        /// <summary>
        /// Badges attach to the tile itself and use the classic badge type.
        /// </summary>
        public Transform GetBadgeNotificationTransform()
        {
            return this.transform;
        }

        public BadgeNotificationTypeEnum GetBadgeNotificationType()
        {
            return BadgeNotificationTypeEnum.CLASSIC;
        }
        #endregion
    }
}
