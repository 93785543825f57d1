/*
 * A serializable set of font, size and style, with a name, used to check a UI Text's look or to
 * copy it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CyneTor.Tool
{
	[System.Serializable]
	public class TextStyle {
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public string styleName = string.Empty;

		/// <summary>
		/// styleName is not compared, so two styles that differ only by name both count as applied
		/// to the same Text.
		/// </summary>
		public bool IsApplied(UnityEngine.UI.Text text){
			return font == text.font && fontSize == text.fontSize && fontStyle == text.fontStyle;
		}

		/// <summary>
		/// This overload does not override object.Equals, so collections and == still compare by
		/// reference.
		/// </summary>
		public bool Equals(TextStyle other){
			return styleName == other.styleName && font == other.font && fontSize == other.fontSize && fontStyle == other.fontStyle;
		}

		/// <summary>
		/// The copy is shallow, so both styles share the same Font asset reference.
		/// </summary>
		public TextStyle Copy(){
			return new TextStyle
			{
				styleName = this.styleName,
				font = this.font,
				fontSize = this.fontSize,
				fontStyle = this.fontStyle
			};
		}
	}
}
