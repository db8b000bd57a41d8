// Stand-in for System.Management (WMI), which Mono does not implement: it answers
// "select ... from Win32_SerialPort [where Property = "value"]" from the boards' serial files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Stubs;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private static readonly Regex Query = new Regex(
            "^\\s*select\\s+(?<props>.+?)\\s+from\\s+(?<class>\\w+)(\\s+where\\s+(?<key>\\w+)\\s*=\\s*\"(?<value>[^\"]*)\")?\\s*$",
            RegexOptions.IgnoreCase);

        private readonly string _query;

        public ManagementObjectSearcher(string queryString)
        {
            _query = queryString;
        }

        public IEnumerable<ManagementObject> Get()
        {
            Match m = Query.Match(_query);
            if (!m.Success)
                throw new ArgumentException("Invalid query: " + _query);
            var result = new List<ManagementObject>();
            if (!string.Equals(m.Groups["class"].Value, "Win32_SerialPort", StringComparison.OrdinalIgnoreCase))
                return result;
            string[] props = m.Groups["props"].Value.Split(',').Select(p => p.Trim()).ToArray();
            foreach (string board in Boards.All())
            {
                string serial = Path.Combine(board, "serial");
                if (!File.Exists(serial))
                    continue;
                Dictionary<string, string> row = ReadKeys(serial);
                string value;
                if (m.Groups["key"].Success && !(row.TryGetValue(m.Groups["key"].Value, out value) && value == m.Groups["value"].Value))
                    continue;
                var selected = new Dictionary<string, object>();
                foreach (var pair in row)
                    if (props.Contains("*") || props.Contains(pair.Key, StringComparer.OrdinalIgnoreCase))
                        selected[pair.Key] = (pair.Key == "MaxBaudRate") ? (object)uint.Parse(pair.Value) : pair.Value;
                result.Add(new ManagementObject(selected));
            }
            return result;
        }

        /// <summary>
        /// The key=value lines of a board's file.
        /// </summary>
        private static Dictionary<string, string> ReadKeys(string path)
        {
            var keys = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    keys[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return keys;
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> _properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            _properties = properties;
        }

        /// <summary>
        /// As in WMI, a property that the query did not select is not found.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                if (!_properties.TryGetValue(propertyName, out value))
                    throw new KeyNotFoundException(propertyName + " was not selected");
                return value;
            }
        }
    }
}
