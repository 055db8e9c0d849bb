/*
 * Picture box that draws on its own Surface bitmap with the mouse, repeating each stroke according
 * to Symmetry. The left button paints with the current colour and brush size; the right button
 * clears pixels to transparent. Mouse points are shifted by half the size difference between
 * surface and view, since the centred surface may be larger after growing. px and py hold the
 * previous point, so each move joins to it. stroking, cleared on release, decides whether that
 * joining line is drawn or only a dot.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BELVOVEX.Symmetric {
  class Symvas: PictureBox {
    // ref: end
    public Bitmap Surface;
    
    public Symmetries Symmetry;

    int px, py;
    bool stroking;
    // ///
    
    public void SetBrushSize(int s) { BrushSize = s; }
    
    public void SetColor(Color c) { Color = c; }

    public void SetSymmetry(Symmetries s) {
      Symmetry = s;
      
      // Shows a guide image for each mirrored mode, and no background for any other value.
      switch ( Symmetry ) {
        case Symmetries.Vertical:
          BackgroundImage = Vital.Own.Image("Vertical.gif");
          break;
          
        case Symmetries.Horizontal:
          BackgroundImage = Vital.Own.Image("Horizontal.gif");
          break;
          
        case Symmetries.Quadrilateral:
          BackgroundImage = Vital.Own.Image("Quadrilateral.gif");
          break;
          
        default: BackgroundImage = null; break;
      }
    }
    
    public int BrushSize = 1;
    public Color Color = Color.Black;

    public Symvas(int cols, int rows) {
      Surface    = new Bitmap(cols, rows);

      SizeMode   = PictureBoxSizeMode.CenterImage;
      ClientSize = new Size(cols, rows);

      BorderStyle = BorderStyle.Fixed3D;
      BackColor   = Color.White;
      
      Cursor = Vital.Own.Cursor("Pointer");
      
      Anchor = (
               AnchorStyles.Top
        | AnchorStyles.Bottom
        | AnchorStyles.Left
        | AnchorStyles.Right
      );

      BackgroundImageLayout = ImageLayout.Center;

      MouseDown += new MouseEventHandler(Pressed);
      MouseMove += new MouseEventHandler(Pressed);
      MouseUp   += new MouseEventHandler(Released);
      
      SetSymmetry(Symmetries.Vertical);
    }
    
    public void Fresh() { Image = Surface; }
    
    public void AdmitResize() {
      // The surface only ever grows. If either client dimension exceeds it, a bitmap of the larger
      // width and larger height is made and the old picture is drawn centred. For example, a
      // 500x400 surface in a 600x400 view becomes 600x400 with the picture offset by 50. The old
      // bitmap is disposed, so no reference to it may be kept.
      if ( ClientSize.Width  > Surface.Width
        || ClientSize.Height > Surface.Height
      ) {
        Bitmap expand = new Bitmap(
          Math.Max(ClientSize.Width, Surface.Width), Math.Max(ClientSize.Height, Surface.Height)
        );
        
        Graphics g = Graphics.FromImage(expand);

        g.DrawImage( Surface,
          ( (expand.Width - Surface.Width) / 2 ),
          ( (expand.Height - Surface.Height) / 2 )
        );

        g.Dispose();
        Surface.Dispose();
        Surface = expand;
        Fresh();
      }
    }

    void Pressed(object o, MouseEventArgs e) {
      switch ( e.Button ) {
        case MouseButtons.Left:
          Touch(e.X, e.Y);
          break;
          
        case MouseButtons.Right:
          Touch(Tools.Eraser, e.X, e.Y);
          break;
      }
    }
    
    void Released(object o, MouseEventArgs e) {
      stroking = false;
    }
    
    void Touch(int x, int y) {
      Touch(Tools.Pencil, x, y);
    }

    void Touch(Tools t, int x, int y) {
      // Converts view coordinates to surface coordinates to match the centred layout; a 600-wide
      // surface in a 500-wide view adds 50 to x.
      x += (Surface.Width  - ClientSize.Width ) / 2;
      y += (Surface.Height - ClientSize.Height) / 2;

      Touch(t, px, py, x, y);
      
      switch ( Symmetry ) {
        case Symmetries.Vertical:
          // Mirrors x across the surface width: on a 500-wide surface a point at x 100 is repeated
          // at x 400.
          Touch(
            t, Surface.Width - px, py, Surface.Width - x, y
          );

          break;
          
        case Symmetries.Horizontal:
          Touch(
            t, px, Surface.Height - py, x, Surface.Height - y
          );

          break;
        
        case Symmetries.Quadrilateral:
          // Draws three mirrored copies beside the original: across, down, and both.
          int  rx = Surface.Width - x,  ry = Surface.Height - y,
              rpx = Surface.Width - px, rpy = Surface.Height - py;

          Touch( t, rpx,  py, rx,  y );
          Touch( t,  px, rpy,  x, ry );
          Touch( t, rpx, rpy, rx, ry );

          break;
      }

      // After every copy is drawn, the unmirrored point becomes the previous point for the next
      // move.
      px  = x;
      py  = y;

      stroking = true;
    }

    void Touch(Tools t, int fx, int fy, int tx, int ty) {
      switch ( t ) {
        case Tools.Pencil:
          // Draws a dot centred on the point. The line from the previous point is added only
          // during a stroke, so the first press of each stroke leaves only a dot.
          int ofs = BrushSize / 2;

          Graphics g = Graphics.FromImage(Surface);
          
          using ( SolidBrush brush = new SolidBrush(Color) ) g.FillEllipse(
            brush,
            tx - ofs, ty - ofs, BrushSize, BrushSize
          );

          if ( stroking ) using ( Pen pen = new Pen(Color, BrushSize) ) g.DrawLine(
            pen,
            fx, fy, tx, ty
          );

          g.Dispose();

          break;

        case Tools.Eraser:
          // The eraser is a square of side at least 10: a brush of 4 clears 10x10 and a brush of
          // 30 clears 30x30. The bounds checks clip it to the surface.
          int half = Math.Max(10, BrushSize) >> 1;

          for ( int x = Math.Max(tx - half, 0); x < tx + half; x++)
            for ( int y = Math.Max(ty - half, 0); y < ty + half; y++)
              if ( x < Surface.Width && y < Surface.Height )
                Surface.SetPixel(x, y, Color.Transparent);

          break;
      }

      Fresh();
    }
  }
}
