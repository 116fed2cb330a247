/*
 * The base of the application's windows: each one shows the brand's icon.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.WindowFrame
{
    public class WindowFrame : Form
    {
        public static Icon BrandingIcon { get; set; }

        public WindowFrame()
        {
            if (BrandingIcon != null)
            {
                Icon = BrandingIcon;
            }
        }
    }
}
