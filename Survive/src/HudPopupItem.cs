/*
 * Shows a small popup with a fixed background animation and an item animation laid over the open
 * border. The item comes either from a fixed animation file or from an object type. With a type,
 * its animation file is looked up through OwnerLocation and rebuilt on every Open, so a ChangeType
 * call takes effect there. Both layers stay hidden and stopped until ShowContent runs, and
 * HideContent hides them again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Chum2D.Data;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;

using Survive.Data;


namespace Survive
{
    public class HudPopupItem : HudPopupSmall
    {
        // The type of item this popup will show (optional)
        private ObjectInfo.ObjectType? type;

        private AnimatedSpriteImage item;
        private AnimatedSpriteImage background;

        /// <summary>
        /// The content manager the item animation is rebuilt from on Open; ChangeType can replace
        /// it.
        /// </summary>
        private ContentManager foregroundContent;


        public HudPopupItem( ContentManager backgroundContent, ContentManager foregroundContent, Location owner, Hud parent, string animName ) :
            base( backgroundContent, owner, parent, true )
        {
            // With no type, the item animation stays the one built from animName until ChangeType
            // supplies a type.
            type = null;
            InitializeHudPopupItem( backgroundContent, foregroundContent, owner, parent, animName );
        }

        public HudPopupItem( ContentManager backgroundContent, ContentManager foregroundContent, Location owner, Hud parent, ObjectInfo.ObjectType itemType ) :
            base( backgroundContent, owner, parent, true )
        {
            type = itemType;
            // The type's animation file comes from the object OwnerLocation finds for it, so this
            // constructor depends on that lookup finding an object.
            InitializeHudPopupItem( backgroundContent, foregroundContent, owner, parent, OwnerLocation.FindObjectByType(itemType).HudPopupAnimFile );
        }

        private void InitializeHudPopupItem( ContentManager backgroundContent, ContentManager foregroundContent, Location owner, Hud parent, string animName )
        {
            this.foregroundContent = foregroundContent;

            // Background is a hard-coded animation for the background of item popups
            background = new AnimatedSpriteImage( backgroundContent, this, "Hud\\Popup\\Item\\Background_Anim" );
            background.Stop();
            background.Visible = false;

            item = new AnimatedSpriteImage( foregroundContent, this, animName );
            item.Stop();
            item.Visible = false;
        }

        protected override void ShowContent()
        {
            background.Visible = true;
            background.Play();
            item.Visible = true;
            item.Play();

            // Let the parent HUD know that this popup has finished opening
            base.ShowContent();
        }

        protected override void HideContent()
        {
            // Let the parent HUD know that this popup has finished closing
            base.HideContent();

            background.Visible = false;
            background.Stop();
            item.Visible = false;
            item.Stop();
        }


        public override void Update( float elapsedTime )
        {
            // Animate the foreground and background
            base.Update( elapsedTime );

            background.Update( elapsedTime );
            item.Update( elapsedTime );
        }
        
        public override void Open( HorizontalAlignment hAlign, VerticalAlignment vAlign )
        {
            if( type.HasValue ) {
                // A fresh animation replaces the previous item each time, built from the current
                // type and foregroundContent.
                item = new AnimatedSpriteImage( foregroundContent, this, OwnerLocation.FindObjectByType(type.Value).HudPopupAnimFile );
                item.Stop();
                item.Visible = false;
            }

            base.Open( hAlign, vAlign );

            // Position the animations over the open border
            background.Position = borderOpen.Position;
            item.Position = borderOpen.Position;
        }

        
        public void ChangeType( ContentManager itemContent, ObjectInfo.ObjectType itemType )
        {
            // Only records the new type and content manager; nothing visible changes until the
            // next Open.
            type = itemType;
            foregroundContent = itemContent;
        }
    }
}
