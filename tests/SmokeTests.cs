using Xunit;

namespace game.Tests
{
    public class SmokeTests : Play
    {
        [Fact]
        public void LevelStartsWithItsResourcesAndObjectives()
        {
            Go("level_1");
            Assert.Equal("Level1", Scene);
            Assert.Equal("40", TextOf("wood_count"));
            Assert.Contains("        Build 1 castle", Texts);
        }
    }
}
