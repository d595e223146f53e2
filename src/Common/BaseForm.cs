using System.Drawing;
using System.Windows.Forms;

namespace Gardenor.Common.Controls
{
    /// <summary>
    /// A form with a strip across its top that shows the company and the product description.
    /// The strip is 66 pixels high, so a derived form places its own controls below it.
    /// </summary>
    public class BaseForm : Form
    {
        private Panel headerPanel;
        private Label companyLabel;
        private Label productDescriptionLabel;

        public BaseForm()
        {
            this.companyLabel = new Label();
            this.companyLabel.AutoSize = true;
            this.companyLabel.Font = new Font(this.Font.FontFamily, 14F, FontStyle.Bold);
            this.companyLabel.Location = new Point(12, 8);

            this.productDescriptionLabel = new Label();
            this.productDescriptionLabel.AutoSize = true;
            this.productDescriptionLabel.Location = new Point(14, 40);

            this.headerPanel = new Panel();
            this.headerPanel.BackColor = Color.White;
            this.headerPanel.Dock = DockStyle.Top;
            this.headerPanel.Height = 66;
            this.headerPanel.Controls.Add(this.companyLabel);
            this.headerPanel.Controls.Add(this.productDescriptionLabel);

            this.Controls.Add(this.headerPanel);
        }

        /// <summary>
        /// The company's name, shown large in the strip.
        /// </summary>
        public string Company
        {
            get
            {
                return this.companyLabel.Text;
            }
            set
            {
                this.companyLabel.Text = value;
            }
        }

        /// <summary>
        /// What the product is, shown under the company's name.
        /// </summary>
        public string ProductDescription
        {
            get
            {
                return this.productDescriptionLabel.Text;
            }
            set
            {
                this.productDescriptionLabel.Text = value;
            }
        }

        /// <summary>
        /// Shows message in an error message box captioned with the form's Text. With topMost it
        /// has no owner and stands in front of other windows, so it is seen while this form is
        /// minimized.
        /// </summary>
        public void ShowError(string message, bool topMost)
        {
            if (topMost)
            {
                MessageBox.Show(message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
            MessageBox.Show(this, message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
