/*
 * Builds a fixed-size progress dialog in code; SetMessage updates it and pumps the message queue,
 * which is how a stop-button click reaches the shared adr array while the caller keeps working on
 * the same thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Progress window shown while 2D data is read. The button sets adr[0] = 1, which the reader
/// checks between its steps to stop the work.
/// </summary>
class ProcMessage : Form
{
    private int[] adr;
    private Label lblText;
    private ProgressBar bar;
    private Button btnStop;

    public ProcMessage(int[] adr, string title, string buttonText)
    {
        this.adr = adr;
        Text = title;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        // With no control box the window cannot be closed from its title bar.
        ControlBox = false;
        StartPosition = FormStartPosition.CenterScreen;
        ClientSize = new Size(360, 110);

        lblText = new Label();
        lblText.Location = new Point(12, 12);
        lblText.Size = new Size(336, 20);

        bar = new ProgressBar();
        bar.Location = new Point(12, 40);
        bar.Size = new Size(336, 20);
        bar.Minimum = 0;
        bar.Maximum = 100;

        btnStop = new Button();
        btnStop.Location = new Point(273, 72);
        btnStop.Size = new Size(75, 25);
        btnStop.Text = buttonText;
        btnStop.Click += new EventHandler(btnStop_Click);

        Controls.Add(lblText);
        Controls.Add(bar);
        Controls.Add(btnStop);
    }

    public void SetlblText(string text)
    {
        lblText.Text = text;
    }

    public void SetMessage(string text, int percent)
    {
        lblText.Text = text;
        // percent must lie in 0–100, because ProgressBar.Value throws ArgumentOutOfRangeException
        // outside Minimum..Maximum.
        bar.Value = percent;
        Refresh();
        // DoEvents handles pending clicks here, so a stop press is seen in the middle of the
        // caller's work.
        Application.DoEvents();
    }

    void btnStop_Click(object sender, EventArgs e)
    {
        adr[0] = 1;
    }
}
