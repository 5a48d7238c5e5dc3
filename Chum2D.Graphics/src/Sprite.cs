/*
 * A node in a tree of sprites that can be drawn and picked. Draw and Pick recurse from a root. At
 * each node they multiply the local transform (scale, then rotation, then translation) by the
 * parent's transform and pass the result down. Subclasses give real output and hit tests through
 * DrawCore and PickCore. Children is a SpriteCollection, which keeps each child's Parent in step
 * and calls OnAdded and OnRemoved.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chum2D.Data;

namespace Chum2D.Graphics
{
	public class Sprite
	{
		public Sprite()
				: this(0)
		{
		}

		public Sprite(uint drawOrder)
		{
			Initialize(drawOrder);
		}

		public Sprite(Sprite parent)
				: this()
		{
			// Adding through Children also makes the collection set Parent again and call OnAdded.
			Parent = parent;
			if (Parent != null)
				Parent.Children.Add(this);
		}

		public Sprite(Sprite parent, uint drawOrder)
				: this(drawOrder)
		{
			Parent = parent;
			if (Parent != null)
				Parent.Children.Add(this);
		}

		/// <summary>
		/// Shared by every constructor, so Children is never null after construction.
		/// </summary>
		private void Initialize(uint drawOrder)
		{
			Scale = new Vector2(1, 1);
			Color = Color.White;
			Visible = true;
            Opacity = 1f;
			Children = new SpriteCollection(this);
			Touchability = TouchType.PassThrough;
            DrawOrder = drawOrder;
		}

			public Vector2 Position { get; set; }
			public float Rotation { get; set; }

			public Vector2 Scale { get; set; }

			public bool Visible { get; set; }

			/// <summary>
			/// The default, PassThrough, makes Pick skip this sprite and its whole subtree unless
			/// testAnyVisible is set.
			/// </summary>
			public TouchType Touchability { get; set; }

			public float Opacity { get; set; }

			public Color Color { get; set; }

			/// <summary>
			/// Children are drawn in ascending DrawOrder. OrderBy is stable, so equal values keep
			/// insertion order.
			/// </summary>
			public uint DrawOrder { get; set;  }

			public Sprite Parent { get; set; }

			public SpriteCollection Children { get; private set; }

		public virtual void OnAdded()
		{
		}

		public virtual void OnRemoved()
		{
		}

		public virtual void OnSelected()
		{
		}

		public virtual void OnReleased()
		{
		}

		public virtual void OnDropped()
		{
		}

		/// <summary>
		/// An invisible sprite hides its entire subtree.
		/// </summary>
		public void Draw(Renderer context, Color parentColor, ref Matrix parentTransform)
		{
			if (!Visible)
				return;

			Matrix local;
			GetLocalTransform(out local);

			Matrix @global;
			// XNA uses row vectors, so local times parent applies the local transform first.
			Matrix.Multiply(ref local, ref parentTransform, out @global);

            // Tint is multiplied per channel down the tree. Opacity scales all four channels, so
            // parent White, own White and Opacity 0.5 give (0.5, 0.5, 0.5, 0.5).
            var effectiveColor = new Color(parentColor.ToVector4() * Color.ToVector4() * new Vector4(Opacity, Opacity, Opacity, Opacity));
				this.DrawCore(context, effectiveColor, ref @global);

			foreach (var child in Children.OrderBy(x => x.DrawOrder))			
                child.Draw(context, effectiveColor, ref @global);
        }

		/// <summary>
		/// Nothing is tested unless spritePicked is null on entry. The result is true once this
		/// sprite or a descendant reports a hit.
		/// </summary>
		public bool Pick(Vector2 pickPosition, ref Matrix parentTransform, ref Sprite spritePicked, bool testAnyVisible)
		{
			bool result = false;

			if (Visible && spritePicked == null)
			{
                if (testAnyVisible || Touchability == TouchType.Touchable || Touchability == TouchType.TouchWithoutDrop)
                {
                    Matrix local;
                    GetLocalTransform(out local);

                    Matrix @global;
                    Matrix.Multiply(ref local, ref parentTransform, out @global);

                    // This sprite is tested before its children, and a hit here means no child is
                    // tried.
                    result = PickCore(pickPosition, ref @global, ref spritePicked);

                    // Children are tested from last drawn to first, so the one drawn on top wins:
                    // a higher DrawOrder, then among equals the later-added one.
                    var drawn = Children.OrderBy(x => x.DrawOrder).ToList();
                    for (int i = 0; i < drawn.Count && !result; i++)
                    {
                        var index = (drawn.Count - 1) - i;
                        result = drawn[index].Pick(pickPosition, ref @global, ref spritePicked, testAnyVisible);
                    }
                }
			}

			return result;
		}

		protected virtual void DrawCore(Renderer context, Color effectiveColor, ref Matrix @global)
		{
		}

		protected virtual bool PickCore(Vector2 pickPosition, ref Matrix @global, ref Sprite spritePicked)
		{
			return false;
		}

		/// <summary>
		/// Scale, then rotation about the local origin, then translation by Position.
		/// </summary>
		protected virtual void GetLocalTransform(out Matrix local)
		{
			Matrix rotation;
			Matrix.CreateRotationZ(Rotation, out rotation);

			Matrix scale;
			Matrix.CreateScale(Scale.X, Scale.Y, 1f, out scale);

			Matrix translation;
			Matrix.CreateTranslation(Position.X, Position.Y, 0, out translation);

			Matrix temp;

			Matrix.Multiply(ref scale, ref rotation, out temp);
			Matrix.Multiply(ref temp, ref translation, out local);
		}
	}
}
