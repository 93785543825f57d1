/*
 * Builds a per-object copy of a bevel and halo material loaded from the UI asset bundle, sets its
 * halo size, and keeps its width, height and centre in step with the rect. Initialize waits for
 * AssetBundleModel and gets the load service. InitializationComplete loads the base material,
 * makes the copy and hands it to the first button component it finds. For most button types the
 * copy becomes that button's highlight material; for SF_BasicButton it goes straight onto the
 * Graphic. Update repeats the size check every frame and carries stencil values over from any
 * derived material the renderer shows, as the other halo view does.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Valmetec.View;
using CyneTor.Model;
using ZalroZa;
using CyneTor.Type;
using CyneTor.Event;
using CyneTor.Helper;

namespace CyneTor.View
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(Graphic))]
	public class BeveledHaloGraphicView : AbstractView
	{
		/// <summary>
		/// Asset name within the UI asset bundle, loaded in InitializationComplete.
		/// </summary>
		private static readonly string BEVEL_HALO_MATERIAL = "Materials/UI/BevelHaloMaterial";

		/// <summary>
		/// Counts material copies made by this class; the number becomes the copy's name, which
		/// Update looks for inside renderer material names.
		/// </summary>
		private static int s_Cpt = 0;

		[SerializeField] private float _haloSize;

		private LoadAssetService _loadAssetService;

		private CanvasRenderer _canvasRenderer;
		private RectTransform _rectTransform;
		private Graphic _graphic;

		private float _width;
		private float _height;
		private float _center;

		private Material _material;

		public BeveledHaloGraphicView()
		{

		}

		public override void Initialize()
		{
			// The asset bundle model is only awaited here; the material itself is loaded later, in
			// InitializationComplete.
			WaitModel<AssetBundleModel>();
			_loadAssetService = GetService<LoadAssetService>();
		}

		public override void InitializationComplete()
		{
			_canvasRenderer = GetComponent<CanvasRenderer>();
			_rectTransform = GetComponent<RectTransform>();
			_graphic = GetComponent<Graphic>();

			Material baseMaterial = _loadAssetService.LoadMaterialAsset(AssetBundlesHelper.UI_ASSETS, BEVEL_HALO_MATERIAL);

			// The copy is made so that the size and stencil writes do not change the loaded asset.
			// DontSave keeps the copy out of saved scenes.
			_material = new Material(baseMaterial);
			_material.name = (s_Cpt++).ToString();
			_material.hideFlags = HideFlags.DontSave;

			_material.SetFloat(ShaderModel.HALO_SIZE, _haloSize);

			SF_TitlePriceButton titlePriceButton = GetComponent<SF_TitlePriceButton>();
			SF_StandardButton standardButton = GetComponent<SF_StandardButton>();
			SF_BasicButton basicButton = GetComponent<SF_BasicButton>();
			LaunchOrderButton launchOrderButton = GetComponent<LaunchOrderButton>();
			GearButton gearButton = GetComponent<GearButton>();

			// Only the first match in this order gets the copy. For example, an object with both
			// SF_StandardButton and GearButton gives it to the standard button. If none is found,
			// the copy still gets size updates but is never shown unless the renderer later picks
			// it up.
			if (titlePriceButton != null)
			{
				titlePriceButton.highlightMaterial = _material;
			}
			else if (standardButton != null)
			{
				standardButton.highlightMaterial = _material;
			}
			else if (basicButton != null)
			{
				_graphic.material = _material;
			}
			else if (launchOrderButton != null)
			{
				launchOrderButton.highlightMaterial = _material;
			}
			else if (gearButton != null)
			{
				gearButton.highlightMaterial = _material;
			}

			// Called once now because the callback only covers later layout changes.
			_graphic.RegisterDirtyLayoutCallback(OnLayoutDirty);
			OnLayoutDirty();
		}

		private void OnDestroy()
		{
			if (_graphic != null)
			{
				_graphic.UnregisterDirtyLayoutCallback(OnLayoutDirty);
			}
		}

		private void Update()
		{
			if (_material != null)
			{
				OnLayoutDirty();

				if (_canvasRenderer != null)
				{
					Material mat = _canvasRenderer.GetMaterial();
					// For a copy named "7", this matches a renderer material whose name contains
					// "(7)" but is not "7" itself.
					if (mat != null && mat.name != _material.name && mat.name.Contains("(" + _material.name + ")"))
					{
						_material.SetFloat("_StencilComp", mat.GetFloat("_StencilComp"));
						_material.SetFloat("_Stencil", mat.GetFloat("_Stencil"));
						_material.SetFloat("_StencilOp", mat.GetFloat("_StencilOp"));
						_material.SetFloat("_StencilWriteMask", mat.GetFloat("_StencilWriteMask"));
						_material.SetFloat("_StencilReadMask", mat.GetFloat("_StencilReadMask"));

						_canvasRenderer.SetMaterial(_material, 0);
					}
				}
			}
		}

		private void OnLayoutDirty()
		{
			// Values are world-scaled, and changes of 1 unit or less are ignored. For a rect 200
			// wide at lossyScale.x 0.5 with pivot 0.5, spriteWidth becomes 100 and the centre is
			// the world x position itself.
			if (Mathf.Abs(_width - _rectTransform.rect.width * _rectTransform.transform.lossyScale.x) > 1 ||
				Mathf.Abs(_height - _rectTransform.rect.height * _rectTransform.transform.lossyScale.y) > 1 ||
				Mathf.Abs(_center - (_rectTransform.transform.position.x + _width * (0.5f - _rectTransform.pivot.x))) > 1)
			{
				_width = _rectTransform.rect.width * _rectTransform.transform.lossyScale.x;
				_height = _rectTransform.rect.height * _rectTransform.transform.lossyScale.y;
				_center = _rectTransform.transform.position.x + _width * (0.5f - _rectTransform.pivot.x);

				_material.SetFloat(ShaderModel.spriteWidth, _width);
				_material.SetFloat(ShaderModel.spriteHeight, _height);
				_material.SetFloat(ShaderModel.spriteCenter, _center);
			}
		}
	}
}
