/*
 * Gives a UI Graphic its own copy of its material, carrying a halo size and the rect's width,
 * height and horizontal centre, so a shader can size its drawing to the element. Initialize clones
 * the material, gives it a numeric name and hooks layout changes. Update re-runs the size check
 * every frame. When the canvas renderer is drawing some other material whose name holds this
 * copy's name in parentheses, Update copies that material's stencil values into the copy and puts
 * the copy back on the renderer. OnDestroy removes the layout callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Valmetec.View;
using CyneTor.Model;
using ZalroZa;
using CyneTor.Type;
using CyneTor.Event;

namespace CyneTor.View
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(Graphic))]
	public class BevelAndHaloGraphicView : AbstractView
	{
		[SerializeField] private float _haloSize;

		private CanvasRenderer _canvasRenderer;
		private RectTransform _rectTransform;
		private Graphic _graphic;

		private float _width;
		private float _height;
		private float _center;

		private Material _material;

		/// <summary>
		/// Shared by every instance of this class and incremented once per Initialize, so each copy
		/// gets its own name for the match in Update.
		/// </summary>
		private static int s_Cpt = 0;

		public BevelAndHaloGraphicView()
		{

		}

		public override void Initialize()
		{
			_canvasRenderer = GetComponent<CanvasRenderer>();
			_rectTransform = GetComponent<RectTransform>();
			_graphic = GetComponent<Graphic>();

			// Copying keeps the property writes below off the material that other graphics share.
			// DontSave keeps this runtime copy out of saved scenes.
			_material = new Material(_graphic.material);
			_material.name = (s_Cpt++).ToString();
			_material.hideFlags = HideFlags.DontSave;

			_material.SetFloat(ShaderModel.HALO_SIZE, _haloSize);

			_graphic.material = _material;

			// The callback only fires on later layout changes, so it is also called once here to
			// push the starting size.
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
					// Skips the renderer's material when it is this copy itself. For a copy named
					// "3", this matches any other material whose name contains "(3)".
					if (mat != null && mat.name != _material.name && mat.name.Contains("(" + _material.name + ")"))
					{
						_material.SetFloat("_StencilComp", mat.GetFloat("_StencilComp"));
						_material.SetFloat("_Stencil", mat.GetFloat("_Stencil"));
						_material.SetFloat("_StencilOp", mat.GetFloat("_StencilOp"));
						_material.SetFloat("_StencilWriteMask", mat.GetFloat("_StencilWriteMask"));
						_material.SetFloat("_StencilReadMask", mat.GetFloat("_StencilReadMask"));

						// The renderer goes back to this copy, which now carries the same five
						// stencil values.
						_canvasRenderer.SetMaterial(_material, 0);
					}
				}
			}
		}

		private void OnLayoutDirty()
		{
			// Changes of 1 unit or less are ignored. The centre is the world x position moved from
			// the pivot to the middle of the rect: at x = 100 with width 200 and pivot 0, it is
			// 100 + 200 × 0.5 = 200.
			if (Mathf.Abs(_width - _rectTransform.rect.width * _rectTransform.transform.lossyScale.x) > 1 ||
			    Mathf.Abs(_height - _rectTransform.rect.height * _rectTransform.transform.lossyScale.y) > 1 ||
			    Mathf.Abs(_center - (_rectTransform.transform.position.x + _width * (0.5f - _rectTransform.pivot.x))) > 1)
			{
				_width = _rectTransform.rect.width;
				_height = _rectTransform.rect.height;
				_center = _rectTransform.transform.position.x + _width * (0.5f - _rectTransform.pivot.x);

				_material.SetFloat(ShaderModel.spriteWidth, _width);
				_material.SetFloat(ShaderModel.spriteHeight, _height);
				_material.SetFloat(ShaderModel.spriteCenter, _center);
			}
		}
	}
}
