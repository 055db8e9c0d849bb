/*
 * Drives the main window and the settings dialog without real input: protected OnX handlers are
 * raised and private fields are read through reflection. Main builds a Face, Stroke and Key send
 * it mouse and key events, Alpha reads the drawn surface back in canvas coordinates, and Button
 * finds toolbar items by their translated text. Own.Tongue and the stored Config values are shared
 * by every test, so tests that change them restore them in finally. Parallel test runs are turned
 * off for the assembly, because the tests also share the clipboard and the application's open
 * forms.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BELVOVEX.Vital;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BELVOVEX.Symmetric.Tests {

  public class Jobs {
    const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>
    /// The field is looked up on the object's own runtime type, so it must be declared there. A
    /// wrong name gives null from GetField, and the GetValue call then throws.
    /// </summary>
    static T Field<T>(object o, string name) {
      return (T)o.GetType().GetField(name, Hidden).GetValue(o);
    }

    /// <summary>
    /// The method is looked up on Control, but Invoke dispatches virtually, so any override on the
    /// actual control runs, as it would for real input.
    /// </summary>
    static void Raise(Control c, string on, EventArgs e) {
      typeof(Control).GetMethod(on, Hidden).Invoke(c, new object[] { e });
    }

    /// <summary>
    /// As Start.Main builds it.
    /// </summary>
    static Face Main(string file = null) {
      // Button matches items against Own.Line, so the language set here must be the one the window
      // is built under.
      Own.Tongue = (string)Config.Get("Tongue");
      return new Face(file);
    }

    /// <summary>
    /// Keys go to the form itself, not to the canvas.
    /// </summary>
    static void Key(Face face, Keys keys) {
      Raise(face, "OnKeyDown", new KeyEventArgs(keys));
    }

    /// <summary>
    /// Press at the first point, move through the rest and release at the last. A single point
    /// gives a press and a release on the same spot.
    /// </summary>
    static void Stroke(Face face, MouseButtons button, params Point[] points) {
      Symvas canvas = Field<Symvas>(face, "canvas");
      Raise(canvas, "OnMouseDown", new MouseEventArgs(button, 1, points[0].X, points[0].Y, 0));
      foreach (Point p in points.Skip(1))
        Raise(canvas, "OnMouseMove", new MouseEventArgs(button, 0, p.X, p.Y, 0));
      Raise(canvas, "OnMouseUp", new MouseEventArgs(button, 1, points.Last().X, points.Last().Y, 0));
    }

    /// <summary>
    /// Alpha of the surface pixel under the canvas point, mirrored as asked.
    /// </summary>
    static int Alpha(Face face, int x, int y, bool flipX = false, bool flipY = false) {
      Symvas canvas = Field<Symvas>(face, "canvas");
      Bitmap s = canvas.Surface;
      // The surface may be larger than the canvas and is centred on it, so canvas coordinates are
      // shifted by half the difference. A 600-wide surface on a 500-wide canvas moves x by 50.
      // Mirroring then maps x to Width - x.
      x += (s.Width - canvas.ClientSize.Width) / 2;
      y += (s.Height - canvas.ClientSize.Height) / 2;
      return s.GetPixel(flipX ? s.Width - x : x, flipY ? s.Height - y : y).A;
    }

    static ToolStripItem Button(Face face, string text) {
      // First throws if no item has that translated text.
      return Field<ToolBar>(face, "bar").Items.Cast<ToolStripItem>().First(i => i.Text == Own.Line(text));
    }

    /// <summary>
    /// A null old value means the setting was absent before, so it is deleted rather than written
    /// back.
    /// </summary>
    static void Restore(string name, object old) {
      if (old == null) Config.Key.DeleteValue(name, false); else Config.Set(name, old);
    }

    [Fact]
    public void MainWindowLoadsItsResources() {
      using (Face face = Main()) {
        Assert.NotNull(face.Icon);
        Assert.NotSame(Cursors.Default, Field<Symvas>(face, "canvas").Cursor);
        Assert.All(Field<ToolBar>(face, "bar").Items.OfType<ToolStripButton>(), b => Assert.NotNull(b.Image));
        Assert.NotNull(Field<Palette>(Field<ToolBar>(face, "bar"), "palette").Image);
        Assert.Equal("Symmetric", face.Text);
      }
      // A name without an extension is read as the .png, and a name with one is read as given.
      Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, Own.Image("Vertical").RawFormat.Guid);
      Assert.Equal(System.Drawing.Imaging.ImageFormat.Gif.Guid, Own.Image("Vertical.gif").RawFormat.Guid);
    }

    [Theory]
    [InlineData("No symmetry", false, false)]
    [InlineData("Vertical symmetry", true, false)]
    [InlineData("Horizontal symmetry", false, true)]
    [InlineData("Quadrilateral symmetry", true, true)]
    public void StrokeIsMirroredAsTheSymmetrySays(string button, bool vertical, bool horizontal) {
      using (Face face = Main()) {
        Button(face, button).PerformClick();
        // The stroke runs from 100 to 120 along y 50, so its midpoint 110 must be painted whatever
        // the symmetry. Each mirrored copy is expected only where the symmetry calls for it.
        Stroke(face, MouseButtons.Left, new Point(100, 50), new Point(120, 50));

        Assert.Equal(255, Alpha(face, 110, 50));
        Assert.Equal(vertical, Alpha(face, 110, 50, true) > 0);
        Assert.Equal(horizontal, Alpha(face, 110, 50, false, true) > 0);
        Assert.Equal(vertical && horizontal, Alpha(face, 110, 50, true, true) > 0);
      }
    }

    [Fact]
    public void RightButtonErasesMirrored() {
      using (Face face = Main()) {
        Bitmap s = Field<Symvas>(face, "canvas").Surface;
        // The surface is filled opaque first, so erasing shows up as alpha 0.
        using (Graphics g = Graphics.FromImage(s)) g.Clear(Color.Red);

        Stroke(face, MouseButtons.Right, new Point(100, 50));

        Assert.Equal(0, Alpha(face, 100, 50));
        Assert.Equal(0, Alpha(face, 100, 50, true));
        // A point 20 pixels below the erased spot stays opaque, so the eraser at its starting size
        // reaches less than that.
        Assert.Equal(255, Alpha(face, 100, 70));
      }
    }

    [Fact]
    public void PaletteClickSetsTheColor() {
      using (Face face = Main()) {
        ToolBar bar = Field<ToolBar>(face, "bar");
        Palette palette = Field<Palette>(bar, "palette");
        Bitmap colors = new Bitmap(Own.Image("Colors"));

        // The image is stretched over the palette; past the right edge the last column is taken.
        foreach (int x in new[] { palette.ClientSize.Width / 2, 500 }) {
          Raise(palette, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0));
          // The expected column is x * image width / palette width, capped at the last column.
          // With a 200-wide palette and a 100-wide image, x 100 picks column 50, and x 500 would
          // give 250 and is capped at 99.
          Color expected = colors.GetPixel(Math.Min(x * colors.Width / palette.ClientSize.Width, colors.Width - 1), 0);
          Assert.Equal(expected, bar.Color);
          Assert.Equal(expected, Field<Symvas>(face, "canvas").Color);
        }
      }
    }

    [Fact]
    public void SymmetryButtonSetsTheCanvasAndIsTheOnlyOneChecked() {
      using (Face face = Main()) {
        Button(face, "Horizontal symmetry").PerformClick();

        Assert.Equal(Symmetries.Horizontal, Field<Symvas>(face, "canvas").Symmetry);
        // Exactly one button may be checked, and it must be the one just clicked.
        Assert.Equal(new[] { Own.Line("Horizontal symmetry") },
          Field<ToolBar>(face, "bar").Items.OfType<ToolStripButton>().Where(b => b.Checked).Select(b => b.Text));
      }
    }

    [Fact]
    public void KeysStepTheBrushSizeWithinItsRange() {
      using (Face face = Main()) {
        ToolBar bar = Field<ToolBar>(face, "bar");
        Symvas canvas = Field<Symvas>(face, "canvas");

        // Plain arrows step by one from the starting size 2. Ctrl+Up from 1 lands on 10 and then
        // 20, so it steps to the next multiple of ten. Ten more Ctrl+Up presses stop at 99.
        Key(face, Keys.Down);
        Assert.Equal(1, bar.BrushSize);
        Key(face, Keys.Up);
        Assert.Equal(2, bar.BrushSize);
        Key(face, Keys.Down);
        Key(face, Keys.Control | Keys.Up);
        Assert.Equal(10, bar.BrushSize);
        Key(face, Keys.Control | Keys.Up);
        Assert.Equal(20, bar.BrushSize);
        Key(face, Keys.Control | Keys.Down);
        Assert.Equal(10, canvas.BrushSize);
        for (int i = 0; i < 10; i++) Key(face, Keys.Control | Keys.Up);
        Assert.Equal(99, bar.BrushSize);

        Stroke(face, MouseButtons.Left, new Point(100, 100));
        // At size 99 the dot covers a point 40 pixels from its centre but not one 55 away.
        Assert.Equal(255, Alpha(face, 140, 100));
        Assert.Equal(0, Alpha(face, 155, 100));
      }
    }

    [Fact]
    public void UndoAndRedoStrokesWithinTheSetDepth() {
      // The raw stored value is kept so that Restore can put it back, or delete the setting if it
      // was absent.
      object old = Config.Key.GetValue("UndoSteps");
      // The settings test shows that History keeps one state more than UndoSteps (5 gives 6), so
      // two steps here means three states.
      Config.Set("UndoSteps", 2);
      try {
        using (Face face = Main()) {
          ToolBar bar = Field<ToolBar>(face, "bar");
          Assert.False(bar.CanUndo);

          Stroke(face, MouseButtons.Left, new Point(10, 10));
          Assert.True(bar.CanUndo);
          Key(face, Keys.Control | Keys.Z);
          Assert.Equal(0, Alpha(face, 10, 10));
          Assert.True(bar.CanRedo);
          Key(face, Keys.Control | Keys.Y);
          Assert.Equal(255, Alpha(face, 10, 10));
          Assert.False(bar.CanRedo);

          Key(face, Keys.Control | Keys.Z);
          // A new stroke after an undo drops the redo.
          Stroke(face, MouseButtons.Left, new Point(10, 20));
          Assert.False(bar.CanRedo);
          Assert.True(bar.CanUndo);
          Assert.Equal(0, Alpha(face, 10, 10));

          // Blank, 20, 30, 40: three steps deep, so only two undos are left and blank is gone.
          Stroke(face, MouseButtons.Left, new Point(10, 30));
          Stroke(face, MouseButtons.Left, new Point(10, 40));
          Button(face, "Undo").PerformClick();
          Button(face, "Undo").PerformClick();
          Assert.False(bar.CanUndo);
          Assert.Equal(255, Alpha(face, 10, 20));
          Assert.Equal(0, Alpha(face, 10, 30));
        }
      }
      finally {
        Restore("UndoSteps", old);
      }
    }

    [Fact]
    public void SpaceHalvesEveryAlpha() {
      using (Face face = Main()) {
        Stroke(face, MouseButtons.Left, new Point(100, 100));
        Key(face, Keys.Space);
        // Halving 255 with integer division gives 127.
        Assert.Equal(127, Alpha(face, 100, 100));
      }
    }

    [Fact]
    public void SaveThenOpenKeepsTheStrokeAndGrowsThePictureToTheCanvas() {
      string path = Path.Combine(Path.GetTempPath(), "symmetric-test.png");
      // Wider than the canvas and shorter: it keeps its width and grows in height.
      using (Bitmap wide = new Bitmap(600, 80)) {
        wide.SetPixel(0, 0, Color.Red);
        wide.Save(path);
      }

      using (Face face = Main(path)) {
        Symvas canvas = Field<Symvas>(face, "canvas");
        // The picture keeps its 600 width and grows to the canvas height. Its red top-left pixel
        // moves down by half the added height and stays at x 0, so growth is centred vertically.
        Assert.Equal(new Size(600, canvas.ClientSize.Height), canvas.Surface.Size);
        Assert.Equal(Color.Red.ToArgb(), canvas.Surface.GetPixel(0, (canvas.ClientSize.Height - 80) / 2).ToArgb());
        Assert.Equal("symmetric-test.png", face.Text);

        Stroke(face, MouseButtons.Left, new Point(30, 30));
        // Saving comes before the undo, so the file keeps the stroke, and the second open finds it
        // at 30,30.
        Key(face, Keys.Control | Keys.S);
        // Undo goes back to the opened picture.
        Key(face, Keys.Control | Keys.Z);
        Assert.Equal(0, Alpha(face, 30, 30));
        Assert.Equal(Color.Red.ToArgb(), canvas.Surface.GetPixel(0, (canvas.ClientSize.Height - 80) / 2).ToArgb());
      }

      using (Face face = Main(path)) {
        Assert.Equal(255, Alpha(face, 30, 30));
      }

      // A file that is no picture is told of in a box, and the window starts blank.
      File.WriteAllText(path, "no picture");
      // The error box blocks inside the Face constructor. A forms timer therefore polls every 100
      // ms while the box runs its message loop, keeps the caption of the first form that is not a
      // Face, closes it and stops.
      string told = null;
      Timer close = new Timer { Interval = 100 };
      close.Tick += delegate {
        Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => !(f is Face));
        if (box == null) return;
        told = box.Text;
        box.Close();
        close.Stop();
      };
      close.Start();
      using (Face face = Main(path)) {
        Assert.Equal("symmetric-test.png", told);
        Assert.Equal("Symmetric", face.Text);
      }
      File.Delete(path);
    }

    [Fact]
    public void CtrlCCopiesThePicture() {
      using (Face face = Main()) {
        // Clearing first shows that the image comes from Ctrl+C and not from an earlier run.
        Clipboard.Clear();
        Assert.False(Clipboard.ContainsImage());
        Key(face, Keys.Control | Keys.C);
        // Mono hands no image back from the X clipboard, but tells that it holds one.
        Assert.True(Clipboard.ContainsImage());
      }
    }

    [Fact]
    public void MaximisingGrowsThePictureCentred() {
      using (Face face = Main()) {
        Symvas canvas = Field<Symvas>(face, "canvas");
        // The red marker at the surface origin should end up shifted by half the growth in each
        // direction if the picture stays centred.
        canvas.Surface.SetPixel(0, 0, Color.Red);
        Size before = canvas.Surface.Size;

        // With no window manager under Xvfb, the state and the size a manager would set are set
        // here.
        face.WindowState = FormWindowState.Maximized;
        face.Size = new Size(800, 600);

        Size after = canvas.Surface.Size;
        Assert.True(after.Width > before.Width && after.Height > before.Height);
        Assert.Equal(Color.Red.ToArgb(), canvas.Surface.GetPixel(
          (after.Width - before.Width) / 2, (after.Height - before.Height) / 2).ToArgb());
      }
    }

    [Fact]
    public void LinesAndTextsFollowTheTongue() {
      // Own.Tongue is static and read by the other tests, so it is put back in finally.
      string tongue = Own.Tongue;
      try {
        Own.Tongue = "de";
        Assert.Equal("Rückgängig", Own.Line("Undo"));
        // An unknown key comes back unchanged.
        Assert.Equal("Unknown", Own.Line("Unknown"));
        Assert.StartsWith("Symmetric ist", Own.Text("Help"));

        Own.Tongue = "en";
        Assert.Equal("Undo", Own.Line("Undo"));
        string english = Own.Text("Help");
        // There is no help text for xx, so Text falls back to the English one.
        Own.Tongue = "xx";
        Assert.Equal(english, Own.Text("Help"));
      }
      finally {
        Own.Tongue = tongue;
      }
    }

    [Fact]
    public void ScratchJoinsTheLinesOfEachParagraph() {
      // Carriage returns go, the lines inside a paragraph are joined by a space, and the trailing
      // newline is trimmed away.
      Assert.Equal("One two\n\nthree four", Own.Scratch("One\ntwo\r\n\r\nthree\nfour\n"));
    }

    [Fact]
    public void SettingsTabStoresTheLanguageAndTheUndoSteps() {
      object oldTongue = Config.Key.GetValue("Tongue"), oldSteps = Config.Key.GetValue("UndoSteps");
      // With Tongue at en, the combo starts with English selected.
      Own.Tongue = "en";
      try {
        using (About about = new About()) {
          TabPage settings = Field<TabControl>(about, "tabs").TabPages[0];
          ComboBox tongues = settings.Controls.OfType<TongueCombo>().Single();
          Assert.Equal("English", tongues.SelectedItem);

          // Setting the item from code fires the combo's change event as a user's pick would, and
          // the chosen code ends up stored as Tongue.
          tongues.SelectedItem = "Deutsch";
          Assert.Equal("de", Config.Get("Tongue"));

          // The new undo depth is read by the next window: 5 steps give a History depth of 6.
          settings.Controls.OfType<NumericUpDown>().Single().Value = 5;
        }
        using (Face face = Main()) {
          Assert.Equal(6, Field<History>(face, "history").Depth);
        }
      }
      finally {
        Restore("Tongue", oldTongue);
        Restore("UndoSteps", oldSteps);
      }
    }
  }
}
