using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chum2D.Data;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Chum2D.Graphics.Animation
{
    /// <summary>
    /// Code can queue up animations with specific durations in the form of
    /// simple actions on the character. 
    /// Useful for creating sequences of message animations such as telling the player what to do,
    /// dialog, notifying the player that they got an award, or showing off the results of an
    /// area they just solved.
    /// </summary>
    public class ActionQueue : AnimatedCharacter
    {
        /// <summary>
        /// One queued step. A null field leaves that aspect of the character unchanged, so one
        /// struct can express "play", "show a frame", "wait" or "set visibility" alone or combined.
        /// </summary>
        struct QueuedAction
        {
            public int? state;
            public LoopType? loopType;
            public float? duration;
            public bool? visible;
            public int? frame;

            public QueuedAction(int state)
            {
                this.state = state;
                loopType = null;
                duration = null;
                visible = null;
                frame = null;
            }

            public QueuedAction(int state, bool visible)
            {
                this.state = state;
                loopType = null;
                duration = null;
                this.visible = visible;
                frame = null;
            }

            public QueuedAction(int state, int frame)
            {
                this.state = state;
                loopType = null;
                duration = null;
                visible = null;
                this.frame = frame;
            }

            public QueuedAction(int state, LoopType loopType)
            {
                this.state = state;
                this.loopType = loopType;
                duration = null;
                visible = null;
                frame = null;
            }

            public QueuedAction(int state, LoopType loopType, bool visible)
            {
                this.state = state;
                this.loopType = loopType;
                duration = null;
                this.visible = visible;
                frame = null;
            }

            public QueuedAction(int state, LoopType loopType, float duration)
            {
                this.state = state;
                this.loopType = loopType;
                this.duration = duration;
                visible = null;
                frame = null;
            }

            public QueuedAction(int state, LoopType loopType, float duration, bool visible)
            {
                this.state = state;
                this.loopType = loopType;
                this.duration = duration;
                this.visible = visible;
                frame = null;
            }

            /// <summary>
            /// Wait-only step: no state, so nothing plays and only the timer advances the queue.
            /// </summary>
            public QueuedAction(float duration)
            {
                state = null;
                loopType = null;
                this.duration = duration;
                visible = null;
                frame = null;
            }

            /// <summary>
            /// Visibility-only step. StartNextAction gives it a zero wait so the queue moves on at
            /// the next update.
            /// </summary>
            public QueuedAction(bool visible)
            {
                state = null;
                loopType = null;
                duration = null;
                this.visible = visible;
                frame = null;
            }

            public QueuedAction(bool visible, float duration)
            {
                state = null;
                loopType = null;
                this.duration = duration;
                this.visible = visible;
                frame = null;
            }
        }                   

        #region Events

        /// <summary>
        /// Triggered when a queue of actions has been completed.
        /// </summary>
        public event EventHandler<AnimatedCharacterEventArgs> QueueCompleted;

        #endregion

        #region Members

        /// <summary>
        /// Actions run strictly in the order added; only the front action is ever executing.
        /// </summary>
        Queue<QueuedAction> actionQueue;
        /// <summary>
        /// Null means the current step ends only when its animation completes (OnCompleted). A
        /// value means the step also ends once durationElapsed reaches it, in seconds.
        /// </summary>
        float? currentDurationToWait;
        float durationElapsed;
        /// <summary>
        /// Bumped every time an action starts. OnCompleted compares it before and after the base
        /// call to detect a step that was already started.
        /// </summary>
        int actionStartCount;

        #endregion

        #region Construction

        /// <summary>
        /// Create a new ActionQueue from a file and with a parent.
        /// The file contains the animations for use with the ActionQueue.
        /// </summary>
        /// <param name="filename">Name of the file to load from.</param>
        /// <param name="parent">The parent of the ActionQueue.</param>
        public ActionQueue(ContentManager content, Sprite parent, string filename)
            : base(content, parent, filename)
        {
            CreateQueue();
        }

        /// <summary>
        /// Create a new ActionQueue from animation definitions and with a parent.
        /// </summary>
        /// <param name="info">AnimationInfo containing the animation states to play.</param>
        public ActionQueue(ContentManager content, Sprite parent, AnimationInfo[] info)
            : base(content, parent, info)
        {
            CreateQueue();
        }

        ~ActionQueue()
        {
        }

        /// <summary>
        /// Shared constructor setup. The defaults here are the ones documented on ShowOnStart and
        /// HideOnComplete.
        /// </summary>
        void CreateQueue()
        {
            ResetDurations();
            this.actionQueue = new Queue<QueuedAction>();
            ShowOnStart = true;
            HideOnComplete = false;
            actionStartCount = 0;
        }

        /// <summary>
        /// Must run before each new step so a previous step's timer can never end the new one
        /// early.
        /// </summary>
        void ResetDurations()
        {
            currentDurationToWait = null;
            durationElapsed = 0.0f;
        }

        #endregion

        #region AddAnimation

        /// <summary>
        /// Add an animation to the action queue.
        /// This plays the animation using the current animation state's loop type
        /// and duration.
        /// </summary>
        /// <param name="animationState">Index into the animation state definitions passed to the constructor.</param>
        public void AddAnimation(int animationState)
        {
            // Always forces visible, so a plain AddAnimation also reveals a character hidden by an
            // earlier step.
            actionQueue.Enqueue(new QueuedAction(animationState, true));
            StartQueueOnFirstAdd();
        }

        /// <summary>
        /// Add an animation to the action queue.
        /// This plays the animation using a custom loop type.
        /// </summary>
        /// <param name="animationState">Index into the animation state definitions passed to the constructor.</param>
        /// <param name="loopType">Loop type to use.</param>
        public void AddAnimation(int animationState, LoopType loopType)
        {
            actionQueue.Enqueue(new QueuedAction(animationState, loopType, true));
            StartQueueOnFirstAdd();
        }

        /// <summary>
        /// Add an animation to the action queue.
        /// This plays the animation using a custom loop type and duration.
        /// </summary>
        /// <param name="animationState">Index into the animation state definitions passed to the constructor.</param>
        /// <param name="loopType">Loop type to use.</param>
        /// <param name="duration">Amount of time in seconds before the next action executes.</param>
        public void AddAnimation(int animationState, LoopType loopType, float duration)
        {
            actionQueue.Enqueue(new QueuedAction(animationState, loopType, duration, true));
            StartQueueOnFirstAdd();
        }

        /// <summary>
        /// Add an animation to the action queue.
        /// This plays the animation using a custom loop type and duration.
        /// </summary>
        /// <param name="animationState">Index into the animation state definitions passed to the constructor.</param>
        /// <param name="loopType">Loop type to use.</param>
        /// <param name="duration">Amount of time in seconds before the next action executes.</param>
        /// <param name="visible">True to set the animation visible, false to set it invisible.</param>
        public void AddAnimation(int animationState, LoopType loopType, float duration, bool visible)
        {
            actionQueue.Enqueue(new QueuedAction(animationState, loopType, duration, visible));
            StartQueueOnFirstAdd();
        }

        /// <summary>
        /// Add a frame change to the action queue.
        /// This sets the animation state with no looping and the given frame.
        /// </summary>
        /// <param name="animationState">Index into the animation state definitions passed to the constructor.</param>
        /// <param name="frame">Frame of the animation to stop on.</param>
        public void AddAnimationSetFrame(int animationState, int frame)
        {
            actionQueue.Enqueue(new QueuedAction(animationState, frame));
            StartQueueOnFirstAdd();
        }

        /// <summary>
        /// Add an action that waits for the set amount of time.
        /// </summary>
        /// <param name="duration">Amount of time to wait in seconds.</param>
        public void AddWait(float duration)
        {
            actionQueue.Enqueue(new QueuedAction(duration));
            StartQueueOnFirstAdd();
        }

        /// <summary>
        /// Add an action that sets the visibility of the animation.
        /// </summary>
        /// <param name="visible">True to set the animation visible, false to set it invisible.</param>
        public void AddSetVisible(bool visible)
        {
            actionQueue.Enqueue(new QueuedAction(visible));
            StartQueueOnFirstAdd();
        }

        /// <summary>
        /// Add an action that sets the visibility of the view, then waits the specified amount of time.
        /// </summary>
        /// <param name="visible">True to set the animation visible, false to set it invisible.</param>
        /// <param name="duration">Amount of time to wait in seconds.</param>
        public void AddSetVisibleAndWait(bool visible, float duration)
        {
            actionQueue.Enqueue(new QueuedAction(visible, duration));
            StartQueueOnFirstAdd();
        }

        /// <summary>
        /// Stop the currently playing action and clear the queue of any remaining actions.
        /// </summary>
        public void StopAndClearQueue()
        {
            // The queue is cleared after stopping, and the timer is reset so UpdateGameplay stops
            // advancing. QueueCompleted is not raised here.
            this.StopAnimation();
            this.actionQueue.Clear();
            ResetDurations();
        }

        #endregion

        #region Properties

        /// <summary>
        /// True if the queue is empty.
        /// </summary>
        public bool Empty
        {
            // This counts only actions still waiting. The action currently running has already
            // been dequeued.
            get { return actionQueue.Count == 0; }
        }

        /// <summary>
        /// If true, the character (and all child sprites/animations) are shown before the first queued action executes.
        /// Default is true.
        /// </summary>
        public bool ShowOnStart { get; set; }

        /// <summary>
        /// If true, the character (and all child sprites/animations) are hidden after the last queued action has executed.
        /// Default is false.
        /// </summary>
        public bool HideOnComplete { get; set; }

        #endregion

        #region Utility

        /// <summary>
        /// Helper method to start the sequence of queued actions when the first action is added
        /// and nothing is currently playing or waiting.
        /// </summary>
        protected virtual void StartQueueOnFirstAdd()
        {
            // A count of 1 right after an enqueue means the queue was empty. The playing and
            // waiting checks keep a new add from cutting into an action that is still running.
            // Later adds just wait their turn.
            if (actionQueue.Count == 1 && !this.CurrentAnimationPlaying && !currentDurationToWait.HasValue)
            {
                if (ShowOnStart)
                {
                    this.Visible = true;
                }
                StartNextAction();
            }
        }

        /// <summary>
        /// Called when the next action in the queue should be played. Dequeues the action
        /// and executes it.
        /// </summary>
        protected void StartNextAction()
        {
            // Dequeues the front action and applies it. On an empty queue it raises QueueCompleted
            // instead, so whichever step finishes last triggers completion.
            ResetDurations();

            if (!Empty)
            {
                QueuedAction action = actionQueue.Dequeue();
                if (action.state.HasValue)
                {
                    // Precedence when several fields are set: an explicit loop type wins, then a
                    // fixed frame, then the state's own defaults.
                    if (action.loopType.HasValue)
                    {
                        this.PlayAnimation(action.state.Value, action.loopType.Value);
                    }
                    else if (action.frame.HasValue)
                    {
                        // The state is switched and held on one frame. Nothing plays, so with no
                        // duration this step gets a zero wait below, like a visibility-only step.
                        this.ChangeAnimation(action.state.Value, false);
                        this.CurrentAnimationFrame = action.frame.Value;
                    }
                    else
                    {
                        this.PlayAnimation(action.state.Value);
                    }
                }

                // Null is kept as null. An animation step without a duration then ends only on
                // animation completion, not on time.
                currentDurationToWait = action.duration;                    
                if (action.frame.HasValue && !action.duration.HasValue)
                    currentDurationToWait = 0.0f;

                if (action.visible.HasValue)
                {
                    this.Visible = action.visible.Value;
                    // A step that only toggles visibility has nothing to play or time. A zero wait
                    // lets the next UpdateGameplay advance past it instead of stalling the queue
                    // forever.
                    if (!action.state.HasValue && !action.duration.HasValue)
                        currentDurationToWait = 0.0f;
                }

                actionStartCount++;
            }
            else
            {
                OnQueueCompleted(this);
            }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Drives timed steps only. Overshoot is not carried forward: with a 0.5 s wait and 0.2 s
        /// updates, the step ends at 0.6 s and the next step starts its own timer from 0.
        /// </summary>
        protected override void UpdateGameplay(float elapsedTime)
        {
            if (currentDurationToWait.HasValue)
            {
                durationElapsed += elapsedTime;
                // When an animation step has a duration, this timer and OnCompleted race.
                // Whichever fires first starts the next action.
                if (durationElapsed >= (float)currentDurationToWait && currentDurationToWait.HasValue)
                {
                    StartNextAction();
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Triggered when all actions in the queue have been executed.
        /// </summary>
        /// <param name="animation">The animated character this code is called from.</param>
        protected internal void OnQueueCompleted(AnimatedCharacter animation)
        {
            // Hiding happens before handlers run, so a handler can make the character visible
            // again.
            if (HideOnComplete)
            {
                this.Visible = false;
            }

            if (QueueCompleted != null)
            {
                // Handlers may enqueue new actions. The queue is empty and idle here, so the first
                // new add starts it again.
                QueueCompleted(this, new AnimatedCharacterEventArgs(this));
            }
        }

        /// <summary>
        /// Triggered when the current animation completes.
        /// </summary>
        protected internal override void OnCompleted()
        {
            // NOTE: special case here, actions only play a single iteration. StartNextAction() is executed
            //       immediately after that. If an action is being started from here, skip it because was
            //       just executed.
            int startCount = actionStartCount;
            // Handlers reached through the base call may already start the next action, for
            // example by adding to the queue. Starting again here would skip a queued step.
            base.OnCompleted();

            // Unchanged count means nothing else advanced the queue during completion, so this
            // step is done and the next one starts.
            if (startCount == actionStartCount)
            {
                StartNextAction();
            }
        }

        #endregion
    }
}
