using System.Collections.Generic;
using Xunit;

// H: widgets, effects, sound rules, data.
public class WidgetTests
{
    [Fact]
    public void MultiKeyDictionaryLooksUpByTwoKeys()
    {
        var table = new MultiKeyDictionary<string, int, string>();
        table["fruit"][3] = "apple";

        Assert.Equal("apple", table["fruit"][3]);
        Assert.True(table.ContainsKey("fruit", 3));
        Assert.False(table.ContainsKey("fruit", 4));
        Assert.False(table.ContainsKey("coin", 3));
        Assert.False(table.ContainsKey("coin"));

        Dictionary<int, string> empty = table["coin"];
        Assert.Empty(empty);
        Assert.True(table.ContainsKey("coin"));
    }
}
