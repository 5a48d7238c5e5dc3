using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;
using Chum.Input;

namespace Survive
{
    /// <summary>
    /// Event data for ReachedDestination that carries the character which arrived.
    /// </summary>
    public class CharacterEventArgs : EventArgs
    {
        private Character character;

        public Character Character
        {
            get { return character; }
        }

        public CharacterEventArgs( Character character )
        {
            this.character = character;
        }
    }

    /// <summary>
    /// A walking character that follows a single waypoint when navigating, and lets the ActionQueue
    /// play its queued actions at other times.
    /// </summary>
    public class Character : ActionQueue
    {
        #region Enums

        /// <summary>
        /// Enum of possible animation states
        /// </summary>
        public enum AnimationState
        {
            /// <summary>
            /// The order matters: these values are cast to int and passed as animation indices, so
            /// it has to match the order of the animation data.
            /// </summary>
            Idle_Front,
            Idle_Back,
            Walk_Back,
            Walk_BackRight,
            Walk_Right,
            Walk_FrontRight,
            Walk_Front,
            Walk_FrontLeft,
            Walk_Left,
            Walk_BackLeft,
            HeadShake_No_Back,
            HeadShake_No_Front,
            Think_Begin,
            Think_Idle,
            Think_End,
            Grab_BackLow,
            Grab_FrontLow,
        };

        /// <summary>
        /// The names the locations use for Dad's states; they index the same animation data as
        /// AnimationState, and the states after the grabs follow its last entry in that order.
        /// </summary>
        public enum Animations
        {
            Idle = AnimationState.Idle_Front,
            PickUpBack = AnimationState.Grab_BackLow,
            PickUpFront = AnimationState.Grab_FrontLow,
            TalkFront,
            TalkBack,
            Inspect,
            MentionBack,
            GlassesRemoveFront,
            GlassesRemoveBack,
        };

        #endregion

        #region Events And Delegates

        /// <summary>
        /// Event and delegate for characters Reaching the destination
        /// </summary>
        public event EventHandler<CharacterEventArgs> ReachedDestination;

        #endregion

        #region Private Variables

            /// <summary>
            /// Value used to determine whether or not the character has actually reached the destination.
            /// This value compensates for float rounding to ensure the destination is actually reached, instead of just being nearby.
            /// </summary>
            private const float atDestinationLimit = 5.0f;
            /// <summary>
            /// The maximum angular velocity that a character can rotate at. - radians/second
            /// </summary>
            private const float maxAngularVelocity = (float)Math.PI;
            /// <summary>
            /// The maximum speed that a character can move at. - pixels/second
            /// </summary>
            private const float maxMoveSpeed = 100.0f;
            /// <summary>
            /// The maximum amount that a character's speed can be adjusted by.
            /// This value varies with the maximum speed a character can reach.
            ///     small max speeds should have smaller deltas
            ///     large max speeds should have larger deltas
            /// </summary>
            private const float maxMoveSpeedDelta = 50.0f;

            /// <summary>
            /// CharacterInfo that the data for this object will come from
            /// </summary>
            private Data.CharacterInfo characterInfo;
            /// <summary>
            /// A queue to store all the waypoints that this character is trying to navigate to.
            /// </summary>
            private WaypointList waypoints;
            /// <summary>
            /// Texture showing where the waypoint's center is actually located
            /// </summary>
            private Texture2D regPointTexture;
            /// <summary>
            /// Storage for where the center point for a waypoint is located
            /// </summary>
            private Vector2 regPointCenter;
            /// <summary>
            /// Flag for determining whether to navigate or not...
            /// </summary>
            private bool doNavigation;

        #endregion

        #region Sub-Class HelperMethods

            /// <summary>
            /// Moves the character towards the specified position.
            /// </summary>
            /// <param name="position">The position to navigate to</param>
            public void NavigateToPosition(Vector2 position)
            {
                // The target is cleared first so that a plain position move never reports an
                // object left over from an earlier call.
                this.NavigationTargetObject = null;
                AddWaypoint(position);
            }
            /// <summary>
            /// Moves the character towards the specified object
            /// </summary>
            /// <param name="navObject">The object to navigate to</param>
            public void NavigateToObject(Survive.Object navObject)
            {
                // The target has to be set after NavigateToPosition, because that call sets it to
                // null.
                NavigateToPosition(navObject.PickupPosition);
                NavigationTargetObject = navObject;
            }

