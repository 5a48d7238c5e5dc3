/*
 * Turns a 2D camera's position, rotation and zoom into a view matrix, optionally easing each
 * toward a target with spring-damper motion. Each quantity has a current value, an intended value
 * and a velocity. The direct setters snap current and intended together, while the Intended
 * setters change only the target. When smoothing is on, Update moves each current value toward its
 * target and then rebuilds the transform, so Update must run each frame for setter changes to
 * reach Transform.
 */
namespace Chum2D.Graphics
{
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	
	/// <summary>
	/// A camera class that provide centered zoom, view rotation, and spring-damper smoothing.
	/// </summary>
	public class Camera
	{
		/// <summary>The minimum zoom value</summary>
		private const float minZoomEnforcement = 0.1f;
		/// <summary>The default spring value</summary>
		private const float defaultSpring = 4000.0f;
		/// <summary>The default damping value</summary>
		private const float defaultDamping = 1000.0f;
		/// <summary>The default mass value</summary>
		private const float defaultMass = 50.0f;
		
		/// <summary>The position of the camera</summary>
		private Vector2 position;
		/// <summary>The intended position of the camera</summary>
		private Vector2 intendedPosition;
		/// <summary>The velocity of the position</summary>
		private Vector2 posVelocity;
		
		/// <summary>The rotation of the camera</summary>
		private float rotation;
		/// <summary>The intended rotation of the camera</summary>
		private float intendedRotation;
		/// <summary>The velocity of the rotation</summary>
		private float rotVelocity;
		
		/// <summary>The zoom level of the camera</summary>
		private float zoom;
		/// <summary>The intended zoom level of the camera</summary>
		private float intendedZoom;
		/// <summary>The velocity of the zoom</summary>
		private float zoomVelocity;
		
		/// <summary>The viewport width of the camera</summary>
		private int viewportWidth;
		/// <summary>The viewport height of the camera</summary>
		private int viewportHeight;
		
		/// <summary>The transformation of the camera</summary>
		private Matrix transform;
		
		/// <summary>A value indicating whether to use smoothing</summary>
		private bool useSmoothing;
		/// <summary>The spring coefficient of the movement</summary>
		private float spring;
		/// <summary>The damping coefficient of the movement</summary>
		private float damping;
		/// <summary>The mass of the movement</summary>
		private float mass;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Chum2D.Graphics.Camera"/> class.
		/// </summary>
		/// <param name="width">The viewport width</param>
		/// <param name="height">The viewport height</param>
		public Camera(int width, int height) : this(width, height, false, defaultSpring, defaultDamping, defaultMass)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Chum2D.Graphics.Camera"/> class.
		/// </summary>
		/// <param name="width">The viewport width</param>
		/// <param name="height">The viewport height</param>
		/// <param name="smooth">A value indicating whether the camera should smooth</param>
		public Camera(int width, int height, bool smooth) : this(width, height, smooth, defaultSpring, defaultDamping, defaultMass)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Chum2D.Graphics.Camera"/> class.
		/// </summary>
		/// <param name="width">The viewport width</param>
		/// <param name="height">The viewport height</param>
		/// <param name="smooth">A value indicating whether the camera should smooth</param>
		/// <param name="spring">The spring coefficient to use</param>
		/// <param name="damping">The damping coefficient to use</param>
		/// <param name="mass">The mass of the movement</param>
		public Camera(int width, int height, bool smooth, float spring, float damping, float mass)
		{
			// Current and intended values start equal with zero velocity, so a smoothed Update
			// leaves the camera at rest until a target is changed.
			this.position = Vector2.Zero;
			this.intendedPosition = Vector2.Zero;
			this.posVelocity = Vector2.Zero;
			
			this.rotation = 0.0f;
			this.intendedRotation = 0.0f;
			this.rotVelocity = 0.0f;
			
			this.zoom = 1.0f;
			this.intendedZoom = 1.0f;
			this.zoomVelocity = 0.0f;
			
			this.viewportWidth = width;
			this.viewportHeight = height;
			
			// Transform stays identity, without even the viewport-centre offset, until the first
			// Update runs.
			this.transform = Matrix.Identity;
			
			// The coefficients are stored as given; the shorter constructors pass 4000, 1000 and
			// 50.
			this.useSmoothing = smooth;
			this.spring = spring;
			this.damping = damping;
			this.mass = mass;
		}
		
