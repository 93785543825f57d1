/*
 * Tints text slot 0 with secondColor and draws image slot 0 with the sprite and color. Unlike
 * SF_ButtonState.Update, it never writes the title.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json.Linq;

namespace CyneTor.Type
{
	public class SF_ColoredTextButtonState : SF_AbstractColoredButtonState
	{
		public SF_ColoredTextButtonState(int stateId, params System.Object[] args) : base(stateId, args)
		{
			
		}

		public override void Update(ref Text[] texts, ref Image[] images, ref AudioSource a)
		{
			if(texts.Length > 0)
			{
				texts[0].color = secondColor;
			}

			if(images.Length > 0)
			{
				images[0].overrideSprite = sprite;
				images[0].color = color;
			}
		}
	}
}
