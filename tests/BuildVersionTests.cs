/*
 * Checks that BuildVersion splits a dotted string into major, mid and minor numbers, reads a
 * missing or non-numeric part as 0, and orders versions part by part.
 */
using UnityEngine;
using Xunit;

public class BuildVersionTests
{
	[Fact]
	public void VersionsParseAndCompare()
	{
		BuildVersion v = new BuildVersion("2.5");
		Assert.Equal(new[] { 2, 5, 0 }, new[] { v.majorVersion, v.midVersion, v.minorVersion });

		// 1.10.0 is greater than 1.9.5, so parts compare as numbers, not as text.
		Assert.True(new BuildVersion("1.10.0").CompareTo(new BuildVersion("1.9.5")) > 0);
		Assert.True(new BuildVersion("1.9.5").CompareTo(new BuildVersion("2.0.0")) < 0);
		Assert.True(new BuildVersion("3.1.2").CompareTo(new BuildVersion("3.1.7")) < 0);
		// The fourth part plays no role in the comparison.
		Assert.Equal(0, new BuildVersion("3.1.2.9").CompareTo(new BuildVersion("3.1.2")));
	}

	[Fact]
	public void BadPartsReadAsZeroAndTheAppVersionComesFromTheBuild()
	{
		BuildVersion v = new BuildVersion("4.x.7");
		Assert.Equal(new[] { 4, 0, 7 }, new[] { v.majorVersion, v.midVersion, v.minorVersion });

		Assert.Equal("Version " + Application.version, BuildVersion.GetAppVersion().ToString());
	}
}
