using System;
using System.Windows.Forms;

namespace G120_Updater
{
    /// <summary>
    /// Modal while the board reboots into its new firmware; it closes itself when timerWait runs
    /// out. The same instance may be shown again, so the wait starts each time it becomes visible.
    /// </summary>
    public partial class WaitingForm : Form
    {
        public WaitingForm()
        {
            InitializeComponent();
        }

        private void WaitingForm_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
                this.timerWait.Start();
        }

        private void timerWait_Tick(object sender, EventArgs e)
        {
            this.timerWait.Stop();
            this.Close();
        }
    }
}
