using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.IO.Ports;

namespace IcsServoManager
{
    /// <summary>
    /// Maps device friendly names, found under the registry device tree, to the COM port names that
    /// SerialPort.GetPortNames reports. Keys are friendly names and values are port names.
    /// </summary>
    public class ManagedDevices
    {
        /// <summary>
        /// Number of matches at which the registry walk stops. It starts as the count of system
        /// ports and grows by one for each device whose port is already in the table.
        /// </summary>
        private int portCount = 0;
        // The startKey is the registery key of the computer that is scanned for 
        private string regStartKey = @"SYSTEM\CurrentControlSet\Enum";
        // The ports/devices (<device, port> dictionary) that have been discovered
        private Dictionary<string, string> devicesList = new Dictionary<string, string>();
        private bool doSort = true;
        public ManagedDevices()
        {

        }
        public string RegStartKey
        {
            get { return regStartKey; }
            set { regStartKey = value; }
        }
        public Dictionary<string, string> DevicesList
        {
            get { return devicesList; }
            set { devicesList = value; }
        }
        public bool DoSort
        {
            get { return doSort; }
            set { doSort = value; }
        }
        /// <summary>
        /// Each call clears and refills DevicesList. With sorting on, the result is a new
        /// dictionary ordered by port name with StringComparer, so "COM2" comes before "COM10".
        /// </summary>
        public Dictionary<string, string> GetComportDeviceNames()
        {
            // Reset the devices dictionary
            devicesList.Clear();
            Dictionary<string, string> dicSortedList = new Dictionary<string, string>();


            // Get the list of ports that are currently on the system
            List<string> portNamesToMatch = new List<string>(SerialPort.GetPortNames());

            // Preset the number of ports to find
            portCount = portNamesToMatch.Count;

            // Find the ports and friendly names
            RecursiveFindComportDeviceNames(RegStartKey, devicesList, portNamesToMatch);

            // If we found more than one then sort the list
            if (devicesList.Count > 1 && doSort)
            {
                List<string> list = new List<string>();

                foreach (string key in devicesList.Keys)
                {
                    list.Add(devicesList[key]);
                }

                string[] sortKey = list.ToArray();
                StringComparer stringComparer = new StringComparer();

                Array.Sort(sortKey, stringComparer);

                // Each sorted port name is matched to the first key still holding it. That entry
                // is removed before the break, so a repeated port name pairs with a different key
                // each time.
                foreach (string portName in sortKey)
                {
                    foreach (string key in devicesList.Keys)
                    {
                        if (portName == devicesList[key])
                        {
                            dicSortedList.Add(key, portName);
                            devicesList.Remove(key);
                            break;
                        }
                    }
                }
                devicesList = dicSortedList;
            }
            // Return the resulting list
            return devicesList;
        }
        /// <summary>
        /// Depth-first walk. A key that has a "Device Parameters" subkey is treated as a device and
        /// its children are not visited. Returns early once hashTable holds portCount entries.
        /// </summary>
        private void RecursiveFindComportDeviceNames(string startKey, Dictionary<string, string> hashTable, List<string> portNamesToMatch)
        {
            // If we found the number of ports we were looking for then stop
            if (hashTable.Count >= portCount)
                return;

            // Open the main key where system devices are organized in registry
            RegistryKey key = Registry.LocalMachine;

            // If opening the key throws, or the key no longer exists, this branch of the tree is
            // skipped.
            try { key = key.OpenSubKey(startKey); }
            catch { return; }
            if (key == null) return;


            // Get all the sub keys of key; the key itself is not needed after that
            List<string> subKeys = new List<string>(key.GetSubKeyNames());
            key.Close();

            // Check each subKey for a device with a comport
            if (subKeys.Contains("Device Parameters"))
            {
                // Check if there is a port of a name we are looking for
                object val = Registry.GetValue(Registry.LocalMachine.ToString() + @"\" + startKey + @"\Device Parameters", "PortName", null);
                // Only ports present in the current system list are kept. Any other value ends
                // this branch.
                if (val == null || !portNamesToMatch.Contains(val.ToString()))
                    return;

                //// Get the port number by stripping off the letters
                string strPort = val.ToString();
                // Make sure that the last character of the port is a number, otherwise it is not a valid port
                if (!Char.IsDigit(strPort[strPort.Length - 1]))
                    val = strPort.Substring(0, strPort.Length - 1);


                //// Get the Friendly Name of the device with that port
                object friendlyVal = Registry.GetValue(Registry.LocalMachine.ToString() + @"\" + startKey, "FriendlyName", null);
                // Devices without a FriendlyName all share the key "N/A", so a later one replaces
                // the earlier entry.
                string strFriendly = "N/A";

                // If we found a friendly name then do some formatting
                if (friendlyVal != null)
                {
                    // The port is appended only when the name does not already contain it. For
                    // example, "USB Serial Port (COM3)" is kept as it is.
                    strFriendly = friendlyVal.ToString();
                    // Append the port number on the end of the name such that "Bluetooth Device" becomes "Bluetooth Device (COM6)"
                    if (!strFriendly.Contains(val.ToString()))
                        strFriendly = string.Format("{0} ({1})", strFriendly, val);
                }

                //// Add the device to the dictionary of devicesList
                // If we have multiple dups then increment the portCount such that we can add all of the devicesList(ie. 2 of the same devicesList COM4 and COM4)
                // No reason for this in the serial ports mode since you can not have 2 ports of the same name
                if (hashTable.ContainsValue(val.ToString())) portCount++;
                // The indexer is used instead of Add, so a repeated friendly name overwrites its
                // entry rather than throwing.
                hashTable[strFriendly] = val.ToString();

            }

            // If there are sub keys then recursively call this method with each sub key
            else
            {
                foreach (string sKey in subKeys)
                {
                    RecursiveFindComportDeviceNames(startKey + @"\" + sKey, hashTable, portNamesToMatch);
                }
            }
        }
    }
}