        #endregion

        #region Eventhandler Overrides

            /// <summary>
            /// Starting a queued action drops navigation: the path and the target are cleared and
            /// the waypoint logic pauses until the queue finishes.
            /// </summary>
            protected override void StartQueueOnFirstAdd()
            {
                this.doNavigation = false;
                this.NavigationTargetObject = null;
                this.waypoints.Clear();

                base.StartQueueOnFirstAdd();
            }

            #region Eventhandlers

            protected void Character_QueueComplete(object sender, AnimatedCharacterEventArgs e)
            {
                // When the queue finishes, control goes back to waypoint navigation.
                doNavigation = true;
            }

            #endregion

            #region Event Call Invokers

            protected internal virtual void OnReachedDestination()
            {
                // The handler is read without a local copy, so it must only be raised from the
                // game thread.
                if (ReachedDestination != null)
                {
                    ReachedDestination(this, new CharacterEventArgs(this));
                }
            }

            #endregion

        #endregion

        #region Constructor

            /// <summary>
            /// Parameterized Constructor for Character.
            /// Sets up the default AnimQueue given XML data file
            /// </summary>
            /// <param name="content">Loaded ContentManager to load objectInfo from.</param>
            /// <param name="parent">Parent sprite for this object.</param>
            /// <param name="charInfo">Name of characterInfo XML file.</param>
            /// <param name="animInfo">Name of characterAnimInfo XML file.</param>
            public Character(ContentManager content, Sprite parent, string charInfo, string animInfo)
                :base( content, parent, animInfo )
            {
                // Load the CharacterInfoData
                this.characterInfo = content.Load<Data.CharacterInfo>(charInfo);

                this.Name = this.characterInfo.Name;
                this.MoveSpeed = this.characterInfo.MoveSpeed;
                this.MoveDirBound_Back_BackRight = MathHelper.ToRadians(this.characterInfo.MoveDirBound_Back_BackRight);
                this.MoveDirBound_BackRight_Right = MathHelper.ToRadians(this.characterInfo.MoveDirBound_BackRight_Right);
                this.MoveDirBound_Right_FrontRight = MathHelper.ToRadians(this.characterInfo.MoveDirBound_Right_FrontRight);
                this.MoveDirBound_FrontRight_Front = MathHelper.ToRadians(this.characterInfo.MoveDirBound_FrontRight_Front);
                this.MoveDirBound_Front_FrontLeft = MathHelper.ToRadians(this.characterInfo.MoveDirBound_Front_FrontLeft);
                this.MoveDirBound_FrontLeft_Left = MathHelper.ToRadians(this.characterInfo.MoveDirBound_FrontLeft_Left);
                this.MoveDirBound_Left_BackLeft = MathHelper.ToRadians(this.characterInfo.MoveDirBound_Left_BackLeft);
                this.MoveDirBound_BackLeft_Back = MathHelper.ToRadians(this.characterInfo.MoveDirBound_BackLeft_Back);

                this.waypoints = new WaypointList();
                this.waypoints.LoadContent(content);
                this.regPointTexture = content.Load<Texture2D>("Characters\\waypointdot");
                // Integer division: a 9 px wide texture gives a centre at 4, not 4.5.
                this.regPointCenter = new Vector2(regPointTexture.Width / 2, regPointTexture.Height / 2);
                // Navigation is active from the start, so UpdateGameplay uses the waypoint logic
                // until an action is queued.
                this.doNavigation = true;

                base.QueueCompleted += new EventHandler<AnimatedCharacterEventArgs>( Character_QueueComplete );
            }

        #endregion

        #region Update and Draw

