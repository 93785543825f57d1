/*
 * Adds a second color to SF_ButtonState. The base constructor already parses the arguments, but it
 * keeps the last Color it sees. This constructor rescans them so the first Color becomes color and
 * the next becomes secondColor. For example, (id, sprite, TURQUOISE, CLEAR_BLUE, true) gives color
 * TURQUOISE and secondColor CLEAR_BLUE.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

namespace CyneTor.Type
{
	public class SF_AbstractColoredButtonState : SF_ButtonState
	{
		public Color secondColor = Color.white;

		public SF_AbstractColoredButtonState(int stateId, params System.Object[] args) : base(stateId, args)
		{
			this.stateId = stateId;
			this.isInteractable = true;

			int length = args.Length;
			int colorNb = 0;
			for(int i = 0; i < length; ++i)
			{
				if(args[i] == null)
				{
					continue;
				}
				// Types are matched exactly, so subclasses of these types are ignored. Null
				// arguments are skipped above.
				if(args[i].GetType() == typeof(bool))
				{
					this.isInteractable = (bool)args[i];
				}
				if(args[i].GetType() == typeof(string))
				{
					this.title = (string)args[i];
				}
				if(args[i].GetType() == typeof(Sprite))
				{
					this.sprite = (Sprite)args[i];
				}
				if(args[i].GetType() == typeof(Color))
				{
					if(colorNb == 0)
					{
						this.color = (Color)args[i];
						colorUndefined = false;
					}
					else
					{
						// Any third or later Color overwrites secondColor again.
						this.secondColor = (Color)args[i];
					}
					colorNb++;
				}
			}
		}
	}
}
