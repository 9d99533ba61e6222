// Stand-in for the Windows registry (Microsoft.Win32.Registry.GetValue), which .NET does not have off Windows:
// it answers from registry.txt next to the exe, one `key\name=value` line per value a Windows host would hold.
using System;
using System.IO;

namespace Microsoft.Win32
{
    public static class Registry
    {
        public static object GetValue(string keyName, string valueName, object defaultValue)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "registry.txt");
            if (!File.Exists(file))
            {
                return null;
            }

            foreach (string line in File.ReadAllLines(file))
            {
                int split = line.LastIndexOf('=');
                if (split > 0 && line.Substring(0, split) == keyName + "\\" + valueName)
                {
                    string value = line.Substring(split + 1);
                    int number;
                    return int.TryParse(value, out number) ? (object)number : value;
                }
            }

            return null;
        }
    }
}
