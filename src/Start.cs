/*
 * Sets the interface language from the stored setting before any window exists. It then runs the
 * main window, opening the first command-line argument as a file when one is given.
 */
using System;
using System.Windows.Forms;

namespace BELVOVEX.Symmetric {

  class Start {
    [STAThread]
    static void Main(string[] args) {
      Vital.Own.Tongue = (string)Config.Get("Tongue");

      if ( args.Length > 0 ) {
        Application.Run( new Face(args[0]) );
      }
      else {
        Application.Run( new Face(null) );
      }
    }
  }
}
