/*
 * A flow panel that keeps its child controls in step with a bindable list of option blocks, and
 * raises one event when any of them is clicked. Each change to Items raises ListChanged, which
 * goes through OnReflectItemsChanged and InvokeAction to RecalcLayout. RecalcLayout drops children
 * no longer in the list, adds new ones with a click handler, and orders the children to match the
 * list. BeginUpdate and EndUpdate nest through a counter that unhooks the list handler until the
 * outermost EndUpdate, which then lays the panel out once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;

namespace GaldaVel.Controls
{
    /// <summary>
    /// A container for <see cref="SUOptionBlock"/>.
    /// </summary>
    public class SUOptionBlockList : FlowLayoutPanel
    {
        private Common.Scheme._OptionBlockList _scheme;
        private SUOptionBlockCollection _items;

        public SUOptionBlockList()
        {
            SetScheme(Common.Scheme.OptionBlockList);
            _items = new SUOptionBlockCollection();
            _items.ListChanged += _items_ListChanged;
        }

        #region Stripped Designer Properties..
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new Color BackColor
        {
            get { return base.BackColor; }
            // The value is ignored, so the color comes only from the scheme, which SetScheme
            // writes through base.BackColor.
            set { }
        }

        /// <summary>
        /// Prevents the backcolor property from being serialized.
        /// </summary>
        public bool ShouldSerializeBackColor()
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Gets the option block items.
        /// </summary>
        public SUOptionBlockCollection Items
        {
            get { return _items; }
        }

        internal void SetScheme(Common.Scheme._OptionBlockList scheme)
        {
            _scheme = scheme;
            base.BackColor = _scheme.BackColor;
            Padding = new Padding(_scheme.Padding);
        }

        protected virtual void OnReflectItemsChanged()
        {
            this.InvokeAction(() =>
                {
                    this.RecalcLayout();
                });
        }

        private int _beginUpdate;

        /// <summary>
        /// Suspends the layout refresh while the <see cref="Items"/> are updated.
        /// </summary>
        public void BeginUpdate()
        {
            // Only the first of nested calls unhooks the handler. For example, two calls take the
            // count from 0 to 1 to 2, and the handler is unhooked once.
            if (Interlocked.Increment(ref _beginUpdate) == 1)
                _items.ListChanged -= _items_ListChanged;
        }

        /// <summary>
        /// Resumes the layout refresh suspended by <see cref="BeginUpdate"/> and recalculates the layout.
        /// </summary>
        public void EndUpdate()
        {
            // Only the call that brings the count back to zero rehooks the handler. Edits made in
            // between raised no layout events, so a single RecalcLayout catches up on all of them.
            if (Interlocked.Decrement(ref _beginUpdate) == 0)
            {
                this._items.ListChanged += this._items_ListChanged;
                this.InvokeAction(() => this.RecalcLayout());
            }
        }

        public void RecalcLayout()
        {
            // Removals are gathered first because removing from Controls while enumerating it
            // would break the loop. The cast also means every child is expected to be an
            // SUOptionBlock.
            var ctrlsToRemove = new List<SUOptionBlock>();
            foreach (SUOptionBlock ctrl in Controls)
                if (!_items.Contains(ctrl))
                    ctrlsToRemove.Add(ctrl);
            foreach (SUOptionBlock ctrl in ctrlsToRemove)
            {
                // Unhooking stops a block that has left the list from still raising OptionClicked.
                ctrl.Click -= (_option_Click);
                Controls.Remove(ctrl);
            }

            foreach (SUOptionBlock ctrl in _items)
            {
                // This check keeps a block that is already shown from getting a second click
                // handler.
                if (!Controls.Contains(ctrl))
                {
                    ctrl.Click += _option_Click;
                    Controls.Add(ctrl);
                }
            }

            // FlowLayoutPanel lays out children in child-index order, so this makes the visual
            // order follow Items.
            int index = 0;
            foreach (var block in _items)
                Controls.SetChildIndex(block, index++);
        }

        #region OptionClicked event...
        
        public event OptionClickedEventHandler OptionClicked;
        protected virtual void OnOptionClicked(OptionClickedEventArgs e)
        {
            if (OptionClicked != null)
                OptionClicked(this, e);
        }
        private void _option_Click(object sender, EventArgs e)
        {
            // Here sender is always the clicked block, since RecalcLayout attaches this handler
            // only to blocks.
            OnOptionClicked(new OptionClickedEventArgs((SUOptionBlock)sender));
        }

        #endregion

        private void _items_ListChanged(object sender, ListChangedEventArgs e)
        {
            OnReflectItemsChanged();
        }
    }

    public class OptionClickedEventArgs : EventArgs
    {
        public OptionClickedEventArgs(SUOptionBlock option)
        {
            Option = option;
        }

        public SUOptionBlock Option { get; private set; }
    }
}
