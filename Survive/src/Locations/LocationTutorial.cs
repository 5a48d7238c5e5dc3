/*
 * Runs the tutorial scene as a state machine driven by animation events and per-frame polling.
 * Tapping the walking Dad hands over to a burning Dad scene object. Pulling the chain plays a
 * chain of extinguish animations across the Dad, chain, water, shower head and steam objects, each
 * completion queuing the next. If the chain is not pulled in time, the Burn animation ends in a
 * delayed game over. Update scrubs fog-off animations by how much of the glasses the HUD reports
 * cleared, then enables walking to pick up items, inspect the door, solve the schematic and open
 * the door. Walking out past the threshold returns to the main menu.
 */
using System;
using System.Linq;
using Chum.Input;
using Chum2D.Data;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Survive.Data;


namespace Survive.Locations
{
    public class LocationTutorial : Location
    {
		#region Animation States

		/// <summary>
		/// Each of these enums is cast to int and passed to AddAnimation or compared with
		/// CurrentAnimationState, so a member's position is the animation index it stands for;
		/// reordering members changes which animation plays.
		/// </summary>
		private enum Dad_AnimStates		{ Burn, BurnLoop, Extinguish1, Extinguish2, Extinguish3, FireIdle, FireOn, FogIdle, FogOff };
		private enum DadFace_AnimStates	{ FireFace1, FireFace2, FireFace3 };
		private enum Bulb_AnimStates	{ Idle };
		private enum Chain_AnimStates	{ PopOn, Idle, Extinguish2, Extinguish3, FogIdle, FogOff };
        private enum Water_AnimStates   { Extinguish2, Extinguish3, FogDrip };
        private enum Steam_AnimStates   { FadeIn, FadeOut };
        private enum ShowerHead_AnimStates   { PopOn, Idle, Extinguish3, FogIdle, FogOff };
        private enum Arrow_AnimStates   { PopOn, Idle };
        private enum Door_AnimStates    { Idle };
        private enum DoorPlate_AnimStates   { Idle };
        private enum Screw_AnimStates   { Idle, Highlight };
        private enum BulbHandleDoor_AnimStates   { Idle, Open, OpenIdle };
 
		#endregion


        #region GameState Declaration

        /// <summary>
        /// The tutorial's progression: StartGame goes to OnFire when Dad is tapped, and OnFire goes
        /// to FoggedUp when the steam fade-in ends. FoggedUp goes to DoorHandle when the glasses
        /// are fully cleared, and DoorHandle goes to Exiting on leaving. OnFire can instead go to
        /// GameOver when Burn completes, then to Exiting. No branch of Update acts in Exiting, so a
        /// screen load is issued only once.
        /// </summary>
        private enum TutorialGameStates { StartGame, OnFire, FoggedUp, DoorHandle, GameOver, Exiting }

		#endregion


        #region Members

		/// <summary>
		/// Supplies the tutorial HUD. The Hud property below casts it back to HudTutorial, and
		/// every popup call in this class goes through that cast.
		/// </summary>
		protected override void CreateHud(ContentManager contentCommon, ContentManager contentLocation)
		{
            hud = new HudTutorial(this, contentCommon, contentLocation);
		}

		private TutorialGameStates		m_gameState;

        /// <summary>
        /// Scene object shown while Dad is on fire or fogged up. It is separate from the base Dad
        /// character, which walks and is hidden during that phase.
        /// </summary>
        private Object                  m_Dad;
        private Object                  m_DadFace;
        private Object            m_Chain;
        private Object            m_ShowerHead;
        private Object                  m_Water;
        private Object                  m_Steam;
        private Object                  m_Arrow;
        private Object                  m_Door;
        private Object                  m_Bulb;
        private Object                  m_DoorPlate;
        private Object                  m_Screw01;
        private Object                  m_Screw02;
        private Object                  m_BulbHandleDoor;

        /// <summary>
        /// Set when Dad reaches a pickable item and read at frame 11 of the pickup animation to
        /// hide that item and open its popup.
        /// </summary>
        private Object                  m_pickedUpObject;

        /// <summary>
        /// Set when the water's Extinguish3 completes; while true, Update fades the puddle out over
        /// m_totalPuddleFadeOutTime seconds.
        /// </summary>
        private bool                    m_fadingOutPuddle;
        private float                   m_totalPuddleFadeOutTime;
        private float                   m_elapsedPuddleFadeOutTime;

