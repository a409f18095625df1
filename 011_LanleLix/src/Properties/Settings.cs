/*
 * Keeps four per-user calibration values, an offset and a scale for the high and the low pressure
 * channel, in the .NET application settings store, read and written through the shared Default
 * instance.
 */
namespace LanleLix.Properties {
    
    
    /// <summary>
    /// User settings of the pressure module's calibration: counts minus offset, times scale.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the single instance so its settings can be used from several threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// User-scoped, so a changed value is kept per user once saved; with the defaults, offset 0
        /// and scale 1, the calibration leaves the counts unchanged.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public float HighPressureOffset {
            get {
                // The indexer returns an object, so the stored value is unboxed back to float; the
                // default text "0" is converted to float by the settings system.
                return ((float)(this["HighPressureOffset"]));
            }
            set {
                this["HighPressureOffset"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public float HighPressureScale {
            get {
                return ((float)(this["HighPressureScale"]));
            }
            set {
                this["HighPressureScale"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public float LowPressureOffset {
            get {
                return ((float)(this["LowPressureOffset"]));
            }
            set {
                this["LowPressureOffset"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public float LowPressureScale {
            get {
                return ((float)(this["LowPressureScale"]));
            }
            set {
                this["LowPressureScale"] = value;
            }
        }
    }
}
