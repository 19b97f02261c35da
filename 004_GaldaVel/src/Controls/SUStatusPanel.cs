/*
 * A status panel that slides up from the bottom and shows a title, a message, an information or
 * warning icon and an optional progress bar. It opts out of auto-hide, so outside clicks, other
 * panels being shown and the form closing leave it in place. Its hide button, Escape or explicit
 * Hide calls remove it. The setters route control updates through InvokeAction, and PerformAction
 * starts a caller's task from there and reports the outcome to success or error callbacks.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GaldaVel.Client;
using System.Drawing.Drawing2D;
using GaldaVel.Runtime;
using System.Threading.Tasks;

namespace GaldaVel.Controls
{
    public partial class SUStatusPanel : SUSlidingForm
    {
        public enum StatusType
        { 
            Information, 
            Warning
        };
        
        Common.Scheme._StatusPanel _scheme;
        long _progressCurrent;
        long _progressMaximum;

        [System.ComponentModel.DefaultValue("")]
        string Title { get { return lblTitle.Text; } set { lblTitle.Text = value; } }

        [System.ComponentModel.DefaultValue("")]
        string Text { get { return lblText.Text;} set { lblText.Text = value; }  }

        public long ProgressMaximum
        {
            get { return _progressMaximum; }
            set
            {
                _progressMaximum = value;
                // The bar always works in percent: Maximum stays 100 and UpdateProgressValue
                // scales the long values into that range.
                progressBar.Maximum = 100;
                UpdateProgressValue();
                // A maximum of zero or less hides the bar.
                progressBar.Visible = _progressMaximum > 0;
            }
        }

        public long ProgressCurrent
        {
            get { return _progressCurrent; }
            set
            {
                _progressCurrent = value;
                UpdateProgressValue();
            }
        }

        void UpdateProgressValue()
        {
            if (_progressMaximum > 0)
                progressBar.Value = (int)Math.Max(0, Math.Min(progressBar.Maximum, (_progressCurrent * 100) / _progressMaximum));
        }

        public SUStatusPanel()
        {
            // The controls must exist before SetScheme, which applies schemes to lblTitle and
            // lblText.
            InitializeComponent();
            SetScheme(Common.Scheme.StatusPanel);

            // Overrides the base defaults: SUForm's auto-hide paths skip this panel, and it enters
            // from the bottom edge.
            CanAutoHide = false;
            Direction = AnchorStyles.Bottom;
        }

        private void btnHide_Click(object sender, EventArgs e)
        {
            Hide();
        }
        
        public void SetType(StatusType type)
        {
            // Any type other than Information shows the warning image.
            pnlLogo.InvokeAction(() => { pnlLogo.BackgroundImage = type == StatusType.Information ? GaldaVel.Client.Properties.Resources.Information : GaldaVel.Client.Properties.Resources.Warning; });
        }

        
        public void SetTitle(string title)
        {
            // The overloads without a type reset the icon to Information.
            SetTitle(title, StatusType.Information);
        }
        public void SetTitle(string title, StatusType type)
        {
            this.InvokeAction(() => 
            { 
                Title = title; 
                SetType(type);
            });
        }

        public void SetText(string text)
        {
            SetText(text, StatusType.Information);
        }
        public void SetText(string text, StatusType type)
        {
            this.InvokeAction(() => 
            { 
                Text = text; 
                SetType(type);
            });
        }

        public void Set(string title, string text)
        {
            Set(title, text, StatusType.Information);
        }
        
        public void Set(string title, string text, StatusType type)
        {
            this.InvokeAction(() =>
            {
                Title = title;
                Text = text;
                SetType(type);
            });
        }

        public void PerformAction<TResult>(Func<Task<TResult> > action, Action<TResult> success, Action<Exception> error)
        {
            PerformAction(null, action, success, error);
        }
        
        public void PerformAction<TResult>(Func<bool> before, Func<Task<TResult> > action, Action<TResult> success, Action<Exception> error)
        {
            this.InvokeAction(
                () =>
                {
                    var doit = true;
                    // A before callback that returns false skips the action, and neither callback
                    // is called.
                    if(before != null)
                        doit = before();
                    
                    if(doit)
                    {
                        Task<TResult> t = action();
                        t.ContinueWith(
                            (task) =>
                            {
                                // A faulted task sends its underlying exception to error and a
                                // cancelled one sends a TaskCanceledException; otherwise success
                                // gets the result. Missing callbacks are skipped, and neither is
                                // wrapped in InvokeAction here.
                                if (task.Exception != null)
                                {
                                    var e = task.Exception.GetUnderlyingException();
                                    if (error != null)
                                        error(e);
                                }
                                else if (task.IsCanceled)
                                {
                                    if (error != null)
                                        error(new TaskCanceledException(task));
                                }
                                else if (success != null)
                                    success(task.Result);
                            });
                    }
                });
        }
        
        private void SetScheme(Common.Scheme._StatusPanel scheme)
        {
            _scheme = scheme;
            BackColor = scheme.BackColor;
            // The title and text labels get their own sub-schemes.
            lblTitle.SetScheme(scheme.Title);
            lblText.SetScheme(scheme.Text);
        }
    }
}
