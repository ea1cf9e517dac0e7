using FenbeTor;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class SessionStartTests
    {
        [Fact]
        public void NewPlayerGetsTheDefaultSave()
        {
            PlayerPrefs.DeleteAll();
            Session session = new Session(Session.GameScene);
            session.Execute("wait 0.1");
            Assert.Equal(60, CoreGameController.Instance.CurrentCoin);
        }
    }
}
