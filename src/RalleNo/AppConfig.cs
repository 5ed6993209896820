/*
 * Reads named settings as strings or tri-state integers and caches every lookup in a shared
 * dictionary, which also accepts values set directly. A name not yet cached goes through
 * GetStringFromSettings. That method checks the appSettings section of the executing assembly's
 * own .config file first, then the Defaults dictionary. The Settings getter opens the
 * configuration lazily, at most once, and a failed or skipped open leaves it null. Cached or set
 * values take priority over both sources, so a file change is not seen for a name that has already
 * been read.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;

namespace RalleNo
{
    public class AppConfig
    {
        /// <summary>
        /// Fallback values, used only when the configuration has no entry for a name.
        /// </summary>
        public Dictionary<string, string> Defaults = new Dictionary<string, string>();
        /// <summary>
        /// Holds strings for GetString/SetString and ints for GetBool/SetBool under the same names,
        /// so reading one name both ways makes the cast fail.
        /// </summary>
        public Dictionary<string, object> dict = new Dictionary<string,object>();
        
        /// <summary>
        /// Set before the open is attempted, so a failed or skipped open is not retried.
        /// </summary>
        bool loaded;
        Configuration config;

        public string GetString(string name)
        {
            string val = null;
            try
            {
                // dictionary should cache settings values, but it can also hold temporary values
                if (dict.ContainsKey(name))
                {
                    // A cached null is returned as is, so a missing setting is looked up only
                    // once.
                    val = (string)dict[name];
                }
                else
                {
                    // Caches null too when neither source has the name.
                    dict[name] = val = this.GetStringFromSettings(name);
                }
            }
            catch
            {

            }
            return val;
        }

        public void SetString(string name, string val)
        {
            dict[name] = val;
        }

        public int GetBool(string name)
        {
            // -1 means unset or not recognized, while 1 and 0 mean true and false.
            int val = -1;
            try
            {
                if (dict.ContainsKey(name))
                {
                    // If a string was cached under this name, the cast throws and the catch leaves
                    // -1.
                    val = (int)dict[name];
                }
                else
                {
                    string sval = GetStringFromSettings(name);
                    if (!string.IsNullOrEmpty(sval))
                    {
                        // Matching ignores case: "Yes" gives 1, "OFF" gives 0, and "maybe" stays
                        // -1.
                        if (string.Equals(sval, "true", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(sval, "1", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(sval, "on", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(sval, "yes", StringComparison.OrdinalIgnoreCase))
                        {
                            val = 1;
                        }
                        else if (string.Equals(sval, "false", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(sval, "0", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(sval, "off", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(sval, "no", StringComparison.OrdinalIgnoreCase))
                        {
                            val = 0;
                        }
                    }
                    // Caches the result, including -1, so the settings are not read again for this
                    // name.
                    dict[name] = val;
                }
            }
            catch
            {

            }

            return val;
        }

        public void SetBool(string name, int val)
        {
            dict[name] = val;
        }

        public string GetStringFromSettings(string name)
        {
            string val = null;
            // When no configuration could be opened, only Defaults are consulted.
            Configuration config = this.Settings;
            // Indexing the collection with an absent key yields null, which leads on to the
            // Defaults check.
            KeyValueConfigurationElement elem = (config != null) ? config.AppSettings.Settings[name] : null;
            if (elem != null)
            {
                val = elem.Value;
            }
            else if (Defaults.ContainsKey(name))
            {
                val = Defaults[name];
            }

            return val;
        }

        public Configuration Settings
        {
            get
            {
                try
                {
                    if (this.config == null && !this.loaded)
                    {
                        loaded = true;
                        Assembly asm = Assembly.GetExecutingAssembly();
                        string location = asm.Location;
                        // Location is empty for an assembly loaded from bytes, and then no file is
                        // opened.
                        if (location.Length > 0)
                        {
                            this.config = ConfigurationManager.OpenExeConfiguration(location);
                        }
                    }
                }
                catch
                {
                }
                return this.config;
            }
            set
            {
                // A value assigned before the first read prevents the file from being opened;
                // assigning null after a read leaves it null, because loaded stays true.
                this.config = value;
            }
        }
    }
}
