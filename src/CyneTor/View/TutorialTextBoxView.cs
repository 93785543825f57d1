/*
 * Shows the localized dialogue box for the current tutorial step. Initialize binds two handlers to
 * the tutorial model. Each tutorialInfoUpdated notification fills the text from the generic UI
 * language file, shows or hides the optional sprite, and pins the box to the step's horizontal and
 * vertical anchor. The box stays hidden until a step with a dialogue key arrives, and it is hidden
 * again on tutorialEnded or when a step has no key. OnDestroy detaches both handlers from the
 * model.
 */
using Valmetec.View;
using ValmetecLang.Service;
using ZalroZa;
using CyneTor.Enum;
using CyneTor.Model;
using CyneTor.Type;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.View
{
	/// <inheritdoc />
	/// <summary>
	/// Shows the dialogue of the current tutorial step, with its optional image, anchored where the step says.
	/// </summary>
	public class TutorialTextBoxView : AbstractView
	{
		private const string TEXT_FILE = "UI/Generic";

		[SerializeField]
		private GameObject _root;
		[SerializeField]
		private RectTransform _box;
		[SerializeField]
		private Text _text;
		[SerializeField]
		private Image _image;

		private LangService _langService;
		private LoadAssetService _loadAssetService;
		private TutorialModel _tutorialModel;

		public override void Initialize()
		{
			_langService = GetService<LangService>();
			_loadAssetService = GetService<LoadAssetService>();

			_tutorialModel = GetModel<TutorialModel>();
			_tutorialModel.tutorialInfoUpdated.Bind(OnTutorialInfoUpdated);
			_tutorialModel.tutorialEnded.Bind(OnTutorialEnded);

			// Starts hidden, because only an update that carries a dialogue key shows the box.
			_root.SetActive(false);
		}

		private void OnDestroy()
		{
			// _tutorialModel is only set in Initialize, so it is null if the object is destroyed
			// before Initialize ran, and there is then nothing to unbind.
			if (_tutorialModel != null)
			{
				if (_tutorialModel.tutorialInfoUpdated.HasCallback(OnTutorialInfoUpdated))
				{
					_tutorialModel.tutorialInfoUpdated.Unbind(OnTutorialInfoUpdated);
				}
				if (_tutorialModel.tutorialEnded.HasCallback(OnTutorialEnded))
				{
					_tutorialModel.tutorialEnded.Unbind(OnTutorialEnded);
				}
			}
		}

		private void OnTutorialInfoUpdated(TutorialInfoConfig info)
		{
			// A null step or a step without a dialogue key hides the whole box, image included, so
			// the previous step's text is not left on screen.
			if (info == null || string.IsNullOrEmpty(info.dialogueKey))
			{
				_root.SetActive(false);
				return;
			}

			_text.text = _langService.GetText(_langService.LoadFileFromName(TEXT_FILE), info.dialogueKey);

			bool hasSprite = !string.IsNullOrEmpty(info.spritePath);
			if (hasSprite)
			{
				_image.sprite = _loadAssetService.LoadSpriteAsset(info.spritePath);
			}
			// Hiding the image object when there is no sprite path keeps the previous step's
			// sprite out of view; that sprite stays assigned but is not visible.
			_image.gameObject.SetActive(hasSprite);

			// Example: right and top give (1, 1), which puts the anchors and pivot on the
			// top-right corner, and a zero anchoredPosition then sits the box flush in that
			// corner; any other values give 0.5, which centres it.
			Vector2 anchor = new Vector2(GetAnchor(info.horizontalAnchorEnum), GetAnchor(info.verticalAnchorEnum));
			_box.anchorMin = anchor;
			_box.anchorMax = anchor;
			_box.pivot = anchor;
			_box.anchoredPosition = Vector2.zero;

			_root.SetActive(true);
		}

		private void OnTutorialEnded(TutorialConfig config)
		{
			_root.SetActive(false);
		}

		/// <summary>
		/// Maps an anchor value to a normalized coordinate: left or bottom give 0, right or top
		/// give 1, and any other value gives 0.5. The same mapping serves both axes, so the caller
		/// passes the horizontal value for x and the vertical one for y.
		/// </summary>
		private static float GetAnchor(UIAnchorEnum anchor)
		{
			if (anchor == UIAnchorEnum.left || anchor == UIAnchorEnum.bottom)
			{
				return 0f;
			}
			if (anchor == UIAnchorEnum.right || anchor == UIAnchorEnum.top)
			{
				return 1f;
			}
			return 0.5f;
		}
	}
}