            /// <summary>
            /// Unique update method for Character
            /// This function handles which animation to play depending on the situation.
            /// </summary>
            /// <param name="elapsedTime">Total elapsed time since the last update.</param>
            protected override void UpdateGameplay(float elapsedTime)
            {
                // Navigation and queued actions never run in the same frame; only one of the two
                // branches updates the character.
                if ( doNavigation )
                {
                    // Animation is set based on the direction the character is moving.
                    if (this.waypoints.Count > 0)
                    {
                        // Determine if the character is at its destination yet or not
                        if (AtDestination)
                        {
                            // Arrival removes the waypoint before the event fires, so a handler
                            // can queue a new one without it being dropped.
                            this.waypoints.Dequeue();
                            this.OnReachedDestination();
                        }
                        else
                        {
                            // Move the character in the direction that they are facing at a speed that they can move at
                            Vector2 targetVector = -(Position - this.waypoints.Peek());
                            targetVector.Normalize();
                            MoveDirection = targetVector;

                            // Speed is in pixels per second, so at 100 px/s and 0.016 s the step
                            // is 1.6 px.
                            Position += MoveDirection * this.MoveSpeed * elapsedTime;

                            // Get the radian between the unit circle and the movement vector
                            float radian = (float)Math.Atan2(MoveDirection.X, MoveDirection.Y);

                            // Right-hand angles are tested against rising limits; the limits must
                            // increase from FrontRight_Front up to Back_BackRight, or some bands
                            // are never reached.
                            if (radian >= 0.0f)
                            {
                                if (radian <= this.MoveDirBound_FrontRight_Front)
                                {
                                    ChangeAnimation((int)AnimationState.Walk_Front);
                                }
                                else if (radian > this.MoveDirBound_FrontRight_Front &&
                                         radian <= this.MoveDirBound_Right_FrontRight)
                                {
                                    ChangeAnimation((int)AnimationState.Walk_FrontRight);
                                }
                                else if (radian > this.MoveDirBound_Right_FrontRight &&
                                         radian <= this.MoveDirBound_BackRight_Right)
                                {
                                    ChangeAnimation((int)AnimationState.Walk_Right);
                                }
                                else if (radian > this.MoveDirBound_BackRight_Right &&
                                         radian <= this.MoveDirBound_Back_BackRight)
                                {
                                    ChangeAnimation((int)AnimationState.Walk_BackRight);
                                }
                                else
                                {
                                    ChangeAnimation((int)AnimationState.Walk_Back);
                                }
                            }
                            else
                            {
                                // Left-hand angles are negative, so the limits must decrease from
                                // Front_FrontLeft down to BackLeft_Back.
                                if (radian >= this.MoveDirBound_Front_FrontLeft)
                                {
                                    ChangeAnimation((int)AnimationState.Walk_Front);
                                }
                                else if (radian < this.MoveDirBound_Front_FrontLeft &&
                                         radian >= this.MoveDirBound_FrontLeft_Left)
                                {
                                    ChangeAnimation((int)AnimationState.Walk_FrontLeft);
                                }
                                else if (radian < this.MoveDirBound_FrontLeft_Left &&
                                         radian >= this.MoveDirBound_Left_BackLeft)
                                {
                                    ChangeAnimation((int)AnimationState.Walk_Left);
                                }
                                else if (radian < this.MoveDirBound_Left_BackLeft &&
                                         radian >= this.MoveDirBound_BackLeft_Back)
                                {
                                    ChangeAnimation((int)AnimationState.Walk_BackLeft);
                                }
                                else
                                {
                                    ChangeAnimation((int)AnimationState.Walk_Back);
                                }
                            }
                        }
                    }
                    else // switch to an idle animation when they are standing still.
                    {
                        // The idle animation is only set when the character is not already idle,
                        // so it does not restart every frame.
                        if (this.CurrentAnimationState != (int)AnimationState.Idle_Back &&
                            this.CurrentAnimationState != (int)AnimationState.Idle_Front)
                        {
                            if (this.IsFacingBack)
                            {
                                this.ChangeAnimation((int)AnimationState.Idle_Back);
                            }
                            else
                            {
                                this.ChangeAnimation((int)AnimationState.Idle_Front);
                            }
                        }
                    }
                }
                else
                {
                    base.UpdateGameplay(elapsedTime);
                }
            }
            /// <summary>
            /// Unique draw method for character that draws the waypoint list as well as the current animation
            /// </summary>
            /// <param name="context">Renderer to properly display textures.</param>
            protected override void DrawCore(Chum2D.Graphics.Renderer context, Color effectiveColor, ref Matrix global)
            {
                // The waypoint markers and the green dot are drawn after the body, so they appear
                // on top.
                base.DrawCore(context, effectiveColor, ref global);

                // Draw the waypoint list
                this.waypoints.Draw(context);

                // Draw the center position of the passed waypoint for collision detection
                context.Draw(this.regPointTexture, Position, null, Color.Green, 0.0f, this.regPointCenter, 0.2f, SpriteEffects.None, 0.0f);
            }

