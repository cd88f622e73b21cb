/*
 * Tests two JsonHelper checks on JSON text and tokens.
 */
using Newtonsoft.Json.Linq;
using Xunit;

public class JsonHelperTests
{
    [Theory]
    [InlineData("{\"data\":null}", true)]
    [InlineData("{\"data\":[]}", true)]
    [InlineData("{\"data\":{}}", true)]
    [InlineData("{\"data\":\"\"}", true)]
    [InlineData("{}", true)]
    [InlineData("{\"data\":{\"device\":1}}", false)]
    [InlineData("{\"data\":0}", false)]
    public void IsNullOrEmptyTreatsMissingNullAndEmptyAlike(string json, bool expected)
    {
        // A missing key gives a null token, which IsNullOrEmpty treats like null, [], {} and ""; 0
        // counts as a value.
        Assert.Equal(expected, JObject.Parse(json)["data"].IsNullOrEmpty());
    }

    [Theory]
    [InlineData(" {\"a\":1} ", true)]
    [InlineData("[1,2]", true)]
    [InlineData("{\"a\":}", false)]
    [InlineData("<html>Bad Gateway</html>", false)]
    [InlineData("\"text\"", false)]
    public void IsValidJsonAcceptsOnlyParsableObjectsAndArrays(string json, bool expected)
    {
        // Only objects and arrays that parse pass; surrounding spaces are allowed, but a bare
        // string is not.
        Assert.Equal(expected, JsonHelper.IsValidJson(json));
    }
}
