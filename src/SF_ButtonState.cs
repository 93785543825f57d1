/*
 * A general button state that stores an id, interactability, title, sprite, click callback and
 * color. The constructor sorts untyped arguments by their exact runtime type. colorUndefined
 * records whether any Color was given, so SF_AbstractStateButton.AddState can substitute its
 * default. Update writes the title to text slot 0 and the sprite and color to image slot 0.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Jalratix;

public class SF_ButtonState : IButtonState
{
	public string title;
	public Sprite sprite;
	public Action<int> callback;

	public Color color = Color.white;
	public bool colorUndefined = true;

	public SF_ButtonState(int stateId, params System.Object[] args)
	{
		this.stateId = stateId;
		this.isInteractable = true;

		// Nulls and unrecognized types are ignored. Repeated types keep the last value.
		int length = args.Length;
		for(int i = 0; i < length; ++i)
		{
			if(args[i] == null)
			{
				continue;
			}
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
				this.color = (Color)args[i];
				colorUndefined = false;
			}
		}
	}

	public int stateId 
	{ 
		get; set; 
	}
	
	public bool isInteractable 
	{
		get; set; 
	}
	
	public virtual void Update(ref Text[] texts, ref Image[] images, ref AudioSource a)
	{
		// A null title leaves the existing text unchanged.
		if(texts.Length > 0 && title != null)
		{
			texts[0].text = title;
		}

		if(images.Length > 0)
		{
			// A null sprite clears the override, so the image falls back to its own sprite.
			images[0].overrideSprite = sprite;
			images[0].color = color;
		}
	}
}
