// Stand-in for the device-ID plug-in: an identifier that stays the same for this machine and user.
using System;
using System.Security.Cryptography;
using System.Text;

public static class DeviceIdentifier
{
    public static string generateDeviceUniqueIdentifier(bool addDeviceModel)
    {
        string source = Environment.MachineName + "/" + Environment.UserName + (addDeviceModel ? "/" + Environment.OSVersion : "");
        return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(source))).ToLowerInvariant();
    }
}
