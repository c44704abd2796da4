using System;
using System.Runtime.InteropServices;

namespace dslrBooth.Core.Classes
{
    /// <summary>
    /// Facts about this machine and its operating system, sent as metadata with the subscription
    /// check.
    /// </summary>
    public class SystemInformationHelper
    {
        public static SystemInformationHelper Instance { get; } = new SystemInformationHelper();

        public string OperatingSystem { get; } = RuntimeInformation.OSDescription;
        public string OperatingSystemArchitecture { get; } = RuntimeInformation.OSArchitecture.ToString();
        public string Framework { get; } = RuntimeInformation.FrameworkDescription;
        public int ProcessorCount { get; } = Environment.ProcessorCount;
    }
}
