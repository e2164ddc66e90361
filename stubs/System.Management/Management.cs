// Stand-in for Windows' WMI (System.Management), which Mono does not implement. It answers the two
// machine queries the programs make from the machine's DMI data under /sys/class/dmi/id:
// Win32_ComputerSystem.Manufacturer (sys_vendor) and Win32_ComputerSystemProduct.Name
// (product_name), each empty where the machine has none.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    /// <summary>
    /// Get takes the class name as the text after the query's last " from ", so the select list is
    /// ignored and a WHERE clause leaves no match and an empty collection. Asking a result for a
    /// property it lacks throws KeyNotFoundException here, where WMI throws ManagementException.
    /// </summary>
    public class WqlObjectQuery
    {
        public string QueryString;

        public WqlObjectQuery(string query)
        {
            QueryString = query;
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
            internal set { properties[propertyName] = value; }
        }
    }

    public class ManagementObjectCollection : Collections.IEnumerable, IDisposable
    {
        private readonly ManagementObject[] objects;

        internal ManagementObjectCollection(params ManagementObject[] objects)
        {
            this.objects = objects;
        }

        public Collections.IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly WqlObjectQuery query;

        public ManagementObjectSearcher(WqlObjectQuery query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            string className = query.QueryString.Substring(query.QueryString.ToLower().LastIndexOf(" from ") + 6).Trim();
            ManagementObject result = new ManagementObject();
            if (className.Equals("Win32_ComputerSystem", StringComparison.OrdinalIgnoreCase))
                result["Manufacturer"] = ReadDmi("sys_vendor");
            else if (className.Equals("Win32_ComputerSystemProduct", StringComparison.OrdinalIgnoreCase))
                result["Name"] = ReadDmi("product_name");
            else
                return new ManagementObjectCollection();
            return new ManagementObjectCollection(result);
        }

        public void Dispose()
        {
        }

        private static string ReadDmi(string name)
        {
            string path = Path.Combine("/sys/class/dmi/id", name);
            try
            {
                return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
            }
            catch (IOException)
            {
                return "";
            }
            catch (UnauthorizedAccessException)
            {
                return "";
            }
        }
    }
}
