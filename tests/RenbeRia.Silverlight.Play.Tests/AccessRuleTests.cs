using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RenbeRia.Silverlight.Play.Common.Services;
using Xunit;

namespace RenbeRia.Silverlight.Play.Tests
{
    // Which channel package codes a sign-in's packages unlock: a package's own code and, for a
    // plain (not extra, not data) package, every tier ranked below its weight.
    public class AccessRuleTests
    {
        private static LoginResponse Parse(string json)
        {
            return JsonConvert.DeserializeObject<LoginResponse>(json);
        }

        [Fact]
        public void PlainPackagesUnlockLowerTiersWhileExtraAndDataPackagesDoNot()
        {
            var full = Parse("{\"loginhash\":\"a\",\"packages\":[{\"code\":\"TV_304\",\"weight\":2,\"isextra\":0,\"isData\":0}]}");
            var other = Parse("{\"loginhash\":\"b\",\"packages\":[{\"code\":\"TV_XXX\",\"weight\":3,\"isextra\":1,\"isData\":0},{\"code\":\"TV_DATA\",\"weight\":3,\"isextra\":0,\"isData\":1}]}");
            var both = new LoginResponseEx(new List<LoginResponse> { full, other });

            Assert.Equal(new[] { "TV_303", "TV_304", "TV_XXX" }, both.AllStreamPackagesCodes.OrderBy(code => code));
            Assert.True(both.IsChannelAccessAllowed("TV_303"));
            Assert.False(both.IsChannelAccessAllowed("TV_305"));
            Assert.False(both.IsChannelAccessAllowed("TV_DATA"));
            Assert.True(both.IsDataPackageActive());
        }
    }
}
