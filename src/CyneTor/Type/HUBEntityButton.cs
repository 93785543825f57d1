/*
 * Separates a tap from a drag on a hub entity. The touch position is recorded when a single finger
 * presses. On click, the listeners fire with -1 only if the finger moved less than 1% of the
 * screen width and 1% of the screen height. For example, on a 1080×1920 screen the movement must
 * stay under 10.8 px horizontally and 19.2 px vertically. Without exactly one touch, no click
 * fires.
 */
using System;
using Jalratix;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.Type
{
	public class HUBEntityButton : AbstractButton 
	{
		private static readonly float THRESHOLD = 0.01F;
		private Vector2 _dir = Vector2.zero;
		private Vector2 _oldPos = Vector2.zero;

		protected override void Press(bool isPressed)
		{
			base.Press(isPressed);
			if(isPressed && Input.touchCount == 1)
			{
				_oldPos = Input.GetTouch(0).position;
			}
		}

		protected override void Click()
		{
			if(Input.touchCount == 1)
			{
				_dir.x = Input.GetTouch(0).position.x - _oldPos.x;
				_dir.y = Input.GetTouch(0).position.y - _oldPos.y;
				if(Mathf.Abs(_dir.x) < Screen.width * THRESHOLD &&
				   Mathf.Abs(_dir.y) < Screen.height * THRESHOLD)
				{
					_onClick.Invoke(-1);
				}
			}
		}
	}
}