        #endregion

        #region Movement Properties

            /// <summary>
            /// Returns the direction that the character is currently moving in.
            /// </summary>
            public Vector2 MoveDirection { get; set; }
            /// <summary>
            /// Returns the name of the character
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// Returns the speed that this object can move at.
            /// Properties of Movement
            ///     Speed
            ///     MoveDirection
            ///     
            ///     MoveDirBound_*
            ///     This is used to determine which animation set to use
            ///     * is the direction pairing; for example..
            ///     Back_BackRight is the angle value that pivots between an object facing Back to BackRight.
            ///     0     is a forward dir
            ///     +pi/2 is a right dir
            ///     -pi/2 is a left dir
            ///     -+pi  is a backwards dir
            /// </summary>
            public float MoveSpeed { get; set; }
            public float MoveDirBound_Back_BackRight { get; set; }
            public float MoveDirBound_BackRight_Right { get; set; }
            public float MoveDirBound_Right_FrontRight { get; set; }
            public float MoveDirBound_FrontRight_Front { get; set; }
            public float MoveDirBound_Front_FrontLeft { get; set; }
            public float MoveDirBound_FrontLeft_Left { get; set; }
            public float MoveDirBound_Left_BackLeft { get; set; }
            public float MoveDirBound_BackLeft_Back { get; set; }
            /// <summary>
            /// Returns the Object, if any, that the character is navigating to.
            /// </summary>
            public Survive.Object NavigationTargetObject { get; set; }
            /// <summary>
            /// Distance the character is away from their destination waypoint.
            /// </summary>
            public float DistanceToDestination
            {
                // Peek throws on an empty list, so this and AtDestination may only be read while a
                // waypoint exists.
                get { return Vector2.Distance(Position, waypoints.Peek()); }
            }
            /// <summary>
            /// Flag for determining whether the character has reached its destination.
            /// If this flag is true, then:
            ///     The character has reached its destination
            ///     on the x and y axis. There might be a little bit
            ///     of delta left over for one of the axis after the
            ///     smaller movement speed ones finishes moving, so 
            ///     the arbitrary constant value keeps these minor 
            ///     differences from being a problem.
            /// </summary>
            public bool AtDestination
            {
                get { return this.DistanceToDestination < atDestinationLimit; }
            }
            /// <summary>
            /// Checks if the character is facing backwards or not.
            /// </summary>
            public bool IsFacingBack
            {
                get
                {
                    // Any angle past the BackRight_Right limit on either side counts as back. For
                    // example, with a limit of 100°, a move at 120° or -120° faces back.
                    return Math.Abs((float)Math.Atan2(MoveDirection.X, MoveDirection.Y)) > MoveDirBound_BackRight_Right;
                }
            }
            /// <summary>
            /// Check if the character is facing front or not.
            /// </summary>
            public bool IsFacingFront
            {
                get
                {
                    return !IsFacingBack;
                }
            }

            /// <summary>
            /// Returns a static value of the max angular velocity the character can rotate at.
            /// </summary>
            public static float MaxAngularVelocity
            {
                get { return maxAngularVelocity; }
            }
            /// <summary>
            /// Returns a static value of the maximum movement speed the character can move at.
            /// </summary>
            public static float MaxMoveSpeed
            {
                get { return maxMoveSpeed; }
            }
            /// <summary>
            /// Returns the static constant value that corresponds to the maximum speed delta applied to the movement speed.
            /// </summary>
            public static float MaxMoveSpeedDelta
            {
                get { return Character.maxMoveSpeedDelta; }
            }

        #endregion

        #region Waypoint Properties

            /// <summary>
            /// Returns the waypointList for this character.
            /// </summary>
            public WaypointList Waypoints
            {
                get { return waypoints; }
            }

        #endregion

        #region Waypoint HelperMethods

            /// <summary>
            /// Clears the list of waypoints and adds a waypoint at the given position.
            /// </summary>
            /// <param name="position">The position of the waypoint.</param>
            protected void AddWaypoint(Vector2 position)
            {
                // Only one waypoint is ever kept; each new target replaces the current path.
                this.waypoints.Clear();
                this.waypoints.Enqueue(position);
            }

        #endregion
    }
}
