/*
 * Views a character map rendered at 128 pixels as if it had a requested size, scaling its line
 * metrics and glyphs by requested size / 128. It measures text by summing scaled glyph advances
 * and generates missing glyphs along the way. It also lays out word-wrapped lines inside a
 * rectangle for the requested alignment. Layout runs downward in Y: the first line gets the
 * highest Y, and each following line sits one LineHeight lower.
 */
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.GaugeInformation;
using System;
using System.Collections.Generic;

using System.Threading;

namespace IxtaTix.ObjectModel.CultureInformation;

	public class CharacterMapRenderTransform
	{
		private CharacterMap internalCharacterMap = null;

		public bool IgnoreInBinaryFormats 
			{
			get => internalCharacterMap.IgnoreInBinaryFormats;
			// The setter passes the value through to the wrapped map, which decides whether the
			// map is included in binary output.
			set => internalCharacterMap.IgnoreInBinaryFormats = value;
			}


		/// <summary>
		/// Must equal the height at which ApplicationFont.GetCharacterMap builds maps.
		/// </summary>
		public const float m2RenderSize = 128F;

		public float LineHeight => internalCharacterMap.LineHeight * renderScale;

		public float Gutter => internalCharacterMap.Gutter * renderScale;

		public float Baseline => internalCharacterMap.Baseline * renderScale;

		/// <summary>
		/// This is the requested size, not the map's stored height, and MeasureString reports it as
		/// the height.
		/// </summary>
		public int CharacterHeight { get; private set; }
		private float renderScale = 1;

		public CharacterMapRenderTransform(CharacterMap map, int requestedSize)
			{
			this.internalCharacterMap = map;
			this.CharacterHeight = requestedSize;
			// For example, a request of 32 gives 32 / 128 = 0.25, so a stored LineHeight of 150
			// reads as 37.5; a size of 0 makes every metric 0.
			renderScale = requestedSize / m2RenderSize;
			}

		internal void AddGraphemes(List<string> graphemes, CancellationTokenSource cancellationTokenSource)
			{
			internalCharacterMap.AddGraphemes(graphemes, cancellationTokenSource);
			}

		public System.Drawing.SizeF MeasureString(string text)
		{
		
			float totalWidth = 0;
			
			// get rid of leading and trailing spaces and line breaks before measuring.
			string textToMeasure = text.Trim(' ', '\r', '\n');

		
			List<string> words = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetGraphemes(textToMeasure, null);
			foreach (var word in words)
				{
				// Missing glyphs are generated, so measuring can add glyphs to the map. Advances
				// of 64 and 70 at scale 0.25 give a width of 33.5.
				CharacterMapGlyphRenderTransform glyph = GetGlyph(word, true);
				totalWidth += glyph.CharacterOffset;
				}

			return new System.Drawing.SizeF(totalWidth, this.CharacterHeight);
			}


		/// <summary>
		/// Works like the string overload but skips trimming, so the graphemes are measured as
		/// given.
		/// </summary>
		public System.Drawing.SizeF MeasureString(GraphemeLine graphemeBuffer)
			{
			float totalWidth = 0;

			foreach (var word in graphemeBuffer)
				{
				CharacterMapGlyphRenderTransform glyph = GetGlyph(word, true);
				totalWidth += glyph.CharacterOffset;
				}

			return new System.Drawing.SizeF(totalWidth, CharacterHeight);
			}

		/// <summary>
		/// Sums both width and height, so three lines at size 32 report a height of 96; an empty
		/// list gives 0 by 0.
		/// </summary>
		public System.Drawing.SizeF MeasureString(List<GraphemeLine> wordsOnCurrentLine)
			{
			System.Drawing.SizeF currentSize = new System.Drawing.SizeF(0, 0);
			foreach (var lineWord in wordsOnCurrentLine)
				{
                System.Drawing.SizeF glyphSize = MeasureString(lineWord);
				currentSize.Width += glyphSize.Width;
				currentSize.Height += glyphSize.Height;
				}
			return currentSize;
			}

		/// <summary>
		/// With generate false, a missing glyph yields a wrapper around null.
		/// </summary>
		public CharacterMapGlyphRenderTransform GetGlyph(string character, bool generate)
			{
			return new CharacterMapGlyphRenderTransform(internalCharacterMap.GetGlyph(character, generate), renderScale);
			}

        public StringDrawInfo CreateGraphemeLines(string stringToDraw, DrawingRect myBounds, Alignment vAlign, Alignment hAlign, bool wordWrap, bool clip)
        {
            StringDrawInfo result = new StringDrawInfo();
            var listOfLines = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetWordWrapped(this, stringToDraw, myBounds, wordWrap, clip);
            var heightOfTextBlock = listOfLines.Count * this.LineHeight;

            var gutter = Gutter;
            // With Y 0, Height 100, LineHeight 20, gutter 2 and two lines, Top sets Y to 82,
            // Center to 52 and Bottom to 22; each line then subtracts the gutter again. Any other
            // alignment leaves Y unchanged.
            switch (vAlign)
            {
                case Alignment.Top:
                    {
                        myBounds.Y += myBounds.Height - LineHeight + gutter;
                        break;
                    }
                case Alignment.Center:
                    {
                        myBounds.Y += heightOfTextBlock + myBounds.Height / 2.0D - heightOfTextBlock / 2.0D - LineHeight + gutter;
                        break;
                    }
                case Alignment.Bottom:
                    {
                        myBounds.Y += heightOfTextBlock - LineHeight + gutter;
                        break;
                    }
            }

            for (int i = 0; i < listOfLines.Count; i++)
            {
                var lineText = listOfLines[i];

                System.Drawing.SizeF sizeOfLine = this.MeasureString(lineText);  // this only does a single line.  Do not use with newlines.
                double x = 0;
                // Any alignment other than Left, Center or Right leaves x at 0.
                switch (hAlign)
                {
                    case Alignment.Left:
                        {
                            x = myBounds.X;
                            break;
                        }
                    case Alignment.Center:
                        {
                            x = myBounds.X + myBounds.Width / 2.0D - sizeOfLine.Width / 2;
                            break;
                        }
                    case Alignment.Right:
                        {
                            x = myBounds.X + myBounds.Width - sizeOfLine.Width;
                            break;
                        }
                }

                // Line i sits i line heights below the first; with Top in the example above, the
                // lines land at 80 and 60 and fill the box from 100 down to 60.
                DrawingPoint normalLinePoint = new DrawingPoint(x, myBounds.Y - LineHeight * i - gutter);


                // The rectangle is as wide as the measured line and one LineHeight tall, keyed by
                // line index starting at 0.
                result.Add(i, new KeyValuePair<GraphemeLine, DrawingRect>(listOfLines[i], new DrawingRect(normalLinePoint.X, normalLinePoint.Y, sizeOfLine.Width, LineHeight)));

            }
            return result;
        }
    }
