// Stand-in for the Facebook SDK's service side: the users it knows.
using Newtonsoft.Json.Linq;

namespace Facebook.Unity
{
    static class FBData
    {
        const string Json = @"[
{ ""id"": ""100001"", ""name"": ""Amy Lin"", ""email"": ""amy.lin@example.com"", ""friends"": [""100002"", ""100003"", ""100004""] },
{ ""id"": ""100002"", ""name"": ""Ben Carter"", ""email"": ""ben.carter@example.com"", ""friends"": [""100001"", ""100003""] },
{ ""id"": ""100003"", ""name"": ""Chloe Wu"", ""email"": ""chloe.wu@example.com"", ""friends"": [""100001"", ""100002""] },
{ ""id"": ""100004"", ""name"": ""David Park"", ""email"": ""david.park@example.com"", ""friends"": [""100001""] },
{ ""id"": ""100005"", ""name"": ""Emma Rossi"", ""email"": ""emma.rossi@example.com"", ""friends"": [] }
]";
        internal static readonly JArray Users = JArray.Parse(Json);
    }
}
