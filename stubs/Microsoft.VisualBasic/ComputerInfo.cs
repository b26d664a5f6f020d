// Stand-in for Microsoft.VisualBasic on Mono: ComputerInfo reads the memory that the system has free from /proc/meminfo.
using System;
using System.IO;

namespace Microsoft.VisualBasic.Devices
{
    public class ComputerInfo
    {
        /// <summary>
        /// The physical memory available to programs, in bytes (MemAvailable of /proc/meminfo).
        /// </summary>
        public ulong AvailablePhysicalMemory
        {
            get
            {
                // Linux only, unlike the public class, which asks Windows.
                foreach (string Line in File.ReadAllLines("/proc/meminfo"))
                {
                    if (Line.StartsWith("MemAvailable:"))
                        return ulong.Parse(Line.Substring(13).Trim().Split(' ')[0]) * 1024;
                }
                throw new InvalidOperationException("/proc/meminfo has no MemAvailable line.");
            }
        }
    }
}
