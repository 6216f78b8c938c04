/*
 * Presents one glyph at a requested size by multiplying each stored metric by a fixed scale,
 * leaving the image bytes unchanged.
 */
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.GaugeInformation;
using System.Drawing.Text;

namespace IxtaTix.ObjectModel.CultureInformation;
	public class CharacterMapGlyphRenderTransform
		{
		public float RenderScale { get; private set; } = 1;

		/// <summary>
		/// Null when GetGlyph ran without generation and the glyph was missing; the accessors then
		/// throw NullReferenceException.
		/// </summary>
		private CharacterMapGlyph internalCharacterMap = null;

		public CharacterMapGlyphRenderTransform(CharacterMapGlyph map, float renderScale)
			{
			this.internalCharacterMap = map;
			RenderScale = renderScale;
			}

		/// <summary>
		/// For example, a stored width of 80 at scale 0.25 gives 20.
		/// </summary>
		public float GlyphWidth => internalCharacterMap.GlyphWidth * RenderScale;

		public float GlyphHeight => internalCharacterMap.GlyphHeight * RenderScale;

		public float CharacterOffset => internalCharacterMap.CharacterOffset * RenderScale;

		public float OverhangLeading => internalCharacterMap.OverhangLeading * RenderScale;

		public float OverhangTrailing => internalCharacterMap.OverhangTrailing * RenderScale;

		public byte[] CharacterData => internalCharacterMap.CharacterData;
		}
