/*
 * Keeps program settings as values under the current user's Software\Symmetric registry key, which
 * the static constructor creates or opens once. Get falls back to a built-in default for "Tongue"
 * and "UndoSteps", and to null for any other name.
 */
using Microsoft.Win32;

namespace BELVOVEX.Symmetric {
  class Config {
    public static readonly RegistryKey Key;

    static Config() {
      Key = Registry.CurrentUser.CreateSubKey(@"Software\Symmetric");
    }

    public static object Get(string name) {
      object def = null;

      switch(name) {
        case "Tongue":    def = "en"; break;
        case "UndoSteps": def = "32"; break;
      }

      return Key.GetValue(name, def);
    }

    public static void Set(string name, object value) {
      Key.SetValue(name, value);
    }
  }
}
