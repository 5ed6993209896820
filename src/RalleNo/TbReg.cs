namespace RalleNo
{
    using Microsoft.Win32;

    /// <summary>
    /// Reads the program's settings from one section of its key under HKEY_CURRENT_USER.
    /// </summary>
    public class TbReg
    {
        public static string BaseKey = @"Software\RalleNo";

        private string section;

        public TbReg(string section)
        {
            this.section = section;
        }

        /// <summary>
        /// Leaves value unchanged and returns false when the key or value is missing or is not a
        /// number.
        /// </summary>
        public bool GetIntValue(string name, ref int value)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(BaseKey + @"\" + section))
            {
                if (key == null)
                {
                    return false;
                }
                object obj = key.GetValue(name);
                int result;
                if (obj == null || !int.TryParse(obj.ToString(), out result))
                {
                    return false;
                }
                value = result;
                return true;
            }
        }
    }
}
