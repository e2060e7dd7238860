/*
 * Keeps the one map button in use and finds alternatives among plugins. Load lists the built-in
 * default followed by the plugin types found in the plugin directory, and LoadButtons turns that
 * list into instances. FromConf restores the button saved in the settings, falling back to the
 * default whenever the saved one cannot be loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PlaceEngine.Plugin {
    public class MapButtonManager {

        private static MapButtonManager instance = null;
        private MapButtonBase currentButton = new MapButtonDefault();

        private MapButtonManager() {}

        public static MapButtonManager I {
            get {
                if( instance == null ) {
                    instance = new MapButtonManager();
                }
                return instance;
            }
        }

        public MapButtonBase CurrentButton {
            get { return currentButton; }
            set { currentButton = value; }
        }

        public PluginInfo[] Load() {
            PluginLoader loader = new PluginLoader( PEConf.Instance.IsDebugVerifyPluginSignature );

            loader.LoadPlugins( typeof( MapButtonBase ) );
            List<PluginInfo> pluginInfos = loader.PluginInfos;
            MapButtonDefault defaultButton = new MapButtonDefault();
            PluginInfo defaultButtonInfo = new PluginInfo(
                    Application.ExecutablePath, defaultButton.GetType().FullName );
            // Index 0 is always the built-in default, listed against the executable path.
            pluginInfos.Insert( 0, defaultButtonInfo );

            return pluginInfos.ToArray();
        }

        public MapButtonBase[] LoadButtons() {
            List<MapButtonBase> buttons = new List<MapButtonBase>();
            PluginInfo[] infos = this.Load();
            foreach( PluginInfo info in infos ) {
                try {
                    // A failing constructor or a type that is not a MapButtonBase throws into the
                    // catch and is skipped, so the array may be shorter than the list.
                    MapButtonBase button = (MapButtonBase)info.CreateInstance();
                    if( button != null ) {
                        buttons.Add( button );
                    }
                }
                catch( Exception ) {
                }
            }
            return buttons.ToArray();
        }

        public MapButtonBase FindButtonByClassName( string dllPath, string typeFullName ) {
            PEPluginBase plugin = null;
            try {
                // A null result from LoadFirst makes the next line throw, which the catch turns
                // into a null return; a plugin of another type also returns null.
                PluginInfo pluginInfo = PluginLoader.LoadFirst( dllPath, typeFullName, PEConf.Instance.IsDebugVerifyPluginSignature );
                plugin = pluginInfo.CreateInstance();
                if( !( plugin is MapButtonBase ) ) {
                    plugin = null;
                }
            }
            catch( Exception ) {
            }
            return (MapButtonBase)plugin;
        }

        public void FromConf( PlaceEngine.PEConf conf ) {
            try {
                // A null path means nothing was saved, so the default is used. An empty path skips
                // the lookup and keeps the current button, which is replaced only if it is null.
                if( conf.MapButtonDllPath == null ) {
                    this.currentButton = new MapButtonDefault();
                    return;
                }
                if( conf.MapButtonDllPath.Length > 0 ) {
                    this.currentButton = I.FindButtonByClassName( conf.MapButtonDllPath, conf.MapButtonTypeFullName );
                }
                if( this.currentButton == null ) {
                    this.currentButton = new MapButtonDefault();
                }
            }
            catch( Exception ) {
                this.currentButton = new MapButtonDefault();
            }
        }
    }
}
