/*
 * Groups several frame animations for one character and shows only one at a time as its animated
 * child. Each AnimationInfo becomes an AnimatedSpriteImage created with no parent, and
 * ChangeAnimation swaps which one is in Children, pausing the old one and optionally playing the
 * new one. Update runs the UpdateGameplay hook and then advances only the current animation.
 * Events from every image go through handlers that pass them on as the character's own events, but
 * only when the sender is the current animation.
 */
using System;
using System.Collections.Generic;
using Chum2D.Data;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;
using Microsoft.Xna.Framework.Content;

namespace Chum2D.Graphics.Animation
{
	public class AnimatedCharacter : Sprite
	{
		#region Member Variables
		/// <summary>
		/// One entry per AnimationInfo, in input order; the list index is the animation state
		/// number that every public method takes.
		/// </summary>
		List<AnimatedSpriteImage> animations;
		/// <summary>
		/// Index into animations of the animation being shown. It starts at 0, and
		/// SetupAnimationList relies on that.
		/// </summary>
		int currentAnimationState;
		#endregion
		#region Constructors & Destructors
		public AnimatedCharacter (ContentManager content, Sprite parent, 
		                          string filename)
		{
			AnimationInfo[] info = content.Load<AnimationInfo[]> (filename);
			SetupAnimationList (content, parent, info);
		}
		
		public AnimatedCharacter (ContentManager content, Sprite parent, 
		                          AnimationInfo[] info)
		{
			SetupAnimationList (content, parent, info);
		}
		
		/// <summary>
		/// Finalizer: detaches the completion, loop and frame handlers, then removes the character
		/// from its parent and the current image from its own children. The -= with new delegate
		/// instances still works because delegates compare equal by target and method.
		/// </summary>
		~AnimatedCharacter ()
		{
			foreach (AnimatedSpriteImage animation in animations) {
				animation.Completed -= 
					new EventHandler<AnimatedSpriteImageEventArgs> (AnimationCompleted);
				animation.Looped -= 
					new EventHandler<AnimatedSpriteImageEventArgs> (AnimationLooped);
				animation.FrameAdvanced -= 
					new EventHandler<AnimatedSpriteImageEventArgs> (AnimationFrameAdvanced);
			}
			Parent.Children.Remove (this);
			Children.Remove (animations [CurrentAnimationState]);
		}

		void SetupAnimationList (ContentManager content, Sprite parent, 
		                         AnimationInfo[] info)
		{
			Parent = parent;
			Touchability = TouchType.Touchable;
			animations = new List<AnimatedSpriteImage> ();
			AnimatedSpriteImage animation;
			// Images get a null parent, so none is attached when it is created; only the one
			// ChangeAnimation picks becomes a child. info needs at least one entry for the
			// ChangeAnimation(0) call below.
			foreach (AnimationInfo i in info) {
				animation = new AnimatedSpriteImage (content, null, i);
				animation.Completed += AnimationCompleted;
				animation.Looped += AnimationLooped;
				animation.FrameAdvanced += AnimationFrameAdvanced;
				animation.Selected += AnimationSelected;
				animation.Released += AnimationReleased;
				animations.Add (animation);
			}
			// currentAnimationState is still 0 here, so this removes and pauses image 0 (not yet a
			// child), then adds it and plays it.
			ChangeAnimation (0);
			Parent.Children.Add (this);
		}
		#endregion
		#region Animation Handling
		public void ChangeAnimation (int animationState)
		{
			ChangeAnimation (animationState, true);
		}

		/// <summary>
		/// animationState must be a valid index. The old image is paused, not stopped, so its
		/// elapsed time is kept. Switching back to it with startNewAnim true therefore resumes
		/// mid-animation rather than from the start.
		/// </summary>
		public void ChangeAnimation (int animationState, bool startNewAnim)
		{
			Children.Remove (animations [CurrentAnimationState]);
			animations [CurrentAnimationState].Pause ();
			currentAnimationState = animationState;
			Children.Add (animations [CurrentAnimationState]);
			if (startNewAnim) {
				animations [CurrentAnimationState].Play ();
			} else {
				animations [CurrentAnimationState].Pause ();
			}
		}

		public void PlayAnimation (int animationState)
		{
			// Keeps the loop type the target animation already has.
			PlayAnimation (animationState, animations [animationState].Loop);
		}
		
		/// <summary>
		/// Switches with startNewAnim false so nothing plays until the loop type is set. Restart
		/// then zeroes the elapsed time and plays, so the animation begins from the start under the
		/// new loop type.
		/// </summary>
		public virtual void PlayAnimation (int animationState, LoopType loopType)
		{
			ChangeAnimation (animationState, false);
			animations [CurrentAnimationState].Loop = loopType;
			animations [CurrentAnimationState].Restart ();
		}
		
