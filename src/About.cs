using System.Windows.Forms;

namespace G120_Updater
{
    public partial class About : Form
    {
        public About()
        {
            InitializeComponent();
            this.labelProduct.Text = Application.ProductName + " version " + Application.ProductVersion;
        }
    }
}