		/// <summary>
		/// Update the camera.
		/// </summary>
		/// <param name="elapsedTime">The time since last frame</param>
		public virtual void Update(float elapsedTime)
		{
			// With smoothing off, intended values and velocities are never read, so only the
			// direct setters move the camera.
			if (this.useSmoothing)
			{
				// Fields are passed by ref, so each updated value and velocity carries over to the
				// next frame.
				this.SpringApply(ref this.position, this.intendedPosition, elapsedTime, ref this.posVelocity);
				this.SpringApply(ref this.rotation, this.intendedRotation, elapsedTime, ref this.rotVelocity);
				this.SpringApply(ref this.zoom, this.intendedZoom, elapsedTime, ref this.zoomVelocity);
			}
			
			// XNA multiplies row vectors, so these steps apply left to right: shift the camera
			// position to the origin, rotate and scale about it, then move it to the viewport
			// centre. Rotation and zoom therefore pivot on the screen centre. With position
			// (100,50), rotation 0, zoom 2 and an 800x600 viewport, world point (110,50) becomes
			// (10,0), then (20,0), then (420,300).
			this.transform = 
				Matrix.CreateTranslation(new Vector3(-this.Position.X, -this.Position.Y, 0.0f)) *
				Matrix.CreateRotationZ(this.Rotation) *
				Matrix.CreateScale(this.Zoom) *
				Matrix.CreateTranslation(new Vector3(this.ViewportWidth * 0.5f, this.ViewportHeight * 0.5f, 0.0f));
		}
		
		/// <summary>
		/// Apply a spring movement.
		/// </summary>
		/// <param name="pos">The current position</param>
		/// <param name="intendedPos">The intended position</param>
		/// <param name="elapsedTime">The time elapsed since last frame</param>
		/// <param name="velocity">The velocity of the position</param>
		private void SpringApply(ref Vector2 pos, Vector2 intendedPos, float elapsedTime, ref Vector2 velocity)
		{
			// An exact match skips the step, and the stored velocity is kept as it is.
			if (pos == intendedPos)
			{
				return;
			}
			
			// Delta is measured from the target, so the spring force pulls the value back toward
			// it and damping opposes the current velocity.
			Vector2 delta = pos - intendedPos;
			Vector2 acceleration = -this.spring * delta - this.damping * velocity;
			Vector2 a = acceleration / this.mass;
			// Velocity is updated first and the new velocity then moves the position
			// (semi-implicit Euler). With the defaults, value 0, target 1, velocity 0 and dt 0.01:
			// acceleration is 4000, a is 80, velocity becomes 0.8 and the value becomes 0.008. For
			// the defaults, damping exceeds 2·√(spring·mass) ≈ 894, so the continuous motion
			// approaches the target without overshooting.
			velocity += a * elapsedTime;
			pos += velocity * elapsedTime;
		}
		