        /// <summary>
        /// Seconds from Burn completing to loading the game over screen, counted in Update.
        /// </summary>
        private float                   m_totalGameOverTime;
        private float                   m_elapsedGameOverTime;

        /// <summary>
        /// Makes the schematic-solved step run once and gates the exit check in Update.
        /// </summary>
        private bool                    m_solvedSchematic;

        #endregion


        #region Constructor and Destructor

		/// <summary>
		/// Each object field is fetched by its type. The handlers below use these fields without
		/// null checks, so the location data needs one object of each listed type.
		/// </summary>
		public LocationTutorial(LocationInfo locationInfo, ContentManager contentCommon, ContentManager contentLocation, GameplayScreen ownerScreen) :
            base(locationInfo, contentCommon, contentLocation, ownerScreen)
        {
            // Dad cannot be walked around until the glasses are cleared; Update sets Navigable to
            // true at that point.
            Navigable = false;
            Interactive = true;

            m_Dad = FindObjectByType(ObjectInfo.ObjectType.Dad);
            m_DadFace = FindObjectByType(ObjectInfo.ObjectType.DadFace);
            m_Chain = FindObjectByType(ObjectInfo.ObjectType.Chain);
            m_ShowerHead = FindObjectByType(ObjectInfo.ObjectType.ShowerHead);
            m_Water = FindObjectByType(ObjectInfo.ObjectType.Water);
            m_Steam = FindObjectByType(ObjectInfo.ObjectType.Steam);
            m_Arrow = FindObjectByType(ObjectInfo.ObjectType.Arrow);
            m_Door = FindObjectByType(ObjectInfo.ObjectType.Door);
            m_Bulb = FindObjectByType(ObjectInfo.ObjectType.Bulb);
            m_DoorPlate = FindObjectByType(ObjectInfo.ObjectType.DoorPlate);
            m_Screw01 = FindObjectByType(ObjectInfo.ObjectType.Screw01);
            m_Screw02 = FindObjectByType(ObjectInfo.ObjectType.Screw02);
            m_BulbHandleDoor = FindObjectByType(ObjectInfo.ObjectType.BulbHandleDoor);

            m_gameState = TutorialGameStates.StartGame;

            m_fadingOutPuddle = false;
            m_totalPuddleFadeOutTime = 1.0f;
            m_elapsedPuddleFadeOutTime = 0;

            m_totalGameOverTime = 2.0f;
            m_elapsedGameOverTime = 0;

            m_solvedSchematic = false;

			// The position is in layout coordinates passed through
			// PlatformHelper.ResCorrectVector2, as is the exit threshold checked in Update.
			Dad.Position = PlatformHelper.ResCorrectVector2(new Vector2(735.0f, 517.0f));
			Dad.Touchability = TouchType.Touchable;
			Dad.Visible = true;
			// These handlers are on the walking character. The Dad scene object gets its own
			// Completed and FrameAdvanced handlers in CreateObjects.
			Dad.ReachedDestination += new EventHandler<CharacterEventArgs>(CharacterDad_ReachedDestination);
			Dad.Selected += new EventHandler<AnimatedCharacterEventArgs>(CharacterDad_Selected);
			Dad.QueueCompleted += new EventHandler<AnimatedCharacterEventArgs>(CharacterDad_QueueCompleted);
            Dad.FrameAdvanced += new EventHandler<AnimatedCharacterEventArgs>(CharacterDad_FrameAdvanced);

            // The door plate and screws cannot be tapped until the glasses are cleared, when
            // Update makes them Touchable.
            m_DoorPlate.Touchability = TouchType.PassThrough;
            m_Screw01.Touchability = TouchType.PassThrough;
            m_Screw02.Touchability = TouchType.PassThrough;

            // The camera is centred on Dad horizontally and on the middle of the viewport
            // vertically.
            Camera.Position = new Vector2(Dad.Position.X, ownerScreen.ScreenManager.GraphicsDevice.Viewport.Height * 0.5f);
        }

		#endregion


        #region Properties

