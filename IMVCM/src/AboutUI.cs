using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace IMVCM
{
    public class AboutUI : Alririo.Empowering.Windows.Forms.Dialog
    {
        public AboutUI()
        {
            Alririo.Empowering.Windows.Forms.Label AboutLabel = new Alririo.Empowering.Windows.Forms.Label();
            AboutLabel.Text = "Alririo Voice Connection Manager" + "\nVersion " + Assembly.GetExecutingAssembly().GetName().Version;
            AboutLabel.TextAlign = ContentAlignment.MiddleCenter;
            AboutLabel.Dock = DockStyle.Fill;
            Controls.Add(AboutLabel);
            Text = "About TalroVel";
            ClientSize = new Size(300, 90);
            ShowInTaskbar = false;
        }
    }
}
