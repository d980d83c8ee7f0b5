/*
 * Checks that DataDictionary returns the right int, string and string list for a tower path even
 * after IsNodeExist has already looked up that same path.
 */
using System.Collections.Generic;
using Xunit;

// The data cache keeps one value a path, of the kind that asked for it first.
public class DataTests {
    [Fact]
    public void AValueIsReadFromTheDataAfterAnotherKindOfLookupCachedItsPath() {
        XmlReader towers = XmlReader.ReadFrom("TowerData");
        DataDictionary dd = DataDictionary.GetInstance();
        // Each path is checked for existence first, so the typed read that follows happens after
        // that lookup.
        Assert.True(dd.IsNodeExist(towers, "Price", "Level3", "Octopus"));
        Assert.Equal(200, dd.GetInt(towers, "Price", "Level3", "Octopus"));
        Assert.True(dd.IsNodeExist(towers, "Type", "Bullet", "Octopus"));
        Assert.Equal("OctopusInk", dd.GetString(towers, "Type", "Bullet", "Octopus"));
        Assert.True(dd.IsNodeExist(towers, "Stages", "Octopus"));
        List<string> stages = new List<string> { "Rainforest", "Snowfield", "Volcano", "Desert", "Seabed", "Swamp" };
        Assert.Equal(stages, dd.GetList(towers, "Stages", "Octopus"));
    }
}
