using GaldaVel.Client.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GaldaVel.Controls
{
    /// <summary>
/// A saving icon with animated image and text which floats over another control.
/// Single instance is retained until control is destroyed.
/// Instance stays attached to a control's parent, floating over it until Hide() is called.
/// Initialise is called when first Show() is called, in which the animated control is added to the target's parent and aligned.
/// BringToFront() is called on Show() to ensure that the control floats over the target control.
/// The default Panel.BackColor (Control) is applied, and should match against the target control.
/// </summary>
public class SUSpinner : IDisposable
{
#region Attributes
	private const Int32 ControlSpace = 8; // pixels between icon and label
	private Control _target;
	private Boolean _targetInitialEnabled;
	private Panel _panel;
	private PictureBox _picture;
	private SUPageTitle _label;
	private Image _image;
		#endregion

	#region Constructors
	/// <summary>
	/// The target must already have a parent here, because the parent's SizeChanged is subscribed
	/// at once and the panel is later added to that parent.
	/// </summary>
	public SUSpinner (Control target)
	{
		_target = target;
		_target.SizeChanged += _target_SizeChanged;
		_target.Parent.SizeChanged += _target_parent_SizeChanged;

		_label = new SUPageTitle ();
		_label.AutoSize = true;

		_image = Resources.Spinner;
	}
	#endregion

	#region Properties
	public string Text
	{
		get { return _label.Text; }
		set { _label.Text = value; }
	}

	public bool Visible {	get {	return _panel != null && _panel.Visible; }}
	#endregion

	#region Methods
	public void Show()
	{
		// Created on first Show, so nothing is added to the parent while the spinner is never
		// shown.
		if (_panel == null) Initialise();

		if (!_panel.Visible)
		{
			_target.InvokeAction(() =>
			                     	{
			                     		// Stores the target's Enabled state so Hide can put it
			                     		// back after the target has been disabled.
			                     		_targetInitialEnabled = _target.Enabled;
			                     		_target.Enabled = false;
			                     	},
			                     true);

			ImageAnimator.Animate(_image, Image_Animate);

			_panel.InvokeAction(() =>
			                    	{
			                    		_panel.BringToFront(); _panel.Visible = true;
			                    	},
			                    true);
		}
	}

	public void Hide()
	{
		if (_panel != null)
		{
			ImageAnimator.StopAnimate(_image, Image_Animate);
			_panel.InvokeAction(() =>
			                     {
			                         _panel.Visible = false;
                                 _panel.Enabled = false;
			                         _target.Enabled = _targetInitialEnabled;
			                     });
		}
	}

	void _target_parent_SizeChanged(object sender, EventArgs e)
	{
		Recalclayout();
	}


	void _target_SizeChanged(object sender, EventArgs e)
	{
		Recalclayout();
	}

	/// <summary>
	/// Called by ImageAnimator on each frame change. It does nothing before Initialise or after the
	/// picture has been disposed.
	/// </summary>
	private void Image_Animate (object sender, EventArgs e)
	{
		if (_picture != null && _picture.IsDisposed == false)
			_picture.Image = _image;
	}

	private void Initialise()
	{
		_panel = new Panel();
		_panel.Visible = false;
		_panel.Enabled = false;


		_picture = new PictureBox();

		_panel.Controls.Add(_label);
		_panel.Controls.Add(_picture);

		_target.Parent.Controls.Add(_panel);
		Recalclayout();
	}

	private void Recalclayout()
	{
		if(_panel == null)
			return;

		// The panel is a sibling of the target in the same parent, so copying Location and Size
		// lays it exactly over the target.
		_panel.Location = _target.Location;
		_panel.Size = _target.Size;

		Size size = _target.Size;
		// The label, an 8px gap and the picture are centred as one group, with the label first.
		// For example, a 200px wide target with an 80px label and a 32px picture gives 120 total,
		// label.Left 40 and picture.Left 128.
		Int32 totalWidth = _picture.Width + ControlSpace + _label.Width;
		_label.Left = (size.Width - totalWidth) / 2;
		_label.Top = (size.Height - _label.Height) / 2;
		_picture.Left = _label.Left + _label.Width + ControlSpace;
		_picture.Top = (size.Height - _picture.Height) / 2;

	}
	#endregion

			public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		///     Disposes of object resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			// Handlers are removed so the target and its parent no longer hold references to this
			// instance.
			_target.SizeChanged -= _target_SizeChanged;
			if (_target.Parent != null) _target.Parent.SizeChanged -= _target_parent_SizeChanged;
			if (_panel != null)
			{
				// The panel is taken out of the parent's Controls before it is disposed.
				if (_panel.Parent != null) _panel.Parent.Controls.Remove(_panel);
				_panel.Dispose();
				_panel = null;
			}

			if (_picture != null) {_picture.Dispose (); _picture = null;}

			if (_image != null) {_image.Dispose (); _image = null;}

			if (_label != null) { _label.Dispose (); _label = null; }
		}


	}
}
