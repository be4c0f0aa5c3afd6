using System.Drawing;
using System.Windows.Forms;

namespace DeviceMan
{
    /// <summary>
    /// Small modal dialogs built in code.
    /// </summary>
    public static class tCustomDialogs
    {
        /// <summary>
        /// Asks for one line of text. AValue gives the starting text, and gets the edited text back
        /// only when the dialog ends with OK; Cancel or closing the window leaves it as it was.
        /// </summary>
        public static DialogResult InputBox(string ATitle, string APromptText, string AOkButtonText, ref string AValue)
        {
            using (Form AForm = new Form())
            {
                Label ALabel = new Label() { Text = APromptText, AutoSize = true, Location = new Point(9, 20) };
                TextBox ATextBox = new TextBox() { Text = AValue, Location = new Point(12, 40), Size = new Size(372, 20), Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
                Button AButtonOk = new Button() { Text = AOkButtonText, DialogResult = DialogResult.OK, Location = new Point(228, 76), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
                Button AButtonCancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(309, 76), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };

                AForm.Text = ATitle;
                AForm.ClientSize = new Size(396, 111);
                AForm.Controls.AddRange(new Control[] { ALabel, ATextBox, AButtonOk, AButtonCancel });
                AForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                AForm.StartPosition = FormStartPosition.CenterParent;
                AForm.MinimizeBox = false;
                AForm.MaximizeBox = false;
                AForm.ShowInTaskbar = false;
                AForm.AcceptButton = AButtonOk;
                AForm.CancelButton = AButtonCancel;

                DialogResult AResult = AForm.ShowDialog();
                if (AResult == DialogResult.OK)
                {
                    AValue = ATextBox.Text;
                }
                return AResult;
            }
        }
    }
}
