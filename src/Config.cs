using Microsoft.Win32;

namespace BELVOVEX.Symmetric {
  /// <summary>
  /// Settings live under HKCU\Software\Symmetric; CreateSubKey also opens the key if it already
  /// exists.
  /// </summary>
  class Config {
    public static readonly RegistryKey K;

    static Config() {
      K = Registry.CurrentUser.CreateSubKey(@"Software\Symmetric");
    }

    /// <summary>
    /// Names without a default return null when unset.
    /// </summary>
    public static object Get(string value) {
      object def = null;

      switch(value) {
        case "Tongue":    def = "en"; break;
        case "UndoSteps": def = "32"; break;
      }

      return K.GetValue(value, def);
    }

    public static void Set(string name, object value) {
      K.SetValue(name, value);
    }
  }
}
