/*
 * Checks key lookup in LocalizedStrings built from a folder holding an en-US.locPak JSON file.
 */
using BRILEVIO.Scenery.Scenery.BglReader;

namespace BRILEVIO.Scenery.Tests;

public class LocalizedStringsTests
{
    [Fact]
    public void GetStringValue_AnswersKeysOfTheLocPak()
    {
        using var folder = new TempFolder();
        folder.Write("en-US.locPak", """{"LocalisationPackage":{"Language":"en-US","Strings":{"TT_AIRPORT_KTST":"Test Field"}}}""");

        var strings = new LocalizedStrings(folder.Path);

        Assert.Equal("Test Field", strings.GetStringValue("TT_AIRPORT_KTST"));
        // A key absent from the package yields an empty string, not the key.
        Assert.Equal("", strings.GetStringValue("TT_MISSING"));
        // Built without a folder, the lookup hands back the key itself.
        Assert.Equal("TT_AIRPORT_KTST", new LocalizedStrings().GetStringValue("TT_AIRPORT_KTST"));
    }
}
