using System.IO;
using Melradex.Software.Shared.Tools.Configuration;
using Melradex.Software.Shared.Tools.Update;
using Xunit;

namespace Melradex.Software.Shared.Tools.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void MissingFileGivesDefault()
        {
            Assert.Null(UpdateConfig.Load(Path.Combine(Path.GetTempPath(), "no-such-config.xml")));
        }
    }
}
