using Xunit;

public class KeyValueStoreTests
{
    [Fact]
    public void ValuesAreSetReplacedAndCarriedThroughText()
    {
        KeyValueStore store = new KeyValueStore();
        store.SetValue("name", "first");
        store.SetValue("names", "other");
        store.SetValue("name", "a=b");
        Assert.Equal("a=b", store.GetValue("name"));
        Assert.Equal(string.Empty, store.GetValue("nam"));

        KeyValueStore copy = new KeyValueStore();
        copy.LoadFromText(store.ToText());
        Assert.Equal(1, copy.IndexOfKey("names"));
        Assert.Equal("other", copy.GetValue("names"));
    }
}
