/*
 * Colors image slot 0 with the state's sprite and color, and image slot 1 with secondColor. It
 * writes no title. The length checks let it run with fewer images.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;

namespace CyneTor.Type
{
	public class SF_ColoredIconButtonState : SF_AbstractColoredButtonState
	{
		public SF_ColoredIconButtonState(int stateId, params System.Object[] args) : base(stateId, args)
		{
			
		}

		public override void Update(ref Text[] _, ref Image[] images, ref AudioSource __)
		{
			if(images.Length > 0)
			{
				images[0].overrideSprite = sprite;
				images[0].color = color;
			}
			if(images.Length > 1)
			{
				images[1].color = secondColor;
			}
		}
	}
}
