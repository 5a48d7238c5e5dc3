using System;
using Chum.Input;
using Microsoft.Xna.Framework;

namespace Survive
{
    /// <summary>
    /// Base of the menus: keeps the menu's title, and menu cancel (Escape or the pad's Back) from
    /// the controlling player calls OnCancel, which by default leaves the menu.
    /// </summary>
    internal abstract class MenuScreen : Screen
    {
        private string menuTitle;

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }
    }
}
