/*
 * A child list for one Sprite. It sets each item's Parent to that sprite on insert or replace and
 * clears it on remove or clear. It calls OnAdded or OnRemoved after each change.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Chum2D.Graphics
{
    public class SpriteCollection : Collection<Sprite>
    {
        private Sprite mParent;

        internal SpriteCollection(Sprite parent)
        {
            mParent = parent;
        }

        protected override void ClearItems()
        {
            // Snapshot first, because base.ClearItems empties Items before the removed sprites are
            // visited.
            var items = Items.ToArray();
            base.ClearItems();

            foreach (var item in items)
            {
                item.Parent = null;
                item.OnRemoved();
            }
        }

        protected override void InsertItem(int index, Sprite item)
        {
            base.InsertItem(index, item);
            item.Parent = mParent;
            item.OnAdded();
        }

        protected override void RemoveItem(int index)
        {
            Sprite item = Items[index];
            base.RemoveItem(index);
            item.Parent = null;
            item.OnRemoved();
        }

        protected override void SetItem(int index, Sprite item)
        {
            Sprite oldItem = null;

            // An out-of-range index skips the lookup, so base.SetItem raises its own exception.
            if (index >= 0 && index < Count)
                oldItem = Items[index];

            base.SetItem(index, item);

            if (oldItem != null)
            {
                oldItem.Parent = null;
                oldItem.OnRemoved();
            }

            // A null item can be stored. No hook runs for it.
            if (item != null)
            {
                item.Parent = mParent;
                item.OnAdded();
            }
        }
    }
}
