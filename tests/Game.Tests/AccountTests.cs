using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class AccountTests
    {
        readonly GameFixture game;

        public AccountTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void LoginLoadsThePlayerAndEntersHome()
        {
            game.EnterHome("account01", p => p.coin = 1234);

            Assert.Equal("account01", Game.player.name);
            Assert.Equal(1234ul, Game.player.coin);
        }
    }
}
