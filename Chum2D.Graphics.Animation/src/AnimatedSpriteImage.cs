/*
 * Plays one frame animation by turning accumulated time into a frame index. Frames come either
 * from regions of a sprite sheet or from a list of texture asset names, and are held as Images;
 * the shown Image is swapped whenever the index changes. Update adds elapsed time only while
 * Enabled, lets the current LoopType map that time to a frame, and raises FrameAdvanced through
 * AdvanceFrames when the index differs from the previous tick. Play, Pause, Stop and Restart only
 * toggle Enabled and reset the elapsed time. FramesPerSecond derives the per-frame and
 * whole-animation durations from the frame count.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Chum2D.Data;
using Chum2D.Graphics;
using Chum2D.Graphics.Animation;

namespace Chum2D.Graphics.Animation
{
	public class AnimatedSpriteImage : SpriteImage
	{
		#region Member Variables
		/// <summary>
		/// Frame index from before the latest Update, compared afterwards to detect a change.
		/// </summary>
		int lastFrame;
		int currentFrame;
		AnimationInfo animationInfo;
		float fps;
		SpriteSheet spriteSheet;
		string animationName;
		List<Image> animationImages;
		#endregion
		#region Constructors and Destructors
		/// <summary>
		/// The string overloads load the AnimationInfo through the content manager; the overloads
		/// taking drawOrder pass it to the base class.
		/// </summary>
		public AnimatedSpriteImage (ContentManager content, Sprite parent, 
		                            string info)
		{
			this.animationInfo = content.Load<AnimationInfo> (info);
			LoadSpriteImage (content, parent, animationInfo);
		}
		
		public AnimatedSpriteImage (ContentManager content, Sprite parent, 
		                            string info, uint drawOrder) :
			base(drawOrder)
		{
			this.animationInfo = content.Load<AnimationInfo> (info);
			LoadSpriteImage (content, parent, animationInfo);
		}

		public AnimatedSpriteImage (ContentManager content, Sprite parent,
		                            AnimationInfo info)
		{
			LoadSpriteImage (content, parent, info);
		}

		public AnimatedSpriteImage (ContentManager content, Sprite parent,
		                            AnimationInfo info, uint drawOrder) :
			base(drawOrder)
		{
			LoadSpriteImage (content, parent, info);
		}
		
		~AnimatedSpriteImage ()
		{
			if (Parent != null) {
				Parent.Children.Remove (this);
			}
		}

		void LoadSpriteImage (ContentManager content, Sprite parent,
		                      AnimationInfo info)
		{
			// Sprite sheet path: one Image per sheet region, keeping the crop offset and pre-crop
			// size for trimmed sprites. Otherwise AnimFile names a string array of texture assets,
			// and each texture is used whole.
			if (info.UseSpriteSheet) {
				spriteSheet = content.Load<SpriteSheet> (info.AnimFile);
				animationImages = new List<Image> ();
				for (int i = 0; i < spriteSheet.NumberOfSprites; i++) {
					animationImages.Add
						(new Image (spriteSheet.Texture,
						            spriteSheet.SourceRectangle (i), info.RegPoint,
						            info.FlipMode, spriteSheet.CropOffset (i),
						            spriteSheet.PreCropSize (i)));
				}
			} else {
				string[] fileNames =
					content.Load<string[]> (info.AnimFile);
				animationImages = new List<Image> ();
				foreach (string s in fileNames) {
					Texture2D t = content.Load<Texture2D> (s);
					animationImages.Add (new Image (t, new Rectangle (0, 0, t.Width,
					                                                  t.Height),
					                                info.RegPoint, info.FlipMode));
				}
			}
			// Starts disabled, so nothing advances until Play or OnAdded. FramesPerSecond must be
			// set after the image list is filled, because it reads FrameCount.
			Enabled = false;
			FramesPerSecond = info.FPS;
			Loop = info.Loop;
			currentFrame = 0;
			this.Position = info.InitialPos;
			this.animationName = info.AnimFile;

			Touchability = info.Touchability;
			Parent = parent;
			if (Parent != null) {
				Parent.Children.Add (this);
			}
			
			// Shows frame 0. An empty frame list makes this index throw.
			Image = animationImages [CurrentFrame];
		}
		#endregion
		#region Event Handling
		public event EventHandler<AnimatedSpriteImageEventArgs> Completed;

		public event EventHandler<AnimatedSpriteImageEventArgs> Looped;

		public event EventHandler<AnimatedSpriteImageEventArgs> FrameAdvanced;

		public event EventHandler<AnimatedSpriteImageEventArgs> Selected;

		public event EventHandler<AnimatedSpriteImageEventArgs> Released;

		public event EventHandler<AnimatedSpriteImageEventArgs> Dropped;
		
		protected internal void OnCompleted (AnimatedSpriteImage animation)
		{
			if (Completed != null) {
				Completed (this, new AnimatedSpriteImageEventArgs (this));
			}
		}

		protected internal void OnLooped (AnimatedSpriteImage animation)
		{
			if (Looped != null) {
				Looped (this, new AnimatedSpriteImageEventArgs (this));
			}
		}
		
		protected internal void OnFrameAdvanced (AnimatedSpriteImage animation)
		{
			if (FrameAdvanced != null) {
				FrameAdvanced (this, new AnimatedSpriteImageEventArgs (this));
			}
		}
		
		/// <summary>
		/// Being attached starts playback and being detached pauses it, keeping the elapsed time so
		/// playback resumes where it stopped.
		/// </summary>
		public override void OnAdded ()
		{
			Play ();
		}

		public override void OnRemoved ()
		{
			Pause ();
		}
		
		public override void OnSelected ()
		{
			if (Selected != null) {
				Selected (this, new AnimatedSpriteImageEventArgs (this));
			}
		}

		public override void OnReleased ()
		{
			if (Released != null) {
				Released (this, new AnimatedSpriteImageEventArgs (this));
			}
		}

		public override void OnDropped ()
		{
			if (Dropped != null) {
				Dropped (this, new AnimatedSpriteImageEventArgs (this));
			}
		}
		#endregion
		#region Animation logic
		public void Play ()
		{
			Enabled = true;
		}

		public void Pause ()
		{
			Enabled = false;
		}

		/// <summary>
		/// Resets the time but not currentFrame, which the next Update recomputes.
		/// </summary>
		public void Stop ()
		{
			Enabled = false;
			ElapsedAnimationTime = 0.0f;
		}

		public void Restart ()
		{
			Stop ();
			Play ();
		}
		
		/// <summary>
		/// FrameAdvanced fires once per change of frame index, not once per tick; a tick that stays
		/// on the same frame raises nothing.
		/// </summary>
		public void Update (float elapsedTime)
		{
			if (Enabled) {
				lastFrame = CurrentFrame;
				ElapsedAnimationTime += elapsedTime;
				switch (Loop) {
				case LoopType.Forward: AdvanceAnimationForward ();
					break;
				case LoopType.Backward: AdvanceAnimationBackward ();
					break;
				case LoopType.PingPong: AdvanceAnimationPingPong ();
					break;
				case LoopType.Loop: AdvanceAnimationLoop ();
					break;
				}
				if (CurrentFrame != LastFrame) {
					AdvanceFrames ();
				}
			}
		}
		
		void AdvanceFrames ()
		{
			// Guards the end cases. Forward can compute index FrameCount at the clamped end time,
			// and Backward and PingPong compute -1 there, so those ticks keep the previous image
			// and raise no event.
			if (CurrentFrame >= 0 && CurrentFrame < FrameCount) {
				Image = animationImages [CurrentFrame];
				OnFrameAdvanced (this);
			}
		}
		
		void AdvanceAnimationForward ()
		{
			if (ElapsedAnimationTime > EntireAnimationTime) {
				ElapsedAnimationTime = EntireAnimationTime;
				Enabled = false;
				OnCompleted (this);
			}
			currentFrame = (int)(ElapsedAnimationTime / SingleAnimationFrameTime);
		}

		void AdvanceAnimationBackward ()
		{
			if (ElapsedAnimationTime > EntireAnimationTime) {
				ElapsedAnimationTime = EntireAnimationTime;
				Enabled = false;
				OnCompleted (this);
			}
			// Example: with 4 frames at 10 fps, 0.15 s gives 4 - 1 - 1 = 2, and the index counts
			// down from 3 to 0.
			currentFrame = FrameCount - 1 - (int)(ElapsedAnimationTime / SingleAnimationFrameTime);
		}
		
		/// <summary>
		/// Plays forward over the first EntireAnimationTime and backward over the second. Example:
		/// with 4 frames at 10 fps, 0.55 s is past 0.4, so the index is 4 - 1 - (int)(0.15 / 0.1) =
		/// 2.
		/// </summary>
		void AdvanceAnimationPingPong ()
		{
			if (ElapsedAnimationTime > EntireAnimationTime * 2.0f) {
				ElapsedAnimationTime = EntireAnimationTime * 2.0f;
				Enabled = false;
				OnCompleted (this);
			}
			if (ElapsedAnimationTime > EntireAnimationTime) {
				currentFrame = FrameCount - 1 -
					(int)((ElapsedAnimationTime - EntireAnimationTime)	/ 
					      SingleAnimationFrameTime);
				return;
			}
			currentFrame = (int)(ElapsedAnimationTime / SingleAnimationFrameTime);
		}

		/// <summary>
		/// Subtracts whole cycles and raises Looped once per cycle, so a long tick still lands in
		/// range. Example: with 4 frames at 10 fps, 0.95 s gives two Looped events, leaves 0.15 s
		/// and shows frame 1.
		/// </summary>
		void AdvanceAnimationLoop ()
		{
			while (ElapsedAnimationTime > EntireAnimationTime) {
				ElapsedAnimationTime -= EntireAnimationTime;
				OnLooped (this);
			}
			currentFrame = (int)(ElapsedAnimationTime / SingleAnimationFrameTime);
		}
				
		/// <summary>
		/// False when disabled, and also when the elapsed time is past the end in the one-shot
		/// modes; Loop mode has no end.
		/// </summary>
		public bool Playing {
			get {
				if (Enabled) {
					if (Loop == LoopType.PingPong) {
						if (ElapsedAnimationTime > EntireAnimationTime * 2.0f) {
							return false;
						}
					} else if (Loop == LoopType.Forward || 
					           Loop == LoopType.Backward) {
						if (ElapsedAnimationTime > EntireAnimationTime) {
							return false;
						}
					}
					return true;
				}
				return false;
			}
		}
		#endregion
		#region Properties
		/// <summary>
		/// Set by FramesPerSecond: 10 fps gives 0.1 s per frame, and with 4 frames the whole
		/// animation takes 0.4 s.
		/// </summary>
		float SingleAnimationFrameTime {
			get;
			set;
		}

		float EntireAnimationTime {
			get;
			set;
		}

		/// <summary>
		/// Seconds into the animation. Stop resets it, and the advance methods wrap or clamp it.
		/// </summary>
		float ElapsedAnimationTime {
			get;
			set;
		}

		protected bool Enabled {
			get;
			set;
		}

		public float FramesPerSecond {
			get {
				return fps;
			}
			set {
				fps = value;
				SingleAnimationFrameTime = 1.0f / fps;
				EntireAnimationTime = SingleAnimationFrameTime * FrameCount;
			}
		}
		
		public LoopType Loop {
			get;
			set;
		}
		
		public int FrameCount {
			get {
				return animationImages.Count;
			}
		}
		
		public string AnimationName {
			get {
				return animationName;
			}
		}

		/// <summary>
		/// Writes apply only while the image is not enabled, and they go through AdvanceFrames, so
		/// an out-of-range value is stored but leaves the shown Image unchanged.
		/// </summary>
		public int CurrentFrame {
			get {
				return currentFrame;
			}
			set {
				if (!Enabled) {
					currentFrame = value;
					AdvanceFrames ();
				}
			}
		}
		
		public int LastFrame {
			get {
				return lastFrame;
			}
		}
		#endregion
	}
}
