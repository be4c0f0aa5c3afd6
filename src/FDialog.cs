using System.Drawing;
using System.Windows.Forms;

namespace DeviceMan
{
    /// <summary>
    /// Question box with up to three buttons of free text and a picture beside the message. The
    /// first button answers Yes, the second No and the third Cancel; a button without text is not
    /// shown. Closing the window answers Cancel.
    /// </summary>
    public class FDialog : Form
    {
        private FDialog(string ACaption, string AText, string AButton1Text, string AButton2Text, string AButton3Text, Image AImage)
        {
            PictureBox APicture = new PictureBox() { Image = AImage, SizeMode = PictureBoxSizeMode.CenterImage, Location = new Point(12, 12), Size = new Size(64, 64) };
            Label ALabel = new Label() { Text = AText, Location = new Point(88, 12), Size = new Size(340, 64), TextAlign = ContentAlignment.MiddleLeft };
            FlowLayoutPanel AButtonsPanel = new FlowLayoutPanel() { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 40, Padding = new Padding(6) };

            Text = ACaption;
            ClientSize = new Size(440, 128);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            Controls.Add(APicture);
            Controls.Add(ALabel);
            Controls.Add(AButtonsPanel);

            // Added right to left, so the first button ends up leftmost.
            DoAddButton(AButtonsPanel, AButton3Text, DialogResult.Cancel);
            DoAddButton(AButtonsPanel, AButton2Text, DialogResult.No);
            DoAddButton(AButtonsPanel, AButton1Text, DialogResult.Yes);
        }

        private void DoAddButton(FlowLayoutPanel APanel, string AText, DialogResult AResult)
        {
            if (string.IsNullOrEmpty(AText)) return;
            Button AButton = new Button() { Text = AText, DialogResult = AResult, AutoSize = true, MinimumSize = new Size(90, 26) };
            APanel.Controls.Add(AButton);
            if (AResult == DialogResult.Cancel) CancelButton = AButton;
        }

        public static DialogResult ShowDialog(string ACaption, string AText, IWin32Window AOwner, string AButton1Text, string AButton2Text, string AButton3Text, Image AImage)
        {
            using (FDialog ADialog = new FDialog(ACaption, AText, AButton1Text, AButton2Text, AButton3Text, AImage))
            {
                DialogResult AResult = ADialog.ShowDialog(AOwner);
                return (AResult == DialogResult.Yes || AResult == DialogResult.No) ? AResult : DialogResult.Cancel;
            }
        }
    }
}
