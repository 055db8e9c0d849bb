using System;
using System.Drawing;
using System.Windows.Forms;

namespace BELVOVEX.Symmetric {

  /// <summary>
  /// Colour picker showing the stretched "Colors" image; dragging with the left button keeps
  /// picking.
  /// </summary>
  class Palette: PictureBox {
    public ColorHandler Picked;

    // store as image
    private Bitmap source = new Bitmap(Vital.Own.Image("Colors"));
    
    public Palette() {
      BorderStyle   = BorderStyle.Fixed3D;
      SizeMode      = PictureBoxSizeMode.StretchImage;
      
      Image         = source;
      
      MouseMove += new MouseEventHandler(Pick);
      MouseDown += new MouseEventHandler(Pick);
    }
    
    void Pick(object o, MouseEventArgs e) {
      if ( e.Button == MouseButtons.Left ) {
        // The image is stretched, so client coordinates are scaled to it; they are clamped to the
        // image, so dragging past the edge yields the edge colour.
        Picked(
          source.GetPixel(
            Math.Min(
              Math.Max( e.X * source.Width / ClientSize.Width, 0 ), source.Width - 1
            ),
            
            Math.Min(
              Math.Max(
                e.Y * source.Height / ClientSize.Height, 0
              ), source.Height - 1
            )
          )
        );
      }
    }
  }
}
