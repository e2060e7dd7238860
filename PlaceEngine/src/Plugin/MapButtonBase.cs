using System.Drawing;

namespace PlaceEngine.Plugin {
    /// <summary>
    /// Marks a class that PluginLoader may create from a plug-in DLL.
    /// </summary>
    public interface PEPluginBase {
    }

    /// <summary>
    /// A map button: the main window shows its image and name, and opens the address that OnClick
    /// gives for a place.
    /// </summary>
    public interface MapButtonBase {
        string DisplayName { get; }
        Image ImgEdit { get; }
        string OnClick( double lat, double lng, string lang );
    }
}
