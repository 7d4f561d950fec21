namespace ERPConnectServices.Designer.Setup
{
    partial class InstallerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.OutputBox = new System.Windows.Forms.TextBox();
            this.CloseButton = new System.Windows.Forms.Button();
            this.UninstallVS2012Button = new System.Windows.Forms.Button();
            this.InstallVS2012Button = new System.Windows.Forms.Button();
            this.UninstallVS2013Button = new System.Windows.Forms.Button();
            this.InstallVS2013Button = new System.Windows.Forms.Button();
            this.UninstallVS2015Button = new System.Windows.Forms.Button();
            this.InstallVS2015Button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // OutputBox
            // 
            this.OutputBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OutputBox.Location = new System.Drawing.Point(12, 41);
            this.OutputBox.Multiline = true;
            this.OutputBox.Name = "OutputBox";
            this.OutputBox.ReadOnly = true;
            this.OutputBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.OutputBox.Size = new System.Drawing.Size(810, 361);
            this.OutputBox.TabIndex = 1;
            this.OutputBox.WordWrap = false;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.Location = new System.Drawing.Point(747, 12);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 23);
            this.CloseButton.TabIndex = 3;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.OnCloseButtonClick);
            // 
            // UninstallVS2012Button
            // 
            this.UninstallVS2012Button.Location = new System.Drawing.Point(127, 12);
            this.UninstallVS2012Button.Name = "UninstallVS2012Button";
            this.UninstallVS2012Button.Size = new System.Drawing.Size(109, 23);
            this.UninstallVS2012Button.TabIndex = 5;
            this.UninstallVS2012Button.Text = "Uninstall (VS2012)";
            this.UninstallVS2012Button.UseVisualStyleBackColor = true;
            this.UninstallVS2012Button.Click += new System.EventHandler(this.OnUninstallVS2012ButtonClick);
            // 
            // InstallVS2012Button
            // 
            this.InstallVS2012Button.Location = new System.Drawing.Point(12, 12);
            this.InstallVS2012Button.Name = "InstallVS2012Button";
            this.InstallVS2012Button.Size = new System.Drawing.Size(109, 23);
            this.InstallVS2012Button.TabIndex = 4;
            this.InstallVS2012Button.Text = "Install (VS2012)";
            this.InstallVS2012Button.UseVisualStyleBackColor = true;
            this.InstallVS2012Button.Click += new System.EventHandler(this.OnInstallVS2012Click);
            // 
            // UninstallVS2013Button
            // 
            this.UninstallVS2013Button.Location = new System.Drawing.Point(357, 12);
            this.UninstallVS2013Button.Name = "UninstallVS2013Button";
            this.UninstallVS2013Button.Size = new System.Drawing.Size(109, 23);
            this.UninstallVS2013Button.TabIndex = 7;
            this.UninstallVS2013Button.Text = "Uninstall (VS2013)";
            this.UninstallVS2013Button.UseVisualStyleBackColor = true;
            this.UninstallVS2013Button.Click += new System.EventHandler(this.OnUninstallVS2013ButtonClick);
            // 
            // InstallVS2013Button
            // 
            this.InstallVS2013Button.Location = new System.Drawing.Point(242, 12);
            this.InstallVS2013Button.Name = "InstallVS2013Button";
            this.InstallVS2013Button.Size = new System.Drawing.Size(109, 23);
            this.InstallVS2013Button.TabIndex = 6;
            this.InstallVS2013Button.Text = "Install (VS2013)";
            this.InstallVS2013Button.UseVisualStyleBackColor = true;
            this.InstallVS2013Button.Click += new System.EventHandler(this.OnInstallVS2013ButtonClick);
            // 
            // UninstallVS2015Button
            // 
            this.UninstallVS2015Button.Location = new System.Drawing.Point(587, 12);
            this.UninstallVS2015Button.Name = "UninstallVS2015Button";
            this.UninstallVS2015Button.Size = new System.Drawing.Size(109, 23);
            this.UninstallVS2015Button.TabIndex = 9;
            this.UninstallVS2015Button.Text = "Uninstall (VS2015)";
            this.UninstallVS2015Button.UseVisualStyleBackColor = true;
            this.UninstallVS2015Button.Click += new System.EventHandler(this.OnUninstallVS2015ButtonClick);
            // 
            // InstallVS2015Button
            // 
            this.InstallVS2015Button.Location = new System.Drawing.Point(472, 12);
            this.InstallVS2015Button.Name = "InstallVS2015Button";
            this.InstallVS2015Button.Size = new System.Drawing.Size(109, 23);
            this.InstallVS2015Button.TabIndex = 8;
            this.InstallVS2015Button.Text = "Install (VS2015)";
            this.InstallVS2015Button.UseVisualStyleBackColor = true;
            this.InstallVS2015Button.Click += new System.EventHandler(this.OnInstallVS2015ButtonClick);
            // 
            // InstallerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 414);
            this.ControlBox = false;
            this.Controls.Add(this.UninstallVS2015Button);
            this.Controls.Add(this.InstallVS2015Button);
            this.Controls.Add(this.UninstallVS2013Button);
            this.Controls.Add(this.InstallVS2013Button);
            this.Controls.Add(this.UninstallVS2012Button);
            this.Controls.Add(this.InstallVS2012Button);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.OutputBox);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(593, 382);
            this.Name = "InstallerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ERPConnect Services Designer Setup for Visual Studio";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox OutputBox;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button UninstallVS2012Button;
        private System.Windows.Forms.Button InstallVS2012Button;
        private System.Windows.Forms.Button UninstallVS2013Button;
        private System.Windows.Forms.Button InstallVS2013Button;
        private System.Windows.Forms.Button UninstallVS2015Button;
        private System.Windows.Forms.Button InstallVS2015Button;
    }
}