        /// <summary>
        /// Hides the base Hud with the tutorial type. The cast yields null if hud is not a
        /// HudTutorial.
        /// </summary>
        protected new HudTutorial Hud
        {
            get { return (hud as HudTutorial); }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Wraps each ObjectInfo in an Object, adds it to objects, and subscribes handlers by
        /// object type. Types without a case get no handlers.
        /// </summary>
        protected override void CreateObjects(ObjectInfo[] objectInfo, ContentManager content, Sprite scene)
		{
			foreach(ObjectInfo objectInformation in objectInfo)
			{
				Object newObject = new Object(content, scene, objectInformation);
				objects.Add(newObject);

				// Objects marked invisible are stopped and hidden until a queued AddSetVisible or
				// an explicit Visible change shows them.
				if (!objectInformation.Visible)
				{
					newObject.StopAnimation();
					newObject.Visible = false;
				}

				switch (newObject.Type)
				{
					case ObjectInfo.ObjectType.Dad:
                        newObject.Completed += new EventHandler<AnimatedCharacterEventArgs>(Dad_Completed);
                        newObject.FrameAdvanced += new EventHandler<AnimatedCharacterEventArgs>(Dad_FrameAdvanced);
			            break;

                    case ObjectInfo.ObjectType.Chain:
                        newObject.Selected += new EventHandler<AnimatedCharacterEventArgs>(Chain_Selected);
                        newObject.Completed += new EventHandler<AnimatedCharacterEventArgs>(Chain_Completed);
                        break;

                    case ObjectInfo.ObjectType.Water:
                        newObject.Completed += new EventHandler<AnimatedCharacterEventArgs>(Water_Completed);
					    break;

                    case ObjectInfo.ObjectType.Steam:
                        newObject.Completed += new EventHandler<AnimatedCharacterEventArgs>(Steam_Completed);
					    break;


                    case ObjectInfo.ObjectType.Arrow:
                        newObject.Completed += new EventHandler<AnimatedCharacterEventArgs>(Arrow_Completed);
					    break;

                    // Tapping these makes Dad walk to them; what happens on arrival is decided in
                    // CharacterDad_ReachedDestination.
                    case ObjectInfo.ObjectType.DoorPlate:
                    case ObjectInfo.ObjectType.Bulb:
                    case ObjectInfo.ObjectType.Door:
                        newObject.Selected += new EventHandler<AnimatedCharacterEventArgs>(InventoryObject_Selected);
					    break;

                    // The bulb handle door reacts only to an inventory item dropped on it.
                    case ObjectInfo.ObjectType.BulbHandleDoor:
                        newObject.Dropped += new EventHandler<AnimatedCharacterEventArgs>(InventoryObject_Dropped);
					    break;

                    // Screws are pickable and also loop their own highlight through
                    // Screw_Completed.
                    case ObjectInfo.ObjectType.Screw01:
                    case ObjectInfo.ObjectType.Screw02:
                        newObject.Selected += new EventHandler<AnimatedCharacterEventArgs>(InventoryObject_Selected);
                        newObject.Completed += new EventHandler<AnimatedCharacterEventArgs>(Screw_Completed);
					    break;

                    default:
                        break;
				}
			}
		}

        /// <summary>
        /// Pulling the chain replaces Dad's burning queue, so FireIdle and Burn never play and Burn
        /// cannot trigger game over. Extinguish1 starts the chain that Dad_Completed continues. The
        /// face plays FireFace1 once and then hides. The clock popup opened when the chain popped
        /// on is closed.
        /// </summary>
        protected void Chain_Selected(object sender, AnimatedCharacterEventArgs e)
        {
            m_Dad.StopAndClearQueue();
            m_Dad.AddAnimation((int)Dad_AnimStates.Extinguish1, LoopType.LoopOnce);
            m_DadFace.StopAndClearQueue();
            m_DadFace.HideOnComplete = true;
            m_DadFace.AddAnimation((int)DadFace_AnimStates.FireFace1, LoopType.LoopOnce);

            Hud.CloseClockPopup();
        }

        /// <summary>
        /// The 11-second clock popup opens only when the chain's PopOn finishes, not when its Idle
        /// loop or extinguish animations end.
        /// </summary>
        protected void Chain_Completed(object sender, AnimatedCharacterEventArgs e)
        {
            if (e.Character.CurrentAnimationState == (int)Chain_AnimStates.PopOn)
            {
                Hud.OpenClockPopup(11.0f);
            }
        }

        /// <summary>
        /// Arrival only matters in the DoorHandle state. For the bulb, door plate and either screw,
        /// the target is recorded and a pickup animation plays; frame 11 of it is handled in
        /// CharacterDad_FrameAdvanced. Reaching the door swaps the plain door for the bulb handle
        /// door. Dad then inspects and idles for 7 seconds, and the rolled schematic popup opens.
        /// </summary>
        protected void CharacterDad_ReachedDestination(object sender, CharacterEventArgs e)
        {
            if (m_gameState == TutorialGameStates.DoorHandle)
            {
                if (e.Character.NavigationTargetObject == m_Bulb)
                {
                    m_pickedUpObject = m_Bulb;
                    Dad.StopAndClearQueue();
                    Dad.AddAnimation((Dad.IsFacingFront ? (int)Character.Animations.PickUpBack : (int)Character.Animations.PickUpFront));
                }
                else if (e.Character.NavigationTargetObject == m_DoorPlate)
                {
                    m_pickedUpObject = m_DoorPlate;
                    Dad.StopAndClearQueue();
                    Dad.AddAnimation((Dad.IsFacingFront ? (int)Character.Animations.PickUpBack : (int)Character.Animations.PickUpFront));
                }
                else if (e.Character.NavigationTargetObject == m_Screw01)
                {
                    m_pickedUpObject = m_Screw01;
                    Dad.StopAndClearQueue();
                    Dad.AddAnimation((Dad.IsFacingFront ? (int)Character.Animations.PickUpBack : (int)Character.Animations.PickUpFront));
                }
                else if (e.Character.NavigationTargetObject == m_Screw02)
                {
                    m_pickedUpObject = m_Screw02;
                    Dad.StopAndClearQueue();
                    Dad.AddAnimation((Dad.IsFacingFront ? (int)Character.Animations.PickUpBack : (int)Character.Animations.PickUpFront));
                }
                else if (e.Character.NavigationTargetObject == m_Door)
                {
                    m_BulbHandleDoor.StopAndClearQueue();
                    m_BulbHandleDoor.AddAnimation((int)BulbHandleDoor_AnimStates.Idle);
                    m_BulbHandleDoor.Visible = true;
                    m_Door.Visible = false;

                    Dad.StopAndClearQueue();
                    Dad.AddAnimation((int)Character.Animations.Inspect, LoopType.LoopOnce);
                    // When this 7-second idle ends the queue completes, and
                    // CharacterDad_QueueCompleted opens the schematic popup.
                    Dad.AddAnimation((int)Character.Animations.Idle, LoopType.LoopCountdown, 7.0f);

                    Hud.OpenRolledSchematicPopup(m_Door.Type);
                }
            }
        }

        /// <summary>
        /// Only the first tap in StartGame does anything; later taps find another state.
        /// </summary>
        protected void CharacterDad_Selected(object sender, AnimatedCharacterEventArgs e)
        {
            if (m_gameState == TutorialGameStates.StartGame)
            {
                m_gameState = TutorialGameStates.OnFire;

                // hide the walking Dad and let the burning Dad object take over
                Dad.Touchability = TouchType.PassThrough;
                Dad.Visible = false;

                m_Dad.StopAndClearQueue();
                m_Dad.AddAnimation((int)Dad_AnimStates.FireOn, LoopType.LoopOnce);
                // FireIdle runs for 15 seconds after FireOn. Then Burn plays, and its completion
                // sets GameOver in Dad_Completed unless the chain is pulled first.
                m_Dad.AddAnimation((int)Dad_AnimStates.FireIdle, LoopType.LoopCountdown, 15.0f);
                m_Dad.AddAnimation((int)Dad_AnimStates.Burn, LoopType.LoopOnce);
                m_Dad.AddAnimation((int)Dad_AnimStates.BurnLoop, LoopType.LoopCountdown);

                m_DadFace.StopAndClearQueue();
                // The face stays hidden for 0.7 seconds, then shows three fire faces for 5 seconds
                // each, about 15.7 seconds in all, and hides when done.
                m_DadFace.AddSetVisibleAndWait(false, 0.7f);
                m_DadFace.AddAnimation((int)DadFace_AnimStates.FireFace1, LoopType.LoopCountdown, 5.0f);
                m_DadFace.AddAnimation((int)DadFace_AnimStates.FireFace2, LoopType.LoopCountdown, 5.0f);
                m_DadFace.AddAnimation((int)DadFace_AnimStates.FireFace3, LoopType.LoopCountdown, 5.0f);
                m_DadFace.HideOnComplete = true;

                m_ShowerHead.StopAndClearQueue();
                // The shower head appears after 2 seconds and the chain after 3, so the chain pops
                // on last and its PopOn completion opens the clock.
                m_ShowerHead.AddSetVisibleAndWait(false, 2.0f);
                m_ShowerHead.AddSetVisible(true);
                m_ShowerHead.AddAnimation((int)ShowerHead_AnimStates.PopOn, LoopType.LoopOnce);
                m_ShowerHead.AddAnimation((int)ShowerHead_AnimStates.Idle, LoopType.LoopCountdown);

                m_Chain.StopAndClearQueue();
                m_Chain.AddSetVisibleAndWait(false, 3.0f);
                m_Chain.AddSetVisible(true);
                m_Chain.AddAnimation((int)Chain_AnimStates.PopOn, LoopType.LoopOnce);
                m_Chain.AddAnimation((int)Chain_AnimStates.Idle, LoopType.LoopCountdown);
            }
        }

        /// <summary>
        /// A queue ending on Idle is the inspect-then-idle sequence queued at the door, so the
        /// schematic popup follows it. A queue ending on MentionBack is queued in Update after the
        /// schematic is solved, and opens the bulb handle popup.
        /// </summary>
        protected void CharacterDad_QueueCompleted(object sender, AnimatedCharacterEventArgs e)
        {
            if (e.Character.CurrentAnimationState == (int)Character.Animations.Idle)
            {
                Hud.OpenSchematicPopup();
            }
            else if (e.Character.CurrentAnimationState == (int)Character.Animations.MentionBack)
            {
                Hud.OpenBulbHandlePopup(m_BulbHandleDoor.Type);
            }
        }

        /// <summary>
        /// Frame 11 of either pickup animation is the moment the item is taken. The item is stopped
        /// and hidden, and the popup matching m_pickedUpObject opens, with both screws sharing the
        /// screw popup.
        /// </summary>
        protected void CharacterDad_FrameAdvanced(object sender, AnimatedCharacterEventArgs e)
        {
            if (e.Character.CurrentAnimationState == (int)Character.Animations.PickUpFront ||
                e.Character.CurrentAnimationState == (int)Character.Animations.PickUpBack)
            {
                if (e.Character.CurrentAnimationFrame == 11)
                {
                    m_pickedUpObject.StopAndClearQueue();
                    m_pickedUpObject.Visible = false;

                    if (m_pickedUpObject == m_Bulb)
                    {
                        Hud.OpenBulbPopup(m_Bulb.Type);
                    }
                    else if (m_pickedUpObject == m_DoorPlate)
                    {
                        Hud.OpenDoorPlatePopup(m_DoorPlate.Type);
                    }
                    else if (m_pickedUpObject == m_Screw01)
                    {
                        Hud.OpenScrewPopup(m_Screw01.Type);
                    }
                    else if (m_pickedUpObject == m_Screw02)
                    {
                        Hud.OpenScrewPopup(m_Screw02.Type);
                    }
                }
            }
        }

        /// <summary>
        /// Each extinguish step's completion starts the next across several objects. Extinguish1
        /// leads to Extinguish2 on chain, water and Dad. Extinguish2 leads to Extinguish3 followed
        /// by a looping FogIdle on chain, Dad and shower head, plus the steam fade-in. Burn
        /// completing starts the game over countdown.
        /// </summary>
        protected void Dad_Completed(object sender, AnimatedCharacterEventArgs e)
        {
            if (e.Character.CurrentAnimationState == (int)Dad_AnimStates.Extinguish1)
            {
                m_Chain.StopAndClearQueue();
                m_Chain.AddAnimation((int)Chain_AnimStates.Extinguish2, LoopType.LoopOnce);

                m_Water.StopAndClearQueue();
                m_Water.AddAnimation((int)Water_AnimStates.Extinguish2, LoopType.LoopOnce);

                m_Dad.StopAndClearQueue();
                m_Dad.AddAnimation((int)Dad_AnimStates.Extinguish2, LoopType.LoopOnce);
            }
            else if (e.Character.CurrentAnimationState == (int)Dad_AnimStates.Extinguish2)
            {
                m_Chain.StopAndClearQueue();
                m_Chain.AddAnimation((int)Chain_AnimStates.Extinguish3, LoopType.LoopOnce);
                m_Chain.AddAnimation((int)Chain_AnimStates.FogIdle, LoopType.LoopCountdown);

                m_Water.StopAndClearQueue();
                m_Water.AddAnimation((int)Water_AnimStates.Extinguish3, LoopType.LoopOnce);

                m_Dad.StopAndClearQueue();
                m_Dad.AddAnimation((int)Dad_AnimStates.Extinguish3, LoopType.LoopOnce);
                m_Dad.AddAnimation((int)Dad_AnimStates.FogIdle, LoopType.LoopCountdown);

                m_ShowerHead.StopAndClearQueue();
                m_ShowerHead.AddAnimation((int)ShowerHead_AnimStates.Extinguish3, LoopType.LoopOnce);
                m_ShowerHead.AddAnimation((int)ShowerHead_AnimStates.FogIdle, LoopType.LoopCountdown);

                m_Steam.StopAndClearQueue();
                m_Steam.AddAnimation((int)Steam_AnimStates.FadeIn, LoopType.LoopOnce);
            }
            else if (e.Character.CurrentAnimationState == (int)Dad_AnimStates.Burn)
            {
                m_gameState = TutorialGameStates.GameOver;
            }
        }

        /// <summary>
        /// Once Burn starts playing, the chain stops taking taps, so the player can no longer pull
        /// it to save Dad.
        /// </summary>
        protected void Dad_FrameAdvanced(object sender, AnimatedCharacterEventArgs e)
        {
            if (e.Character.CurrentAnimationState == (int)Dad_AnimStates.Burn)
            {
                if (m_Chain.Touchability == TouchType.Touchable)
                {
                    m_Chain.Touchability = TouchType.PassThrough;
                }
            }
        }

        /// <summary>
        /// While FoggedUp, each FogDrip completion queues a 2-second hidden wait and another drip,
        /// so the drip repeats until the state changes. The end of the water's Extinguish3 starts
        /// the puddle fade in Update.
        /// </summary>
        protected void Water_Completed(object sender, AnimatedCharacterEventArgs e)
        {
            if (e.Character.CurrentAnimationState == (int)Water_AnimStates.FogDrip)
            {
                if (m_gameState == TutorialGameStates.FoggedUp)
                {
                    m_Water.AddSetVisibleAndWait(false, 2.0f);
                    m_Water.AddAnimation((int)Water_AnimStates.FogDrip, LoopType.LoopOnce);
                }
            }
            else if (e.Character.CurrentAnimationState == (int)Water_AnimStates.Extinguish3)
            {
                m_fadingOutPuddle = true;
            }
        }

        /// <summary>
        /// The end of the steam fade-in moves the game to FoggedUp. From then on Update polls the
        /// glasses popup it opens here.
        /// </summary>
        protected void Steam_Completed(object sender, AnimatedCharacterEventArgs e)
        {
            if (e.Character.CurrentAnimationState == (int)Steam_AnimStates.FadeIn)
            {
                m_gameState = TutorialGameStates.FoggedUp;
                Hud.OpenGlassesPopup();
            }
        }

        /// <summary>
        /// The bulb starts its idle animation only after the arrow has finished popping on.
        /// </summary>
        protected void Arrow_Completed(object sender, AnimatedCharacterEventArgs e)
        {
            if (e.Character.CurrentAnimationState == (int)Arrow_AnimStates.PopOn)
            {
                m_Bulb.StopAndClearQueue();
                m_Bulb.AddAnimation((int)Bulb_AnimStates.Idle);
            }
        }

        /// <summary>
        /// Tapping an item only starts navigation. Pickup or inspection follows in
        /// CharacterDad_ReachedDestination.
        /// </summary>
        protected void InventoryObject_Selected(object sender, AnimatedCharacterEventArgs e)
        {
            Dad.NavigateToObject(e.Character as Object);
        }

        /// <summary>
        /// Acts only when the dragged sprite's parent is an inventory item of type BulbHandleDoor
        /// dropped on the BulbHandleDoor object. The item is used up and Dad talks for 1.5 seconds.
        /// The door plays Open and then holds OpenIdle, which the exit check in Update waits for.
        /// </summary>
        protected void InventoryObject_Dropped(object sender, AnimatedCharacterEventArgs e)
        {
            if (selectedSprite.Parent is HudInventoryItem &&
                e.Character is Object)
            {
                HudInventoryItem hudInventoryItem = selectedSprite.Parent as HudInventoryItem;
                Object draggedObject = e.Character as Object;

                if (hudInventoryItem.ItemType == draggedObject.Type && draggedObject.Type == ObjectInfo.ObjectType.BulbHandleDoor)
                {
                    Hud.UseInventoryItem(ObjectInfo.ObjectType.BulbHandleDoor);
                    Dad.StopAndClearQueue();
                    Dad.AddAnimation((Dad.IsFacingFront ? (int)Character.Animations.TalkFront : (int)Character.Animations.TalkBack), LoopType.LoopCountdown, 1.5f);
                    m_BulbHandleDoor.StopAndClearQueue();
                    m_BulbHandleDoor.AddAnimation((int)BulbHandleDoor_AnimStates.Open, LoopType.LoopOnce);
                    m_BulbHandleDoor.AddAnimation((int)BulbHandleDoor_AnimStates.OpenIdle, LoopType.LoopCountdown);
                }
            }
        }

        /// <summary>
        /// After each Highlight, a screw waits 5 seconds in Idle and highlights again. This repeats
        /// for as long as the screw's queue is not replaced.
        /// </summary>
        protected void Screw_Completed(object sender, AnimatedCharacterEventArgs e)
        {
            if (e.Character.CurrentAnimationState == (int)Screw_AnimStates.Highlight)
            {
                Object screw = e.Character as Object;

                screw.StopAndClearQueue();
                screw.AddAnimation((int)Screw_AnimStates.Idle, LoopType.LoopCountdown, 5.0f);
                screw.AddAnimation((int)Screw_AnimStates.Highlight, LoopType.LoopOnce);
            }
        }

        /// <summary>
        /// A failed inventory drop replaces Dad's queue with the glasses-remove animation for his
        /// current facing.
        /// </summary>
        public override void OnFailedInventoryDrop()
        {
            Dad.StopAndClearQueue();
            Dad.AddAnimation(Dad.IsFacingFront ? (int)Character.Animations.GlassesRemoveFront :
                (int)Character.Animations.GlassesRemoveBack);
        }

        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);

