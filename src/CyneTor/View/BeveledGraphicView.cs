/*
 * Gives a UI Graphic a material that is shared per rect height. The material is taken from
 * MaterialModel, or requested with a CreateMaterialEvent when none exists for that height yet.
 * GetMaterial either applies a stored material at once or binds OnMaterialCreated and waits.
 * OnMaterialCreated accepts only a material whose sprite height equals the current rect height,
 * then starts listening for layout changes. OnLayoutDirty starts the lookup again when the height
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Valmetec.View;
using CyneTor.Model;
using CyneTor.Event;

namespace CyneTor.View
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(Graphic))]
	public class BeveledGraphicView : AbstractView
	{
		private MaterialModel _materialModel;

		private RectTransform _rectTransform;
		private Graphic _graphic;

		/// <summary>
		/// Height that the applied material was chosen for; stays -1 until the first material is
		/// accepted.
		/// </summary>
		private float _height = -1;

		public BeveledGraphicView()
		{

		}

		public override void Initialize()
		{
			_materialModel = GetModel<MaterialModel>();

			_rectTransform = GetComponent<RectTransform>();
			_graphic = GetComponent<Graphic>();

			GetMaterial(_rectTransform.rect.height);
		}

		private void OnDestroy()
		{
			if (_materialModel != null && _materialModel.materialCreated.HasCallback(OnMaterialCreated))
			{
				_materialModel.materialCreated.Unbind(OnMaterialCreated);
			}

			if (_graphic != null)
			{
				_graphic.UnregisterDirtyLayoutCallback(OnLayoutDirty);
			}
		}

		private void GetMaterial(float height)
		{
			// When a material is requested, the handler stays bound until a matching one arrives.
			if (!_materialModel.Exists(height))
			{
				_materialModel.materialCreated.Bind(OnMaterialCreated);
				Dispatcher.Dispatch(new CreateMaterialEvent(CreateMaterialEvent.CREATE_NEW, _graphic.material, height));
			}
			else
			{
				OnMaterialCreated(_materialModel.GetMaterial(height));
			}
		}

		private void OnMaterialCreated(Material mat)
		{
			// Materials created for other heights are ignored, and the binding is kept until one
			// with this height is delivered.
			if (Mathf.Abs(mat.GetFloat(ShaderModel.spriteHeight) - _rectTransform.rect.height) < Mathf.Epsilon)
			{
				if (_materialModel.materialCreated.HasCallback(OnMaterialCreated))
				{
					_materialModel.materialCreated.Unbind(OnMaterialCreated);
				}

				_graphic.material = mat;

				_height = _rectTransform.rect.height;

				_graphic.RegisterDirtyLayoutCallback(OnLayoutDirty);
			}
		}

		private void OnLayoutDirty()
		{
			if (Mathf.Abs(_height - _rectTransform.rect.height) > Mathf.Epsilon)
			{
				// The callback is dropped during the new lookup and registered again by
				// OnMaterialCreated once a material for the new height is applied.
				_graphic.UnregisterDirtyLayoutCallback(OnLayoutDirty);
				GetMaterial(_rectTransform.rect.height);
			}
		}
	}
}
