namespace GaldaVel.Controls
{
    partial class SUStatusPanel
    {
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblText = new SULabel();
            this.btnHide = new SUImageButton();
            this.lblTitle = new SULabel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.pnlLogo = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.btnHide)).BeginInit();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblText.Location = new System.Drawing.Point(64, 48);
            this.lblText.Name = "lblText";
            this.lblText.ShowTooltip = true;
            this.lblText.Size = new System.Drawing.Size(544, 52);
            this.lblText.TabIndex = 2;
            this.lblText.Tooltip = "";
            // 
            // btnHide
            // 
            this.btnHide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHide.BackgroundImage = global::GaldaVel.Client.Properties.Resources.Collapse_Normal;
            this.btnHide.HotImage = global::GaldaVel.Client.Properties.Resources.Collapse_Hot;
            this.btnHide.Image = global::GaldaVel.Client.Properties.Resources.Collapse_Normal;
            this.btnHide.Location = new System.Drawing.Point(608, 8);
            this.btnHide.Name = "btnHide";
            this.btnHide.SelectedImage = global::GaldaVel.Client.Properties.Resources.Collapse_Hot;
            this.btnHide.Size = new System.Drawing.Size(16, 16);
            this.btnHide.TabIndex = 4;
            this.btnHide.TabStop = false;
            this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTitle.Location = new System.Drawing.Point(64, 8);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(544, 40);
            this.lblTitle.TabIndex = 5;
            this.lblTitle.Tooltip = "";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(8, 108);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(600, 23);
            this.progressBar.TabIndex = 6;
            this.progressBar.Visible = false;
            // 
            // pnlLogo
            // 
            this.pnlLogo.BackgroundImage = global::GaldaVel.Client.Properties.Resources.Information;
            this.pnlLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlLogo.Location = new System.Drawing.Point(8, 8);
            this.pnlLogo.Name = "pnlLogo";
            this.pnlLogo.Size = new System.Drawing.Size(48, 48);
            this.pnlLogo.TabIndex = 7;
            // 
            // SUStatusPanel
            // 
            this.Controls.Add(this.pnlLogo);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnHide);
            this.Controls.Add(this.lblText);
            this.Name = "SUStatusPanel";
            this.Size = new System.Drawing.Size(636, 138);
            ((System.ComponentModel.ISupportInitialize)(this.btnHide)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private SULabel lblText;
        private SULabel lblTitle;
        private System.Windows.Forms.ProgressBar progressBar;
        private SUImageButton btnHide;
        private System.Windows.Forms.Panel pnlLogo;
    }
}
