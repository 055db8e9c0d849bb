/*
 * Main window: a tool bar above a Symvas drawing surface. The tool bar's events and the keyboard
 * shortcuts are routed to brush, colour and symmetry settings, clipboard copy, PNG open and save,
 * undo, redo and a fading pass. The blank starting surface, each mouse release on the canvas and
 * each successfully opened file are pushed to a History sized from UndoSteps plus one. The undo
 * and redo buttons are refreshed after every push and every step. The file field holds the current
 * path; it decides the title and whether saving asks for a name.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;

namespace BELVOVEX.Symmetric {

  class Face: Form {
    // ref
    ToolBar bar;
    Symvas canvas;
    History history;
    string file;
    // ///

    public Face(string file) {
      Icon = Vital.Own.Icon("Symmetric");
      
      bar = new ToolBar();
      Controls.Add(bar);
      
      // The canvas starts at 500 by 400, and the client area is sized to hold it below the tool
      // bar.
      canvas = new Symvas(500, 400);
      canvas.Location = new Point(0, bar.Height);
      
      ClientSize = new Size(canvas.Width, canvas.Height + bar.Height);
      Controls.Add(canvas);
      
      // -----
      // Tools
      // *****
      
      bar.BrushSize  = canvas.BrushSize;
      bar.Color      = canvas.Color;
      bar.Symmetry   = canvas.Symmetry;
      
      bar.BrushSizeSet += new IntHandler(SetBrushSize);
      bar.ColorSet     += new ColorHandler(canvas.SetColor);
      bar.SymmetrySet  += new SymmetryHandler(canvas.SetSymmetry);
      bar.CopyClicked  += new Handler(Copy);
      bar.SaveClicked  += new Handler(Save);
      bar.OpenClicked  += new Handler(Open);
      
      bar.UndoClicked  += new Handler(Undo);
      bar.RedoClicked  += new Handler(Redo);
      bar.TraceClicked += new Handler(Trace);
      
      KeyPreview = true;
      
      KeyDown += new KeyEventHandler(CatchKey);
      
      // Resize fires repeatedly while dragging, so only maximizing grows the surface at once.
      // Maximizing raises no ResizeEnd, while ordinary drags wait for ResizeEnd.
      Resize += delegate {
        if (WindowState == FormWindowState.Maximized) {
          canvas.AdmitResize();
        }
      };
      
      ResizeEnd += delegate {
        canvas.AdmitResize();
      };
      
      // ------
      // Memory
      // ******
 
      history = new History(
        Convert.ToInt32(Config.Get("UndoSteps")) + 1
      );
      
      // Depth is UndoSteps + 1 because the picture currently shown occupies a slot: with the
      // default 32, 33 bitmaps are kept and 32 undos are possible.
      canvas.MouseUp += delegate {
        Remember();
      };
      
      // Records the blank starting surface so that the first stroke can be undone back to it.
      Remember();
      
      // -----
      // Files
      // *****
      
      if (file != null) {
        // Here file is the constructor parameter, which hides the field; the field is set only
        // inside Open once the image has loaded.
        Open(file);
      }
      
      UpdateTitle();
    }
    // ///////////
    
    void RevealHistoryState() {
      bar.CanUndo = history.CanUndo;
      bar.CanRedo = history.CanRedo;
    }
    
    void SetBrushSize(int size) {
      canvas.Focus();
      canvas.SetBrushSize(size);
    }
    
    // -----
    // Files
    // *****
    
    void Copy() {
      Clipboard.SetImage(canvas.Surface);
    }
    
    void SaveAs() {
      SaveFileDialog dialog = new SaveFileDialog();
      
      dialog.Filter = "PNG|*.png";
      // Saving happens in the FileOk handler, so cancelling the dialog writes nothing.
      dialog.FileOk += new System.ComponentModel.CancelEventHandler(Save);
      
      dialog.ShowDialog();
    }
    
    void Save() {
      if (file == null) {
        SaveAs();
        return;
      }
      
      Save(file);
    }
    
    void Save(object o, System.ComponentModel.CancelEventArgs e) {
      SaveFileDialog dialog = (SaveFileDialog)o;
      
      Save( dialog.FileName );
    }
    
    void Save(string to) {
      // Always writes PNG data whatever the chosen name, then adopts that path as the current file
      // for later saves and the title.
      canvas.Surface.Save(to, ImageFormat.Png);
      
      file = to;
      UpdateTitle();
    }
    
    void Open() {
      OpenFileDialog dialog = new OpenFileDialog();
      
      dialog.Filter = "PNG|*.png";
      dialog.FileOk += new System.ComponentModel.CancelEventHandler(Open);
      
      dialog.ShowDialog();
    }
    
    void Open(object o, System.ComponentModel.CancelEventArgs e) {
      OpenFileDialog dialog = (OpenFileDialog)o;
      
      Open( dialog.FileName );
    }
    
    void Open(string path) {
      try {
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
        using (Image image = Image.FromStream(stream)) {
          // A copy, as an image read from a stream needs that stream open for its whole life.
          canvas.Surface = new Bitmap(image);
        }
      }
      catch (ArgumentException) {
        // Image.FromStream throws ArgumentException for data it cannot read as an image. The
        // canvas, history and current file are then left unchanged.
        MessageBox.Show(Vital.Own.Line("Not a picture"), Path.GetFileName(path));
        return;
      }
      
      // The loaded picture may be smaller than the window, so it is padded and centred before it
      // is shown and recorded as an undo step.
      canvas.AdmitResize();
      canvas.Fresh();
      Remember();
      
      file = path;
      UpdateTitle();
    }
    
    void UpdateTitle() {
      if (file == null) {
        Text = Vital.Own.Line("Symmetric");
      }
      else {
        Text = Path.GetFileName(file);
      }
    }
    // -------
    
    void CatchKey(object o, KeyEventArgs e) {
      if ( e.Control ) {
        switch ( e.KeyCode ) {
          case Keys.C: Copy(); break;
          
          case Keys.S: {
            if ( e.Shift ) {
              SaveAs();
              break;
            }
            
            Save();
            break;
          }
          
          case Keys.O: Open(); break;
          
          case Keys.Z: Undo(); break;
          case Keys.Y: Redo(); break;
          
          case Keys.Up: {
            // Ctrl+Up from size 1 jumps to 10 rather than 11, so sizes step through 10, 20, 30;
            // any other size simply gains 10.
            if ( bar.BrushSize == 1 ) {
              bar.BrushSize = 10;
            }
            else bar.BrushSize += 10;
            
            break;
          }
          
          case Keys.Down:
            bar.BrushSize -= 10;
            break;
        }
      }
      else switch ( e.KeyCode ) {
        // Each press halves every pixel's alpha, so repeated presses fade the drawing further. The
        // result enters history only at the next mouse release on the canvas.
        case Keys.Space:
          Trace();
          break;
        
        case Keys.F1:
          // Shows About modally and disposes it once it closes.
          using (About about = new About()) about.ShowDialog();
          break;
        
        case Keys.Up:
          bar.BrushSize += 1;
          break;
        
        case Keys.Down:
          bar.BrushSize -= 1;
          break;
      }
    }

    /// <summary>
    /// History stores its own clone, so later drawing on the surface does not alter the recorded
    /// step.
    /// </summary>
    void Remember() {
      history.Remember( canvas.Surface );
      
      RevealHistoryState();
    }

    /// <summary>
    /// A bitmap taken from history may be smaller than the current window, so it is grown before it
    /// is shown.
    /// </summary>
    void RevealHistory() {
      RevealHistoryState();

      canvas.AdmitResize();
      canvas.Fresh();
    }

    void Undo() {
      // Guarded here because History.Undo and Redo move the caret without any bounds check.
      if ( !history.CanUndo ) return;

      canvas.Surface = history.Undo();

      RevealHistory();
    }

    void Redo() {
      if ( !history.CanRedo ) return;

      canvas.Surface = history.Redo();

      RevealHistory();
    }

    /// <summary>
    /// Locks the whole surface as 32-bit ARGB, whose bytes sit in memory as blue, green, red,
    /// alpha. Byte 3 of each pixel is therefore alpha, and halving it turns an opaque 255 into 127.
    /// </summary>
    unsafe void Trace() {
      BitmapData data = canvas.Surface.LockBits(
        new Rectangle(0, 0,
          canvas.Surface.Width,
          canvas.Surface.Height
        ),

        ImageLockMode.ReadWrite,

        PixelFormat.Format32bppArgb
      );

      for ( int y = 0; y < data.Height; y++ ) {
        // Stride is the row length in bytes and may exceed Width * 4, so each row's start is
        // computed from it.
        byte* row = (byte*)( data.Scan0 + y * data.Stride );

        for ( int x = 0; x < data.Width; x++ ) {
          *( row + ( x * 4 + 3 ) ) =
            (byte)( *( row + ( x * 4 + 3 ) ) / 2 );
        }
      }

      canvas.Surface.UnlockBits(data);
      
      canvas.Fresh();
    }
  }
}