		public void StopAnimation ()
		{
			animations [CurrentAnimationState].Stop ();
		}
		
		public void PauseAnimation ()
		{
			animations [CurrentAnimationState].Pause ();
		}

		public int GetAnimationFrameCount (int animationState)
		{
			return animations [animationState].FrameCount;
		}
		
		public int CurrentAnimationFrame {
			get {
				return animations [CurrentAnimationState].CurrentFrame;
			}
			// Takes effect only while the current image is not enabled, because its CurrentFrame
			// setter ignores writes during playback. For Backward the value counts in playback
			// order: with 4 frames, a value of 1 becomes index 2.
			set {
				if (animations [CurrentAnimationState].Loop == LoopType.Backward) {
					animations [CurrentAnimationState].CurrentFrame = 
						animations [CurrentAnimationState].FrameCount - 1 - value;
				} else {
					animations [CurrentAnimationState].CurrentFrame = value;
				}
			}
		}
		
		public void RestartAnimation ()
		{
			animations [CurrentAnimationState].Restart ();
		}
		
		public bool CurrentAnimationPlaying {
			get {
				return animations [CurrentAnimationState].Playing;
			}
		}

		public int CurrentAnimationState {
			get {
				return currentAnimationState;
			}
		}

		public string CurrentAnimationName {
			get {
				return animations [CurrentAnimationState].AnimationName;
			}
		}
		
		public int NumberOfAnimationStates {
			get {
				return animations.Count;
			}
		}
		#endregion
		#region Event Handling
		public event EventHandler<AnimatedCharacterEventArgs> Completed;

		public event EventHandler<AnimatedCharacterEventArgs> Looped;

		public event EventHandler<AnimatedCharacterEventArgs> FrameAdvanced;

		public event EventHandler<AnimatedCharacterEventArgs> Selected;

		public event EventHandler<AnimatedCharacterEventArgs> Released;

		public event EventHandler<AnimatedCharacterEventArgs> Dropped;
		
		protected internal virtual void OnCompleted ()
		{
			if (Completed != null) {
				Completed (this, new AnimatedCharacterEventArgs (this));
			}
		}
		
		protected internal virtual void OnLooped ()
		{
			if (Looped != null) {
				Looped (this, new AnimatedCharacterEventArgs (this));
			}
		}
		
		protected internal virtual void OnFrameAdvanced ()
		{
			if (FrameAdvanced != null) {
				FrameAdvanced (this, new AnimatedCharacterEventArgs (this));
			}
		}
		
		public override void OnSelected ()
		{
			if (Selected != null) {
				Selected (this, new AnimatedCharacterEventArgs (this));
			}
		}

		public override void OnReleased ()
		{
			if (Released != null) {
				Released (this, new AnimatedCharacterEventArgs (this));
			}
		}

		public override void OnDropped ()
		{
			if (Dropped != null) {
				Dropped (this, new AnimatedCharacterEventArgs (this));
			}
		}
		#endregion
		
		/// <summary>
		/// The gameplay hook runs first, so an animation change made there is advanced in the same
		/// tick.
		/// </summary>
		public void Update (float elapsedTime)
		{
			UpdateGameplay (elapsedTime);
			animations [CurrentAnimationState].Update (elapsedTime);
		}
		
		protected virtual void UpdateGameplay (float elapsedTime)
		{
		}
		
		/// <summary>
		/// Each of these handlers ignores events from images other than the current one and
		/// re-raises the rest with the character as sender.
		/// </summary>
		protected virtual void AnimationCompleted (object sender,
		                                           AnimatedSpriteImageEventArgs e)
		{
			if (animations [CurrentAnimationState] == e.Animation) {
				OnCompleted ();
			}
		}
		
		protected virtual void AnimationLooped (object sender,
		                                        AnimatedSpriteImageEventArgs e)
		{
			if (animations [CurrentAnimationState] == e.Animation) {
				OnLooped ();
			}
		}
		
		protected virtual void AnimationFrameAdvanced (object sender,
		                                               AnimatedSpriteImageEventArgs e)
		{
			if (animations [CurrentAnimationState] == e.Animation) {
				OnFrameAdvanced ();
			}
		}
		
		protected virtual void AnimationSelected (object sender, 
		                                          AnimatedSpriteImageEventArgs e)
		{
			if (animations [CurrentAnimationState] == e.Animation) {
				OnSelected ();
			}
		}

		protected virtual void AnimationReleased (object sender,
		                                          AnimatedSpriteImageEventArgs e)
		{
			if (animations [CurrentAnimationState] == e.Animation) {
				OnReleased ();
			}
		}
	}
}
