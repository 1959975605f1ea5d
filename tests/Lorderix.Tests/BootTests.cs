using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lorderix.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootOpensTheTitle()
        {
            using (var game = new Game())
            {
                Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<Lorderix.Titles.TopView>() != null, 20));
            }
        }
    }
}
