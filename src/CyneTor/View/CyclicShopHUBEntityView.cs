/*
 * Cyclic shop hub tile that, like the coming-soon tile, is forced into the coming-soon state with
 * a flat grey tint. IsComingSoon returns true, so the base shows the coming-soon text and never
 * wires the buttons, and clicks do nothing. Nothing in this class writes to _timeRemaining.
 */
using Jalratix;
using ZalroZa;
using Valmetec.Controller;
using Valmetec.Event;
using ValmetecLang.Type;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using CyneTor.Type.Enum;
using ValmetecHistory.Event;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.View
{
    public class CyclicShopHUBEntityView : AbstractHUBEntityView
	{
		[Space]
		[SerializeField] Text _timeRemaining;

		protected override UnlockableTypeEnum unlockableType
		{
			get
			{
				return default(UnlockableTypeEnum);
			}
		}

		protected override Color disabledTitleColor
		{
			get
			{
				// 100/255 on each channel gives the same opaque mid grey used for the label and
				// arrow.
				return new Color(100.0F / 255.0F, 100.0F / 255.0F, 100.0F / 255.0F);
			}
		}

		protected override Color disabledLabelColor
		{
			get
			{
				return new Color(100.0F / 255.0F, 100.0F / 255.0F, 100.0F / 255.0F);
			}
		}

		protected override Color disabledArrowColor
		{
			get
			{
				return new Color(100.0F / 255.0F, 100.0F / 255.0F, 100.0F / 255.0F);
			}
		}
		
		protected override bool IsUnlocked()
		{
			//Hide until it become available
			return false;
		}

		protected override bool IsComingSoon()
		{
			//Hide until it become available
			return true;
		}

		public override void Initialize()
		{
			// Adds nothing to the base setup, which applies the locked look and fetches services
			// and models.
			base.Initialize();
		}

		protected override void OnButtonClicked(int a)
		{
		}
    }
}
