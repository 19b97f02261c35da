/*
 * Base panel that SUForm slides in and out; it holds the edge it enters from and whether it may be
 * hidden automatically. Show and ShowAutoHide pass the call on to SUForm through InvokeAction, and
 * ShowAutoHide also schedules Hide after a delay. A counter decides whether a delayed hide still
 * applies: each show and each new delay increments it, and a timer hides the panel only if the
 * counter still holds the value it took. Subclasses can veto showing or hiding by overriding
 * OnBeforeShow and OnBeforeHide.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using GaldaVel.Client;
using GaldaVel.Client.Transitions;
using GaldaVel.Runtime;

namespace GaldaVel.Controls
{
    public class SUSlidingForm : UserControl
    {
        public const int DefaultHideDelay = 3000;
        
        AnchorStyles _direction;
        Common.Scheme._SlidingForm _scheme;
        /// <summary>
        /// Token for delayed hides, changed only through Interlocked because the task started in
        /// Hide(int) reads it.
        /// </summary>
        long _counter;

        bool _canAutoHide;

        [DefaultValue(true)]
        public bool CanAutoHide { get { return _canAutoHide; } set { _canAutoHide = value; } }
        
        [DefaultValue(AnchorStyles.Left)]
        public AnchorStyles Direction { get { return _direction; } set { _direction = value; } }
        
        public SUSlidingForm()
        {
            SetScheme(Common.Scheme.SlidingForm);
            
            _canAutoHide = true;
            _direction = AnchorStyles.Left;
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }
        
        public bool ShouldSerializeBackColor()
        {
            return false;
        }
        
        // Scheme -----------------------------------------
        internal void SetScheme(Common.Scheme._SlidingForm scheme)
        {
            _scheme = scheme;
            // Goes through the BackColor property, which passes the value on to the base control.
            BackColor = (_scheme.BackColor);
        }

        // Show -------------------------------------------
        public void ShowAutoHide(SUForm parent)
        {
            ShowAutoHide(parent, null);
        }
        
        public void ShowAutoHide(SUForm parent, Action action)
        {
            ShowAutoHide(parent, true, action);
        }
        
        public void ShowAutoHide(SUForm parent, bool autoHideVisible, Action action)
        {
            ShowAutoHide(parent, autoHideVisible, action, DefaultHideDelay);
        }
        
        /// <summary>
        /// The counter is bumped first so any pending delay no longer applies, then Hide(ms) inside
        /// the action starts a new one; the default delay is 3000 ms.
        /// </summary>
        public void ShowAutoHide(SUForm parent, bool autoHideVisible, Action action, int ms)
        {
            CancelAutoHide();

            parent.InvokeAction(() =>
            {
                parent.Show(this, autoHideVisible, action);
                Hide(ms);
            });
        }
        
        public void Show(SUForm parent)
        {
            Show(parent, null);
        }
        
        public void Show(SUForm parent, Action action)
        {
            Show(parent, true, action);
        }
        
        public void Show(SUForm parent, bool autoHideVisible, Action action)
        {
            CancelAutoHide();
            
            parent.InvokeAction(() => { parent.Show(this, autoHideVisible, action); });
        }

        // Hide -------------------------------------------
        public void Hide()
        {
            // Does nothing when the panel has no SUForm ancestor.
            SUForm form = SUForm.Find(this);
            if(form != null)
                form.Hide(this);
        }

        void CancelAutoHide()
        {
            Interlocked.Increment(ref _counter);
        }

        public void Hide(int ms)
        {
            // Example: owner is 5 here; if Show runs a second later the counter becomes 6, so when
            // the 3000 ms sleep ends the check fails and the panel stays up.
            long owner = Interlocked.Increment(ref _counter);
            
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(ms);
                
                if(Interlocked.Read(ref _counter) == owner)
                    this.InvokeAction(Hide);
            });
        }
        
        
         /// <summary>
         /// Unlike SUForm.Find, the search starts at the control itself, so passing a panel returns
         /// that panel.
         /// </summary>
         public static SUSlidingForm Find(Control control)
        {
            while (control != null)
            {
                if (control is SUSlidingForm)
                    return (SUSlidingForm) control;
                
                control = control.Parent;
            }
            
            return null;
        }
        
        internal bool BeforeShow()
        {
            return OnBeforeShow();
        }
        
        /// <summary>
        /// Returning false keeps SUForm.Show from making the panel visible.
        /// </summary>
        protected virtual bool OnBeforeShow() 
        { 
            return true;
        }
        
        internal bool BeforeHide()
        {
            return OnBeforeHide(); 
        }
        
        protected virtual bool OnBeforeHide() 
        { 
            // Returning false makes SUForm.Hide leave this panel, and every panel hidden with it,
            // in place.
            return true;
        }
        
    }
}
