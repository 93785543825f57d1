/*
 * Adds a lock-icon flag and a size factor for chapter buttons. Update draws the background, then
 * sends secondColor to icon image slot 1 when useIcon is set, or to text slot 0 otherwise. There
 * are no length checks, so those slots must exist.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json.Linq;
using CyneTor.Type;

public class SF_ChapterButtonState : SF_ColoredTextButtonState
{
	public bool useIcon;
	/// <summary>
	/// A per-axis factor that ChapterButton multiplies by its captured size.
	/// </summary>
	public Vector2 size = Vector2.zero;

	public SF_ChapterButtonState(int stateId, bool isIconButton, Vector2 size, params System.Object[] args) : base(stateId, args)
	{
		useIcon = isIconButton;
		this.size = size;
	}

	public override void Update(ref Text[] texts, ref Image[] images, ref AudioSource a)
	{
		images[0].overrideSprite = sprite;
		images[0].color = color;

		if(useIcon)
		{
			images[1].color = secondColor;
		}
		else
		{
			texts[0].color = secondColor;
		}
	}
}
