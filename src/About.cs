/*
 * Builds a fixed-size dialog whose caption shows the product name and version. It holds a tab
 * control with a settings page and a help page, plus two link labels in a strip along the bottom.
 * The settings page writes to Config as soon as one of its controls changes. Its labels, and the
 * help page's text, come from Vital.Own. Clicking the web link passes its text to Process.Start,
 * and clicking the mail link passes the same call its text prefixed with "mailto:".
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace BELVOVEX.Symmetric {

  class About: Form {
    readonly TabControl tabs = new TabControl();
    readonly LinkLabel link = new LinkLabel();
    readonly LinkLabel mail = new LinkLabel();

    public About() {
      // -----
      // Formed
      // *****

      Text = Application.ProductName + " "
           + Application.ProductVersion;

      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox     = false;
      MinimizeBox     = false;

      StartPosition   = FormStartPosition.CenterParent;
      ClientSize      = new Size(400, 300);

      tabs.Location = new Point(10, 10);
      // The tab control is 20 pixels narrower and 40 shorter than the client area. This leaves a
      // 10-pixel margin at the sides and top and a strip at the bottom for the links; at 400 by
      // 300 it gives 380 by 260.
      tabs.Size     = new Size(ClientSize.Width  -  20,
                               ClientSize.Height -  40);

      // Anchored on all four sides, the tab control keeps these margins if the client area changes
      // size.
      tabs.Anchor = AnchorStyles.Top    | AnchorStyles.Bottom |
                    AnchorStyles.Left   | AnchorStyles.Right;

      Controls.Add(tabs);

      // -----
      // About tabs
      // *****
      
      tabs.Controls.Add(new SettingsTab());
      tabs.Controls.Add(new HelpTab());

      // -----
      // Links
      // *****
      
      link.Text = "http://soft.example/symmetric/";
      
      link.AutoSize = true;
      // Sits 22 pixels above the bottom of the client area, inside the strip left below the tabs.
      link.Location = new Point(10, ClientSize.Height - 22);

      link.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

      // The link's own text is what gets opened, so changing the displayed address changes the
      // target too.
      link.Click += delegate {
        Process.Start(link.Text);
      };

      Controls.Add(link);

      mail.Text = "symmetric@mail.example";

      mail.AutoSize = true;
      // Right-aligned: the label's right edge ends 20 pixels in from the client area's right edge,
      // level with the web link.
      mail.Location = new Point(ClientSize.Width - mail.Width - 20,
                                ClientSize.Height - 22);

      mail.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

      mail.Click += delegate {
        // Any exception from starting the mail handler is swallowed, so a click with no program
        // registered for mailto does nothing.
        try {
          Process.Start("mailto:" + mail.Text);
        }
        catch { }
      };

      Controls.Add(mail);
    }
    // ///////////

    class SettingsTab: TabPage {
      private Label tongueLabel;
      private TongueCombo tongueCombo;

      private Label stepsLabel;
      private NumericUpDown stepsSpin;
      
      private Label noteLabel;

      /// <summary>
      /// Lays out two rows of label and control, at y 32 and 64, with labels starting at x 32 and
      /// controls at x 150.
      /// </summary>
      public SettingsTab() {
        // -----
        // Formed
        // *****

        Text = Vital.Own.Line("Settings");
        
        // Common values
        
        int firstRow = 32;
        int secondRow = 64;
        
        int margin = 32;
        int column = 150;

        // 150 - 32 - 10 = 108, so a label ending at x 140 leaves a 10-pixel gap before the control
        // column.
        int labelWidth = column - margin - 10;
        int width = 150;

        // Settings
        // ********
        
        tongueLabel = new Label();
        tongueLabel.Text = Vital.Own.Line("Language:");

        tongueLabel.Top   = firstRow;
        tongueLabel.Left  = margin;
        tongueLabel.Width = labelWidth;

        Controls.Add(tongueLabel);
        
        tongueCombo = new TongueCombo();

        tongueCombo.Top   = firstRow;
        tongueCombo.Left  = column;
        tongueCombo.Width = width;
        
        // The chosen language is stored at once, but Start reads "Tongue" only at launch, so it
        // takes effect after a restart.
        tongueCombo.TongueSelected += (t) => {
          Config.Set("Tongue", t);
        };
        
        Controls.Add(tongueCombo);
        
        // Undo steps
        
        stepsLabel = new Label();
        
        stepsLabel.Top   = secondRow;
        stepsLabel.Left  = margin;
        stepsLabel.Width = labelWidth;
        
        stepsLabel.Text = Vital.Own.Line("Undo steps:");
        
        Controls.Add(stepsLabel);
        
        stepsSpin = new NumericUpDown();
        
        stepsSpin.Left  = column;
        stepsSpin.Top   = secondRow;
        stepsSpin.Width = 64;
        
        // The stored value must lie within 1 to 1024, because assigning a NumericUpDown value
        // outside Minimum..Maximum throws ArgumentOutOfRangeException.
        stepsSpin.Minimum = 1;
        stepsSpin.Maximum = 1024;
        
        // Config.Get returns the string "32" when nothing is stored, while the handler below
        // stores a decimal; Convert.ToInt32 accepts both forms.
        stepsSpin.Value = Convert.ToInt32(Config.Get("UndoSteps"));
        stepsSpin.ValueChanged += delegate {
          // Face reads UndoSteps only when it is constructed, so an open window keeps its current
          // history depth.
          Config.Set("UndoSteps", stepsSpin.Value);
        };
        
        Controls.Add(stepsSpin);
        
        // Note
        // ****

        noteLabel = new Label();

        noteLabel.Text = Vital.Own.Line("RestartForChanges");

        // 64 * 2 = 128, placing the note a full row below the undo row.
        noteLabel.Top  = secondRow * 2;
        noteLabel.Left = margin;
        
        noteLabel.Width  = ClientSize.Width + 100;
        // Room for a wrapped note.
        noteLabel.Height = 50;

        Controls.Add(noteLabel);
      }
    }

    /// <summary>
    /// Help page: a read-only rich text box that fills the page and scrolls vertically. Its text is
    /// Vital.Own.Text("Help") passed through Vital.Own.Scratch.
    /// </summary>
    class HelpTab: TabPage {
      readonly RichTextBox box = new RichTextBox();

      public HelpTab() {
        Text = Vital.Own.Line("Help");

        // Content
        box.Font = new Font("Times New Roman", 10);

        box.ReadOnly  = true;
        box.Dock      = DockStyle.Fill;
        box.ScrollBars= RichTextBoxScrollBars.Vertical;

        box.Text = Vital.Own.Scratch(
          Vital.Own.Text("Help")
        );

        Controls.Add(box);
      }
    }
  }
}
