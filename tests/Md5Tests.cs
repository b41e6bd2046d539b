/*
 * Checks Md5Sum against the known lower-case MD5 digests of "abc" and "". The attribute runs every
 * test in the assembly one at a time, because they share static state.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Md5Tests
{
	[Fact]
	public void Md5SumIsTheLowercaseHexDigestThatTheScoresSiteChecks()
	{
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Md5.Md5Sum("abc"));
		Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Md5.Md5Sum(""));
	}
}
