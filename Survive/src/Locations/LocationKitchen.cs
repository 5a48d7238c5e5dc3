/*
 * Kitchen location that builds a HudTutorial as its HUD and keeps the base behaviour for input,
 * drawing and updates. Its object creation admits a single object type, so the objects list, and
 * anything FindObjectByType can return, holds Minion objects only.
 */
using System;

using Chum.Input;

using Chum2D.Data;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Survive.Data;

namespace Survive.Locations
{
    public class LocationKitchen : Location
    {
        public LocationKitchen(LocationInfo locationInfo, ContentManager contentCommon, ContentManager contentLocation, GameplayScreen ownerScreen)
            : base(locationInfo, contentCommon, contentLocation, ownerScreen)
        {

        }

        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);

        }

        protected override void CreateHud(ContentManager contentCommon, ContentManager contentLocation)
        {
            // Runs inside the base constructor, before this class's constructor body, and the base
            // uses hud right after this returns.
            hud = new HudTutorial(this, contentCommon, contentLocation);
        }

        /// <summary>
        /// The kitchen keeps only Minion objects; like the base, it stops and hides an invisible one.
        /// </summary>
        protected override void CreateObjects(ObjectInfo[] objectInfo, ContentManager content, Sprite scene)
        {
            foreach (ObjectInfo oi in objectInfo)
            {
                // Any type without a case is skipped: no Object is built for it, nothing is
                // attached to the scene, and Update never sees it.
                switch (oi.Type)
                {
                    case ObjectInfo.ObjectType.Minion:
                        Object o = new Object(content, scene, oi);
                        objects.Add(o);
                        if (!oi.Visible)
                        {
                            o.StopAnimation();
                            o.Visible = false;
                        }
                        break;
                }
            }
        }
    }
}
