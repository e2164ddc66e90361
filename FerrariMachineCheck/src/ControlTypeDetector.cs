using System;
using System.Linq;
using Microsoft.Win32;
using System.Management;

namespace FerrariMachineCheck
{
    class ControlTypeDetector
    {
        public enum AlririoControlType
        {
            Ferrari,
            Normal,
        }
        [STAThread]
        static void Main(string[] args)
        {
            RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
            // Normal is written before the hardware check, so a Ferrari value left by an earlier
            // run is reset whenever no product name matches.
            using (RegistryKey key = hklm.CreateSubKey(@"SOFTWARE\alririo\AlririoVoIP\IMVCM")) key.SetValue("AlririoControlType", AlririoControlType.Normal);
       
            

            // get Management Object (WMI)
            WqlObjectQuery wqlObj = new WqlObjectQuery("select * from Win32_ComputerSystemProduct");
            // Each Win32_ComputerSystemProduct row returned by WMI is checked in turn.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(wqlObj))
            using (ManagementObjectCollection results = searcher.Get())
            foreach (ManagementObject mo in results)
            {
                // Lowercasing the name makes the match case-insensitive, so "FERRARI 3400" still
                // contains "ferrari" anywhere in the name.
                if (mo["Name"].ToString().ToLower().IndexOf("ferrari") != -1)
                {
                    // Any matching row overwrites the earlier Normal value.
                    using (RegistryKey key = hklm.CreateSubKey(@"SOFTWARE\alririo\AlririoVoIP\IMVCM")) key.SetValue("AlririoControlType", AlririoControlType.Ferrari);
                }
            }

        
        }
    }
}
