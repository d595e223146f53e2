/*
 * Shows a fixed dialog with a centred notice label and an OK button. OK closes the dialog and is
 * also the accept button, so Enter closes it too. Dispose releases the designer component
 * container when it exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Gardenor.Common.Controls;

namespace Gardenor.Client.VirtualKey
{
    public class AboutForm : BaseForm
    {
        private System.ComponentModel.IContainer components;
        private Button okButton;
        private Label gardenorLabel;

        public AboutForm()
        {
            InitializeComponent();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.okButton = new System.Windows.Forms.Button();
            this.gardenorLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(212, 123);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // gardenorLabel
            // 
            this.gardenorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.gardenorLabel.Location = new System.Drawing.Point(0, 66);
            this.gardenorLabel.Name = "gardenorLabel";
            this.gardenorLabel.Size = new System.Drawing.Size(498, 24);
            this.gardenorLabel.TabIndex = 2;
            this.gardenorLabel.Text = "Gardenor LLC 2012(c)";
            this.gardenorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // AboutForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(498, 187);
            this.Company = "Gardenor";
            this.Controls.Add(this.gardenorLabel);
            this.Controls.Add(this.okButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AboutForm";
            this.ProductDescription = "Virtual key receiver";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Virtual key";
            this.Controls.SetChildIndex(this.okButton, 0);
            this.Controls.SetChildIndex(this.gardenorLabel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
