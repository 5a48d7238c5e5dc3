/*
 * A Sprite that draws a string in a SpriteFont at an anchor chosen by its alignments. Size is
 * measured again whenever Font or Text is assigned. DecomposeCharacters splits the text into one
 * centered SpriteText per visible character. The pieces are placed to match the string's layout
 * when unrotated and unscaled.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chum2D.Graphics
{
    public class SpriteText : Sprite
    {
        public SpriteText(SpriteFont font)
        {
            Font = font;
        }

        protected override void DrawCore(Renderer context, Color effectiveColor, ref Matrix transform)
        {
            // Nothing is drawn without a font or with null or empty text.
            if (mFont == null || string.IsNullOrEmpty(mText))
                return;

            // The anchor is a point inside the measured text box, chosen by the alignments.
            Vector2 point = GetCenterPoint();
            context.DrawString(mFont, mText, point, effectiveColor, ref transform);
        }

        /// <summary>
        /// With Size (80,20), Center and Bottom give (40,20). Any other alignment value leaves that
        /// axis at 0.
        /// </summary>
        private Vector2 GetCenterPoint()
        {
            Vector2 point = Vector2.Zero;

            if (HorizontalAlignment == TextHorizontalAlignment.Center)
                point.X = Size.X / 2f;
            else if (HorizontalAlignment == TextHorizontalAlignment.Right)
                point.X = Size.X;

            if (VerticalAlignment == TextVerticalAlignment.Center)
                point.Y = Size.Y / 2f;
            else if (VerticalAlignment == TextVerticalAlignment.Bottom)
                point.Y = Size.Y;

            return point;
        }

        /// <summary>
        /// The iterator is lazy: Text, Font and Position are read during enumeration, and both Text
        /// and Font must be non-null then. Each character's top-left is nextPos - currentPos, and
        /// adding half its size gives the center that its Center alignment anchors on.
        /// </summary>
        public IEnumerable<SpriteText> DecomposeCharacters()
        {
            var currentPos = GetCenterPoint();
            var nextPos = Position;

            foreach (var c in Text)
            {
                // A newline makes no sprite. It returns to the line start and moves down one
                // LineSpacing.
                if (c == '\n')
                {
                    nextPos.X = Position.X;
                    nextPos.Y += Font.LineSpacing;
                    continue;
                }

                var s = Font.MeasureString(c.ToString());

                // Spaces make no sprite but still advance the pen.
                if (c != ' ')
                {
                    yield return new SpriteText(Font)
                    {
                        Position = nextPos - currentPos + (s / 2.0f),
                        HorizontalAlignment = TextHorizontalAlignment.Center,
                        VerticalAlignment = TextVerticalAlignment.Center,
                        Color = Color,
                        Text = c.ToString()
                    };
                }

                // The pen advances by each character's own measured width.
                nextPos.X += s.X;
            }
        }

        public SpriteFont Font
        {
            get { return mFont; }
            set
            {
                mFont = value;
                InvalidateSize();
            }
        }
        private SpriteFont mFont;

        public string Text
        {
            get { return mText; }
            set
            {
                mText = value;
                InvalidateSize();
            }
        }
        private string mText;

        public TextHorizontalAlignment HorizontalAlignment { get; set; }
        public TextVerticalAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// Called from both setters. Size is zero while either Font or Text is null.
        /// </summary>
        private void InvalidateSize()
        {
            if (mFont == null || mText == null)
                mSize = Vector2.Zero;
            else
                mSize = mFont.MeasureString(mText);
        }

        public Vector2 Size
        {
            get { return mSize; }
        }
        private Vector2 mSize;
    }
}