            if (m_fadingOutPuddle)
            {
                // Elapsed time is clamped to the total so the equality test below can end the
                // fade. For example, at 0.6 seconds plus a 0.5-second frame, 1.1 is clamped to
                // 1.0, opacity reaches 0 and the fade finishes.
                m_elapsedPuddleFadeOutTime += elapsedTime;
                m_elapsedPuddleFadeOutTime = MathHelper.Min(m_elapsedPuddleFadeOutTime, m_totalPuddleFadeOutTime);

                // Opacity falls linearly from 1 to 0; at 0.25 seconds of a 1-second fade it is
                // 0.75.
                m_Water.Opacity = 1.0f - m_elapsedPuddleFadeOutTime / m_totalPuddleFadeOutTime;

                if(m_elapsedPuddleFadeOutTime == m_totalPuddleFadeOutTime)
                {
                    m_fadingOutPuddle = false;
                    // Opacity is restored so the queued FogDrip is visible, and HideOnComplete
                    // hides the water again when the drip ends.
                    m_Water.Opacity = 1.0f;
                    m_Water.HideOnComplete = true;
                    m_Water.AddAnimation((int)Water_AnimStates.FogDrip, LoopType.LoopOnce);
                }
            }

            // check if we are in the "on fire - but glasses obscured" state and the glasses are all gone, allow dad to be navigated
            if (m_gameState == TutorialGameStates.FoggedUp && Hud.IsGlassesPopupOpen())
            {
                // Each frame the four fog objects are restarted on a FogOff frame chosen by the
                // cleared fraction. The frame is (frame count - 1) times the fraction, truncated.
                // For example, with 20 frames and 0.5 cleared it is frame 9, and at 1.0 it is the
                // last frame, 19.
                float glassesCleared = Hud.GetGlassesPopupClearedPercent();

                m_Chain.StopAndClearQueue();
                m_Chain.AddAnimationSetFrame((int)Chain_AnimStates.FogOff, (int)((m_Chain.GetAnimationFrameCount((int)Chain_AnimStates.FogOff) - 1) * glassesCleared));

                m_ShowerHead.StopAndClearQueue();
                m_ShowerHead.AddAnimationSetFrame((int)ShowerHead_AnimStates.FogOff, (int)((m_ShowerHead.GetAnimationFrameCount((int)ShowerHead_AnimStates.FogOff) - 1) * glassesCleared));

                m_Steam.StopAndClearQueue();
                m_Steam.AddAnimationSetFrame((int)Steam_AnimStates.FadeOut, (int)((m_Steam.GetAnimationFrameCount((int)Steam_AnimStates.FadeOut) - 1) * glassesCleared));

                m_Dad.StopAndClearQueue();
                m_Dad.AddAnimationSetFrame((int)Dad_AnimStates.FogOff, (int)((m_Dad.GetAnimationFrameCount((int)Dad_AnimStates.FogOff) - 1) * glassesCleared));

                // Full clearing ends the fog phase. The fog Dad object is hidden and the walking
                // Dad returns with navigation enabled. The chain stops taking taps, the arrow pops
                // on after 1.5 seconds, and the door plate and screws become touchable.
                if (glassesCleared >= 1.0f)
                {
                    Hud.CloseGlassesPopup();
                    m_Dad.Visible = false;

                    Navigable = true;
                    Dad.Visible = true;
                    m_ShowerHead.StopAndClearQueue();
                    m_ShowerHead.AddAnimation((int)ShowerHead_AnimStates.Idle);
                    m_Chain.Touchability = TouchType.PassThrough;
                    m_Chain.StopAndClearQueue();
                    m_Chain.AddAnimation((int)Chain_AnimStates.Idle);
                    m_Arrow.StopAndClearQueue();
                    m_Arrow.AddSetVisibleAndWait(false, 1.5f);
                    m_Arrow.AddAnimation((int)Arrow_AnimStates.PopOn);
                    m_Arrow.AddAnimation((int)Arrow_AnimStates.Idle);
                    m_Door.StopAndClearQueue();
                    m_Door.AddAnimation((int)Door_AnimStates.Idle);
                    m_DoorPlate.Touchability = TouchType.Touchable;
                    m_Screw01.Touchability = TouchType.Touchable;
                    m_Screw02.Touchability = TouchType.Touchable;

                    m_Screw01.StopAndClearQueue();
                    m_Screw01.AddAnimation((int)Screw_AnimStates.Idle, LoopType.LoopCountdown, 5.0f);
                    m_Screw01.AddAnimation((int)Screw_AnimStates.Highlight, LoopType.LoopOnce);

                    m_Screw02.StopAndClearQueue();
                    // The second screw's first wait is 6 seconds against 5 for the first, so their
                    // first highlights are a second apart.
                    m_Screw02.AddAnimation((int)Screw_AnimStates.Idle, LoopType.LoopCountdown, 6.0f);
                    m_Screw02.AddAnimation((int)Screw_AnimStates.Highlight, LoopType.LoopOnce);

                    // Leaving FoggedUp stops both this polling and the repeating water drip.
                    m_gameState = TutorialGameStates.DoorHandle;
                }
            }

