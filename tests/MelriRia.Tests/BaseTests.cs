using System;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MelriRia.Tests
{
	public class BaseTests
	{
		[Fact]
		public void PlayerKeepsBalanceLevelAndLastBetAcrossAReload()
		{
			World.Fresh();
			Player player = new Player();
			Assert.Equal(1000, player.getBalance());
			player.addBalance(250);
			player.addLevel(2);
			player.setLastBetIndex(3);

			Engine.Reset();
			Player reloaded = new Player();
			Assert.Equal(1250, reloaded.getBalance());
			Assert.Equal(3, reloaded.getLevel());
			Assert.Equal(3, reloaded.getLastBetIndex());
			Assert.Equal(player.getDeviceId(), reloaded.getDeviceId());
		}

		[Fact]
		public void CollectComponentShowsTheTimeLeftThenCollect()
		{
			World.Start("Lobby");
			CollectComponent collect = new GameObject("collect").AddComponent<CollectComponent>();
			string label = null;
			bool canCollect = true;
			collect.onCollectChange = (text, can) => { label = text; canCollect = can; };
			collect.setNextCollectDate(DateTime.Now.AddHours(2));
			Engine.Run(1);
			Assert.Matches("^1:59:5[0-9]$", label);
			Assert.False(canCollect);

			collect.setNextCollectDate(DateTime.Now.AddSeconds(1));
			Thread.Sleep(1100);
			Engine.Run(1);
			Assert.Equal("Collect", label);
			Assert.True(canCollect);
		}
	}
}
