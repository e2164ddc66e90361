// Stand-in for the skinned control library Alririo.Empowering.Windows.Forms: plain Windows Forms
// controls with only the members the programs use. The skin properties are kept as set; the
// owner-drawn tab control draws its tab texts.
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Alririo.Empowering.Windows.Forms
{
    public class Dialog : Form
    {
        public Dialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
        }
    }

    public class TabControlEx : TabControl
    {
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, e.Bounds, ForeColor);
            base.OnDrawItem(e);
        }
    }

    public class Button : System.Windows.Forms.Button
    {
        public Button()
        {
            BackColor = Color.FromArgb(3, 62, 104);
        }

        public bool AutoResizeWithText { get; set; }
        public Image ButtonIcon { get; set; }
        public Color DisableTextColor { get; set; }
        public TextRenderingHint TextRendering { get; set; }
    }

    public class Label : System.Windows.Forms.Label
    {
        public bool DrawLine { get; set; }
        public Image Image2 { get; set; }
        public int ImageCount { get; set; }
    }

    public class CheckBox : System.Windows.Forms.CheckBox
    {
        public bool AutoResize { get; set; }
    }

    public class ImageItem
    {
        public string Text;

        public ImageItem(string text)
        {
            Text = text;
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public class ComboBox : System.Windows.Forms.ComboBox
    {
        public ComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public int ImageCount { get; set; }
        public bool MouseEntered { get; set; }
        public Color SelectedBackColor { get; set; }

        public new ImageItem SelectedItem
        {
            get { return (ImageItem)base.SelectedItem; }
        }
    }

    public class ContextMenuStrip : System.Windows.Forms.ContextMenuStrip
    {
        public bool UserDefinedTitle { get; set; }
    }

    public class ListView : System.Windows.Forms.ListView
    {
    }
}
