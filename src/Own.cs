using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BELVOVEX.Vital {

  /// <summary>
  /// The program's own resources, embedded under their file names: images, icon, cursor, the
  /// tables of lines ("en.lines": key=value) and the texts ("Help.en.txt").
  /// </summary>
  static class Own {
    public static string Tongue = "en";

    static Stream Resource(string name) {
      return typeof(Own).Assembly.GetManifestResourceStream(name);
    }

    /// <summary>
    /// A name without an extension is a .png.
    /// </summary>
    public static System.Drawing.Image Image(string name) {
      return System.Drawing.Image.FromStream(
        Resource(Path.HasExtension(name) ? name : name + ".png")
      );
    }

    public static System.Drawing.Icon Icon(string name) {
      return new System.Drawing.Icon(Resource(name + ".ico"));
    }

    public static System.Windows.Forms.Cursor Cursor(string name) {
      return new System.Windows.Forms.Cursor(Resource(name + ".cur"));
    }

    /// <summary>
    /// The codes of every language that has a table of lines.
    /// </summary>
    public static string[] Tongues {
      get {
        return typeof(Own).Assembly.GetManifestResourceNames()
          .Where(n => n.EndsWith(".lines"))
          .Select(n => n.Substring(0, n.Length - ".lines".Length))
          .ToArray();
      }
    }

    public static string Line(string key) {
      return Line(key, Tongue);
    }

    public static string Line(string key, string tongue) {
      Stream table = Resource(tongue + ".lines");

      if ( table != null ) {
        using ( StreamReader reader = new StreamReader(table) ) {
          string line;

          while ( (line = reader.ReadLine()) != null ) {
            int split = line.IndexOf('=');

            if ( split > 0 && line.Substring(0, split) == key ) {
              return line.Substring(split + 1);
            }
          }
        }
      }

      return key;
    }

    public static string Text(string name) {
      Stream text = Resource(name + "." + Tongue + ".txt")
                 ?? Resource(name + ".en.txt");

      using ( StreamReader reader = new StreamReader(text) ) {
        return reader.ReadToEnd();
      }
    }

    /// <summary>
    /// Joins the lines of each paragraph with a space, so the box wraps them itself; paragraphs
    /// stay a blank line apart.
    /// </summary>
    public static string Scratch(string text) {
      return String.Join("\n\n",
        Regex.Split(text.Replace("\r", "").Trim(), @"\n\s*\n")
          .Select(p => Regex.Replace(p.Trim(), @"\s*\n\s*", " "))
      );
    }
  }
}