		/// <summary>
		/// Apply a spring movement.
		/// </summary>
		/// <param name="value">The current value</param>
		/// <param name="intendedValue">The intended value</param>
		/// <param name="elapsedTime">The time elapsed since last frame</param>
		/// <param name="velocity">The velocity of the value</param>
		private void SpringApply(ref float value, float intendedValue, float elapsedTime, ref float velocity)
		{
			if (value == intendedValue)
			{
				return;
			}
			
			// Rotation is eased as a plain number with no wrapping, so a target of 0 from near 2π
			// turns through the whole difference.
			float delta = value - intendedValue;
			float acceleration = -this.spring * delta - this.damping * velocity;
			float a = acceleration / this.mass;
			velocity += a * elapsedTime;
			value += velocity * elapsedTime;
		}
		
		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		/// <value>
		/// The position
		/// </value>
		public Vector2 Position
		{
			get
			{
				return this.position;
			}
			set
			{
				// Setting both values leaves nothing to ease, so the camera jumps to the new
				// position.
				this.position = value;
				this.intendedPosition = value;
			}
		}
		
		/// <summary>
		/// Sets the intended position.
		/// </summary>
		/// <value>
		/// The intended position
		/// </value>
		public Vector2 IntendedPosition
		{
			set
			{
				// The current position reaches this target only over smoothed Updates.
				this.intendedPosition = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the rotation.
		/// </summary>
		/// <value>
		/// The rotation
		/// </value>
		public float Rotation
		{
			get
			{
				return this.rotation;
			}
			set
			{
				// Snaps the rotation in the same way Position snaps the position.
				this.rotation = value;
				this.intendedRotation = value;
			}
		}
		
		/// <summary>
		/// Sets the intended rotation.
		/// </summary>
		/// <value>
		/// The intended rotation
		/// </value>
		public float IntendedRotation
		{
			set
			{
				this.intendedRotation = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the zoom level.
		/// </summary>
		/// <value>
		/// The zoom level
		/// </value>
		public float Zoom
		{
			get
			{
				return this.zoom;
			}
			set
			{
				// The clamp runs before the copy, so neither the current nor the intended zoom is
				// set below 0.1.
				this.zoom = value;
				if (this.zoom < minZoomEnforcement)
				{
					this.zoom = minZoomEnforcement;
				}
				
				this.intendedZoom = this.zoom;
			}
		}
		
		/// <summary>
		/// Sets the intended zoom level.
		/// </summary>
		/// <value>
		/// The intended zoom level
		/// </value>
		public float IntendedZoom
		{
			set
			{
				// Only the target is clamped, so the current zoom is whatever the spring
				// integration produces.
				this.intendedZoom = value;
				if (this.intendedZoom < minZoomEnforcement)
				{
					this.intendedZoom = minZoomEnforcement;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the spring coefficient.
		/// </summary>
		/// <value>
		/// The spring coefficient
		/// </value>
		public float Spring
		{
			get
			{
				return this.spring;
			}
			set
			{
				// A new coefficient takes effect on the next smoothed Update, and the existing
				// velocities are kept.
				this.spring = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the damping coefficient.
		/// </summary>
		/// <value>
		/// The damping coefficient
		/// </value>
		public float Damping
		{
			get
			{
				return this.damping;
			}
			set
			{
				this.damping = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the mass of the movement.
		/// </summary>
		/// <value>
		/// The mass of the movement
		/// </value>
		public float Mass
		{
			get
			{
				return this.mass;
			}
			set
			{
				this.mass = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the width of the viewport.
		/// </summary>
		/// <value>
		/// The width of the viewport
		/// </value>
		protected int ViewportWidth
		{
			get
			{
				return this.viewportWidth;
			}
			set
			{
				// Viewport size only sets the final centring translation, which is applied at the
				// next Update.
				this.viewportWidth = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the height of the viewport.
		/// </summary>
		/// <value>
		/// The height of the viewport
		/// </value>
		protected int ViewportHeight
		{
			get
			{
				return this.viewportHeight;
			}
			set
			{
				this.viewportHeight = value;
			}
		}
		
		/// <summary>
		/// Gets the transformation of the camera.
		/// </summary>
		/// <value>
		/// The transformation of the camera
		/// </value>
		public Matrix Transform
		{
			get
			{
				// Returns the matrix built by the last Update, so it does not reflect setter
				// changes made since then.
				return this.transform;
			}
		}
	}
}
