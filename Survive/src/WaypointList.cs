/*
 * Holds queued 2D waypoints and draws each one as a dot centred on its position, at 0.2 of the
 * texture size.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chum2D.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Survive
{
    public class WaypointList : Queue<Vector2>
    {
        private Texture2D waypointTexture;
        private Vector2 waypointCenter;

        public void LoadContent(ContentManager content)
        {
            waypointTexture = content.Load<Texture2D>("Characters\\waypointdot");
            // Integer halves of the texture size give the draw origin, so a 33-pixel-wide dot is
            // centred at 16.
            waypointCenter = new Vector2(waypointTexture.Width / 2, waypointTexture.Height / 2);
        }

        public void Draw(Renderer context)
        {
            // A single waypoint is drawn red on its own, because the gradient below would divide
            // by a max of 0.
            if (Count == 1)
            {
                context.Draw(waypointTexture, Peek(), null, Color.Red, 0.0f, waypointCenter, 0.2f, SpriteEffects.None, 0.0f);
            }
            else if (Count > 0)
            {
                float max = Count - 1;
                float value = 0;
                foreach (Vector2 p in this)
                {
                    // The colour moves from red at the front of the queue to blue at the back;
                    // three waypoints get fractions 0, 0.5 and 1.
                    context.Draw(waypointTexture, p, null, new Color(Vector4.Lerp(Color.Red.ToVector4(), Color.Blue.ToVector4(), (value) / max)), 0.0f, waypointCenter, 0.2f, SpriteEffects.None, 0.0f);
                    value++;
                }
            }

        }
    }
}
