/*
 * Finds plugin types in DLLs, either by scanning a directory with a PluginSearcher or by probing
 * one DLL. When verification is on, a DLL is loaded only after its signature checks out against
 * the file hash and the embedded public key. A type qualifies when it is a public, non-abstract
 * class whose full name equals the requested name or which implements an interface of that name.
 * Each match becomes a PluginInfo of DLL path and type name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PlaceEngine.Plugin {
    public class PluginLoader {
        /// <summary>
        /// Public key passed to VerifySignature for every DLL; replacing it changes which signed
        /// DLLs are accepted.
        /// </summary>
        private const string PUBLIC_KEY = "-----BEGIN PUBLIC KEY-----\n" +
                "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDCArLQSXaF380yKhTWOS9UD3hu\n" +
                "famCfKzxeCnvYSinBzgI0T1kPToKwZOBeRqH7qgI9vwZFwoP7fm3c9uMbNqVMxtl\n" +
                "OBYM+nQnPFki1ToYgAqU559HTZCaqBNPG24ouI8okPi/gUQxyVkBCqvB5oCVWINP\n" +
                "R6Gzj9lvq+rs1go/qwIDAQAB\n" +
                "-----END PUBLIC KEY-----";
        /// <summary>
        /// Grows with each LoadPlugins call and is never cleared, so scanning twice lists every
        /// type twice.
        /// </summary>
        private List<PluginInfo> pluginInfos = new List<PluginInfo>();
        private string dirPath;
        private PluginSearcher searcher;
        private bool isVerifySignature;
        public PluginLoader( bool isVerifySignature ) :
                this( PlaceEngine.PEEnv.I.PluginDirPath, new PluginSearcher(), isVerifySignature ) {
        }
        public PluginLoader( string dirPath, PluginSearcher searcher, bool isVerifySignature ) {
            this.dirPath = dirPath;
            this.searcher = searcher;
            this.isVerifySignature = isVerifySignature;
        }
        public List<PluginInfo> PluginInfos {
            get {
                return pluginInfos;
            }
        }
        public void LoadPlugins( Type type ) {
            // A missing directory gives no plugins rather than an error.
            if( !Directory.Exists( dirPath ) ) return;
            IEnumerable<string> paths = searcher.GetEnumerator( dirPath );
            foreach( string path in paths ) {
                loadPlugin( path, type );
            }
        }
        private void loadPlugin( string dllPath, Type type ) {
            // Any exception, from reading the signature through GetTypes, skips this DLL silently.
            try {
                if( this.isVerifySignature ) {
                    string signature = PluginUtils.LoadSignature( dllPath );
                    string hash = PluginUtils.MakeFileHash( dllPath );
                    // A DLL that fails verification is skipped before Assembly.LoadFrom, so its
                    // code is never loaded.
                    if( false == PluginUtils.VerifySignature( signature, hash, PUBLIC_KEY ) ) {
                        return;
                    }
                }
                // Once loaded, an assembly stays in the application domain even if none of its
                // types match.
                Assembly asm = Assembly.LoadFrom( dllPath );
                foreach( Type plugin in asm.GetTypes() ) {
                    if( isValidType( plugin, type.FullName ) ) {
                        pluginInfos.Add( new PluginInfo( dllPath, plugin.FullName ) );
                    }
                }
            }
            catch( Exception ) {
            }
        }
        public static PluginInfo LoadFirst( string dllPath, Type type, bool isVerifySignature ) {
            return LoadFirst( dllPath, type.FullName, isVerifySignature );
        }
        /// <summary>
        /// Returns the first qualifying type in GetTypes order, or null when none matches,
        /// verification fails or anything throws.
        /// </summary>
        public static PluginInfo LoadFirst( string dllPath, string typeFullName, bool isVerifySignature ) {
            try {
                if( isVerifySignature ) {
                    string signature = PluginUtils.LoadSignature( dllPath );
                    string hash = PluginUtils.MakeFileHash( dllPath );
                    if( false == PluginUtils.VerifySignature( signature, hash, PUBLIC_KEY ) ) {
                        return null;
                    }
                }
                Assembly asm = Assembly.LoadFrom( dllPath );
                foreach( Type plugin in asm.GetTypes() ) {
                    if( isValidType( plugin, typeFullName ) ) {
                        return new PluginInfo( dllPath, plugin.FullName );
                    }
                }
            }
            catch( Exception ) {
            }
            return null;
        }
        private static bool isValidType( Type plugin, string typeFullName ) {
            if( false == plugin.IsClass ) return false;
            if( false == plugin.IsPublic ) return false;
            if( plugin.IsAbstract ) return false;

            if( plugin.FullName == typeFullName ) {
                return true;
            }
            // GetInterface matches by interface name, so a class that only derives from a base
            // class of the requested name does not qualify.
            if( plugin.GetInterface( typeFullName ) != null ) {
                return true;
            }
            return false;
        }
    }
}
