/*
 * Shows on a UI Image the background that BackgroundModel stores for the last recorded background
 * state, applied at initialization and on each change; the Image is hidden when the state is NONE
 * or no background is stored for it.
 */
using System;
using RenleTia;
using Valmetec.View;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type.Enum;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.View
{
	/// <inheritdoc />
	/// <summary>
	/// Used to display the last saved background captured by <see cref="T:CyneTor.View.BlurSoldierSheetBackgroundView" />
	/// (for instance <see cref="T:CyneTor.Type.Enum.ApplicationStateEnum" /> <see cref="F:CyneTor.Type.Enum.ApplicationStateEnum.CUSTOMIZATION" />)
	/// </summary>
	public class BlurredBackgroundView : AbstractView
	{
		[SerializeField] 
		private Image _image;
		
		private BackgroundModel _backgroundModel;

		public override void Initialize()
		{
			_backgroundModel = GetModel<BackgroundModel>();

			_backgroundModel.lastBackgroundChanged.Bind(OnLastBackgroundChanged);
			OnLastBackgroundChanged(_backgroundModel.lastBackgroundState);
		}

		private void OnDestroy()
		{
			if (_backgroundModel != null)
			{
				_backgroundModel.lastBackgroundChanged.Unbind(OnLastBackgroundChanged);
			}
		}

		private void OnLastBackgroundChanged(int state)
		{
			var newBackground = state != (int)ApplicationStateEnum.NONE ? _backgroundModel.GetBackground((ApplicationStateEnum)state) : null;
			
			if (newBackground != null)
			{
				// Builds a sprite over the whole texture with a centered pivot; a new sprite is
				// created on every change.
				_image.sprite = Sprite.Create(newBackground, new Rect(0.0f, 0.0f, newBackground.width, newBackground.height), new Vector2(0.5f, 0.5f));
				_image.enabled = true;
			}
			else
			{
				_image.enabled = false;
			}
		}
	}
}
