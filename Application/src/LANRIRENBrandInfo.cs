/*
 * The chat helper program's brand: its name and the icon that ships inside the program.
 */
using System.Drawing;
using System.IO;
using QUAREVIA.Framework.UI.BrandingContract;

namespace QUAREVIA.Application.LANRIREN {
    internal class LANRIRENBrandInfo : IBrandInfo {
        public string ProductName {
            get { return "LANRIREN"; }
        }

        public object Icon {
            get {
                using (Stream stream = typeof(LANRIRENBrandInfo).Assembly.GetManifestResourceStream("QUAREVIA.Application.LANRIREN.LANRIREN.ico"))
                    return new Icon(stream);
            }
        }
    }
}