            // game over after dad has flamed up
            if (m_gameState == TutorialGameStates.GameOver)
            {
                // The countdown starts when Burn completes, since that is where GameOver is set.
                m_elapsedGameOverTime += elapsedTime;

                if (m_elapsedGameOverTime >= m_totalGameOverTime)
                {
                    // Moving to Exiting right after the load request keeps later frames from
                    // requesting it again.
                    LoadingScreen.Load(ownerScreen.ScreenManager, "", null, new GameOverBackgroundScreen());

                    m_gameState = TutorialGameStates.Exiting;
                }
            }

            // in the DoorHandle state, close the solved schematic, then leave to the main menu once the door is open and dad has walked through it
            if (m_gameState == TutorialGameStates.DoorHandle)
            {
                // The schematic's completion is acted on once. The popup closes and Dad plays
                // MentionBack, whose queue completion opens the bulb handle popup.
                if (!m_solvedSchematic && Hud.GetPopupSchematic().IsSchematicCompleted())
                {
                    m_solvedSchematic = true;
                    Hud.CloseSchematicPopup();

                    Dad.StopAndClearQueue();
                    Dad.AddAnimation((int)Character.Animations.MentionBack);
                }
                else if (m_solvedSchematic &&
                    m_BulbHandleDoor.CurrentAnimationState == (int)BulbHandleDoor_AnimStates.OpenIdle &&
                    Dad.Position.X > PlatformHelper.ResCorrectVector2(new Vector2(1688, 0)).X)
                {
                    LoadingScreen.Load(ownerScreen.ScreenManager, "", null, new MainMenuBackgroundScreen(), new MainMenuScreen());

                    m_gameState = TutorialGameStates.Exiting;
                }
            }
        }

        #endregion
    }
}
