using System.Drawing;
using System.Windows.Forms;
using BrightIdeasSoftware;

namespace Bradeto.Gui.Gpl
{
    /// <summary>
    /// Draws over a cell the image named ImageName from ImageList, with the Title beside it in bold
    /// and the Description under the title.
    /// </summary>
    public class NamedDescriptionDecoration : IDecoration
    {
        public ImageList ImageList { get; set; }
        public string ImageName { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public void Draw(ObjectListView aList, Graphics g, Rectangle r)
        {
            int lLeft = r.Left + 2;
            if (ImageList != null && ImageName != null && ImageList.Images.ContainsKey(ImageName))
            {
                Image lImage = ImageList.Images[ImageName];
                g.DrawImage(lImage, lLeft, r.Top + (r.Height - lImage.Height) / 2);
                lLeft += lImage.Width + 4;
            }
            using (Font lTitleFont = new Font(aList.Font, FontStyle.Bold))
            {
                g.DrawString(Title, lTitleFont, SystemBrushes.ControlText, lLeft, r.Top + 2);
                g.DrawString(Description, aList.Font, SystemBrushes.GrayText, lLeft, r.Top + 4 + lTitleFont.Height);
            }
        }
    }
}
