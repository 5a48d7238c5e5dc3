/*
 * Gives derived background screens one content manager rooted at the Common folder, created on
 * first load and reused on later loads; subclasses call base.LoadContent before loading from
 * m_content.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Survive
{
    /// <summary>
    /// Base class for background screens. Loads its content from the
    /// common content folder.
    /// </summary>
    internal class BackgroundScreen : Screen
    {
        protected ContentManager m_content;
        public override void LoadContent()
        {
            if (m_content == null) {
                m_content = new ContentManager(ScreenManager.Game.Services, "Common");
            }
        }

        public override void UnloadContent()
        {
            if (m_content != null) {
                // Releases the loaded assets but keeps the manager, so a later LoadContent reuses
                // it.
                m_content.Unload();
            }
        }
    }
}
