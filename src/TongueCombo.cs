using System.Windows.Forms;

namespace BELVOVEX.Symmetric {

  /// <summary>
  /// Lists each language under its own name; the index of a name is the index of its code.
  /// </summary>
  class TongueCombo: ComboBox {
    public event TongueHandler TongueSelected;

    readonly string[] tongues = Vital.Own.Tongues;

    public TongueCombo() {
      DropDownStyle = ComboBoxStyle.DropDownList;

      foreach ( string tongue in tongues ) {
        Items.Add(Vital.Own.Line("Tongue", tongue));
      }

      SelectedIndex = System.Array.IndexOf(tongues, Vital.Own.Tongue);

      // Attached after filling, so showing the current language raises nothing.
      SelectedIndexChanged += delegate {
        if ( TongueSelected != null ) TongueSelected(tongues[SelectedIndex]);
      };
    }
  }
}
