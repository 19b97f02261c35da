/*
 * A command-style button built on SUOptionBlock: the constructor positions the label, picture box
 * and info controls it inherits, then applies the CommandButton colour scheme.
 */
namespace GaldaVel.Controls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using static GaldaVel.Controls.Common;

    public class SUCommandButton : SUOptionBlock
    {
        private IContainer components;

        public SUCommandButton()
        {
            InitializeComponent();
            SetScheme(Scheme.CommandButton);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label
            // 
            this.label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.label.Location = new System.Drawing.Point(64, 8);
            this.label.Size = new System.Drawing.Size(96, 32);
            this.label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox
            // 
            this.pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBox.Location = new System.Drawing.Point(8, 8);
            // 
            // info
            // 
            this.info.Location = new System.Drawing.Point(64, 40);
            this.info.Size = new System.Drawing.Size(96, 24);
            // 
            // SUCommandButton
            // 
            this.Name = "SUCommandButton";
            this.Size = new System.Drawing.Size(171, 67);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
