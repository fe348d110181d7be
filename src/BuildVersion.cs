/*
 * Parses a dotted version string into three integer parts and compares versions part by part.
 * Missing or non-numeric parts stay 0, because TryParse writes 0 on failure; for example, "2.x"
 * gives 2.0.0.
 */
using System;
using UnityEngine;

public class BuildVersion
{
    public int majorVersion;
    public int midVersion;
    public int minorVersion;

    public BuildVersion(string version)
    {
        string[] parts = version.Split('.');
        if (parts == null || parts.Length < 1)
        {
            return;
        }
        int.TryParse(parts[0], out majorVersion);
        if (parts.Length >= 2)
        {
            int.TryParse(parts[1], out midVersion);
        }
        if (parts.Length >= 3)
        {
            int.TryParse(parts[2], out minorVersion);
        }
    }

    public static BuildVersion GetIOSVersion()
    {
        // Always returns 0.0.0 and reads no device value.
        return new BuildVersion("0.0.0");
    }

    public static BuildVersion GetAppVersion()
    {
        return new BuildVersion(Application.version);
    }

    /// <summary>
    /// Returns the difference at the first part that differs, so only its sign matters; for
    /// example, 1.3.0 against 1.2.9 gives 1.
    /// </summary>
    public int CompareTo(BuildVersion other)
    {
        if (majorVersion == other.majorVersion)
        {
            if (midVersion == other.midVersion)
            {
                return minorVersion - other.minorVersion;
            }
            return midVersion - other.midVersion;
        }
        return majorVersion - other.majorVersion;
    }

    public override string ToString()
    {
        return "Version " + majorVersion + "." + midVersion + "." + minorVersion;
    }
}
