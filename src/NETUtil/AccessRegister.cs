using Microsoft.Win32;

namespace NETUtil
{
    public static class AccessRegister
    {
        /// <summary>
        /// The value at position index of the key subKey under HKEY_LOCAL_MACHINE, as a string;
        /// null when the key or the value is missing.
        /// </summary>
        public static string FindRegisterValue(string subKey, int index)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subKey))
            {
                if (key == null)
                    return null;
                string[] names = key.GetValueNames();
                if (index >= names.Length)
                    return null;
                object value = key.GetValue(names[index]);
                return (value == null) ? null : value.ToString();
            }
        }
    }
}
