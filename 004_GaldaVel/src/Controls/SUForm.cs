/*
 * Hosts sliding panels that animate in from one edge of the client area and out again, and keeps a
 * list of the panels currently shown. Show parks a panel just outside its edge, adds it as a child
 * if needed and runs a 250 ms linear transition to its final position. Hide asks every panel
 * through BeforeHide before any of them moves, then slides them out in 125 ms. Panels flagged
 * CanAutoHide are hidden when another panel is shown, when the form closes and when the user
 * clicks outside them. PreFilterMessage sees those clicks because the form registers itself as an
 * application message filter until it is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GaldaVel.Client;
using GaldaVel.Client.Transitions;
using GaldaVel.Runtime;

namespace GaldaVel.Controls
{
    public class SUForm : Form, IMessageFilter
    {
        // Constants
        const int _slideOut = 250; // millisecs
        const int _slideIn  = 125; // millisecs
        
        // Members -------------------------------------------------
        List<SUSlidingForm> _visibleForms;
        /// <summary>
        /// Scheme applied by SetScheme; its BackColor is the only source of the form's colour.
        /// </summary>
        Common.Scheme._Form _scheme;
        
        // Constructor -------------------------------------------------
        public SUForm()
        {
            _visibleForms = new List<SUSlidingForm>();
            
            SetScheme(Common.Scheme.Form);
            
            // From here on every message of this thread's message loop passes through
            // PreFilterMessage, not only this form's, until Dispose removes the filter.
            Application.AddMessageFilter(this);
        }

        // Backcolor
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete]
        public new Color BackColor
        {
            get { return base.BackColor; }
            // Assignments are ignored; the colour comes only from the scheme, written to
            // base.BackColor in SetScheme.
            set {  }
        }
        
        public bool ShouldSerializeBackColor()
        {
            // Returning false keeps the designer from writing a BackColor value into form code.
            return false;
        }

        // OnClosing
        protected override void OnClosing(CancelEventArgs e)
        {
            // If any auto-hide panel refuses to hide, closing is cancelled; otherwise those panels
            // start sliding out and the close goes ahead.
            if(!AutoHideVisible())
            {
                e.Cancel = true;
                return;
            }
            
            base.OnClosing(e);
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Application.RemoveMessageFilter(this);
            base.Dispose(disposing);
        }
        
        // Scheme -----------------------------------------
        internal void SetScheme(Common.Scheme._Form scheme)
        {
            _scheme = scheme;
            base.BackColor = _scheme.BackColor;
        }

        // Find parent object ----------------------------------------
        public static SUForm Find(SUSlidingForm form)
        {
            // Starts at the panel's parent, not the panel itself, and returns the nearest SUForm
            // ancestor, or null when there is none.
            for(Control control = form.Parent; control != null; control = control.Parent)
                if(control is SUForm)
                    return control as SUForm;
            return null;
        }

        public bool Show(SUSlidingForm form)
        {
            return Show(form, null);
        }

        public bool Show(SUSlidingForm form, Action complete)
        {
            return Show(form, true, complete);
        }

        public bool Show(SUSlidingForm form, bool autoHideVisible)
        {
            return Show(form, autoHideVisible, null);
        }
        
        /// <summary>
        /// With autoHideVisible set, the auto-hide panels are hidden first, and a refusal returns
        /// false without showing anything; every other path returns true, including a null form or
        /// a BeforeShow veto.
        /// </summary>
        public bool Show(SUSlidingForm form, bool autoHideVisible, Action complete)
        {
            if (autoHideVisible && !AutoHideVisible())
                return false;
        
            if (form != null)
            {
                // Keeping the list free of duplicates lets Hide's single Remove take a panel out
                // completely.
                if (!_visibleForms.Contains(form))
                    _visibleForms.Add(form);

                Size c = ClientSize;

                int w = c.Width;
                int h = c.Height;

                int fw = form.Width;
                int fh = form.Height;

                AnchorStyles direction = form.Direction;
                
                // Each branch parks the panel just past its edge and, on first attachment,
                // stretches and anchors it along that edge. With an 800x600 client area and a
                // 300-wide panel, Right starts at Left 800; a 138-high Bottom panel starts at Top
                // 600, and a Top panel at -138.
                if (direction == AnchorStyles.Right)
                {
                    form.Left = w;
                    if (form.Parent != this)
                    {
                        form.Top = 0;
                        form.Height = h;
                        form.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;

                        Controls.Add(form);
                    }
                }
                else if (direction == AnchorStyles.Bottom)
                {
                    form.Top = h;
                    if (form.Parent != this)
                    {
                        form.Left = 0;
                        form.Width = w;
                        form.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        
                        Controls.Add(form);
                    }
                }
                else if (direction == AnchorStyles.Top)
                {
                    form.Top = -fh;
                    if (form.Parent != this)
                    {
                        form.Left = 0;
                        form.Width = w;
                        form.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                        
                        Controls.Add(form);
                    }
                }
                else
                {
                    form.Left = -fw;
                    if (form.Parent != this)
                    {
                        form.Top = 0;
                        form.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;

                        Controls.Add(form);
                        form.Height = h;

                    }
                }

                // Index 0 brings the panel to the front of the z-order, above the other children.
                Controls.SetChildIndex(form, 0);

                // A veto from BeforeShow leaves the panel hidden beyond its edge, though it was
                // already added to _visibleForms above.
                if (form.BeforeShow())
                {
                    form.Visible = true;
                    
                    Transition t = new Transition(new TransitionType_Linear(_slideOut));
                    // Continuing the example: Right slides Left from 800 to 500, Bottom slides Top
                    // from 600 to 462, and Top and Left slide to 0.
                    if(direction == AnchorStyles.Right)
                        t.add(form, "Left", w - fw);
                    else if(direction == AnchorStyles.Bottom)
                        t.add(form, "Top", h - fh);
                    else if(direction == AnchorStyles.Top)
                        t.add(form, "Top", 0);
                    else 
                        t.add(form, "Left", 0);

                    if(complete != null)
                        t.TransitionCompletedEvent += (sender, e) => complete();
                    
                    t.run();
                }
                else
                    form = null;

                //Focus current form to set active form
                if (form != null)
                    form.Focus();
            }
            
            return true;
        }
        
        public bool AutoHideVisible()
        {
            return AutoHideVisible(null);
        }
        
        /// <summary>
        /// Collects each listed panel that may auto-hide, other than exclude, and hides them as one
        /// group; an empty group returns true.
        /// </summary>
        public bool AutoHideVisible(SUSlidingForm exclude)
        {
            List<SUSlidingForm> autoHideVisible = new List<SUSlidingForm>();
            
            foreach(var v in _visibleForms)
                if(v.CanAutoHide && v != exclude)
                    autoHideVisible.Add(v);
            
            return Hide(autoHideVisible.ToArray());
        }
        
        public bool Hide(SUSlidingForm form)
        {
            return Hide(new SUSlidingForm[] {form});
        }
        
        /// <summary>
        /// Every panel's BeforeHide must approve before any panel is removed or moved, so one
        /// refusal leaves the whole group in place and returns false.
        /// </summary>
        public bool Hide(SUSlidingForm[] forms)
        {
            foreach(var form in forms)
                if(!form.BeforeHide())
                    return false;

            Size c = ClientSize;

            int w = c.Width;
            int h = c.Height;
            
            foreach (var form in forms)
            {
                AnchorStyles direction = form.Direction;
            
                // The panel stays visible and parented after it slides out beyond the edge, so a
                // later Show reuses it without adding it again.
                _visibleForms.Remove(form);
                
                // Targets mirror Show's starting positions: with an 800x600 client area, Right
                // goes to Left 800, Bottom to Top 600, Top to minus its height and Left to minus
                // its width.
                if (direction == AnchorStyles.Right)
                    Transition.run(form, "Left", w, new TransitionType_Linear(_slideIn));
                else if (direction == AnchorStyles.Bottom)
                    Transition.run(form, "Top", h, new TransitionType_Linear(_slideIn));
                else if (direction == AnchorStyles.Top)
                    Transition.run(form, "Top", -form.Height, new TransitionType_Linear(_slideIn));
                else 
                    Transition.run(form, "Left", -form.Width, new TransitionType_Linear(_slideIn));
            }
            
            return true;
        }

        /// <summary>
        /// Win32 message identifiers for a key press and for left and right mouse-button presses.
        /// </summary>
        const Int32  WM_KEYDOWN = 0x100;
        const Int32 WM_LBUTTONDOWN = 0x201;
        const Int32 WM_RBUTTONDOWN = 0x204;
        
        public bool PreFilterMessage(ref Message m)
        {
            // With no panel shown there is nothing to hide, so messages pass straight through.
            if (_visibleForms.Count == 0)
                return false;

            switch (m.Msg)
            {
                case WM_KEYDOWN:
                    // Escape key hides current panel
                    if((m.WParam.ToInt32() & 0xff) == (int) Keys.Escape)
                    {
                        // Only the panel that contains the focused control hides. Escape ignores
                        // CanAutoHide, and the panel's own BeforeHide can still refuse. A key
                        // message goes to the window that has the focus.
                        IntPtr hWnd = m.HWnd;
                        if(hWnd != IntPtr.Zero)
                        {
                            for(Control c = Control.FromHandle(hWnd); c != null; c = c.Parent)
                            {
                                var f = c as SUSlidingForm;
                                if(f != null && _visibleForms.Contains(f))
                                {
                                    Hide(f);
                                    break;
                                }
                            }
                        }
                    }
                    break;
                
                case WM_LBUTTONDOWN:
                case WM_RBUTTONDOWN:
                    // Clicking elsewhere hides current panels
                    Point p = Control.MousePosition;
                    SUSlidingForm exclude = null;
                    foreach(var v in _visibleForms)
                    {
                        if(v.RectangleToScreen(v.ClientRectangle).Contains(p))
                        {
                            exclude = v;
                            break;
                        }
                    }
                    AutoHideVisible(exclude);
                    break;
            }
            // Always false, so the message is still delivered normally once any hiding has
            // started.
            return false;
        }
    }
}
