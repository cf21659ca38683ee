/*
 * Shows a fixed-size dialog with a message, the download address as a clickable link, and OK and
 * Cancel buttons. The caller reads which button was chosen from the dialog result. Clicking the
 * link starts a process from the link's own text.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace CheckProgInstall
{
    public class CDlFromWebForm : Form
    {
        public CDlFromWebForm(string MessageStr, string DownloadLink)
        {
            Label MsgLabel = new Label();
            MsgLabel.Text = MessageStr;
            MsgLabel.SetBounds(12, 12, 460, 30);
            LinkLabel DlLinkLabel = new LinkLabel();
            DlLinkLabel.Text = DownloadLink;
            DlLinkLabel.SetBounds(12, 48, 460, 45);
            // The handler reads the address back from the clicked label's Text, so the link opens
            // whatever address was passed in.
            DlLinkLabel.LinkClicked += OnLinkClicked;
            Button OkButton = new Button();
            OkButton.Text = "OK";
            // Setting DialogResult on the button makes a click close a modal dialog with that
            // result, so no click handlers are needed.
            OkButton.DialogResult = DialogResult.OK;
            OkButton.SetBounds(316, 100, 75, 25);
            Button CancelBtn = new Button();
            CancelBtn.Text = "Cancel";
            CancelBtn.DialogResult = DialogResult.Cancel;
            CancelBtn.SetBounds(397, 100, 75, 25);
            this.Controls.AddRange(new Control[] { MsgLabel, DlLinkLabel, OkButton, CancelBtn });
            // Pressing Enter acts as OK and Escape as Cancel.
            this.AcceptButton = OkButton;
            this.CancelButton = CancelBtn;
            this.Text = "CheckProgInstall";
            this.ClientSize = new Size(484, 137);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Process.Start is given the link text, and the shell opens the address. Any
                // failure to start is ignored, so the dialog stays open for the user to choose OK
                // or Cancel.
                Process.Start(((LinkLabel)sender).Text);
            }
            catch (Exception)
            {
            }
        }
    }
}
