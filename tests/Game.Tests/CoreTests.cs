/*
 * Checks the timer-to-relay chain: a TimerScript activating a non-permanent EnablingScript shows
 * the door by 1.1 s, hides it by 2.1 s and shows it again by 4.1 s, and a second Activate does not
 * add another toggle loop.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CoreTests : SceneTest
    {
        [Fact]
        public void TimerDrivesEnablingScriptOnAndOff()
        {
            var door = Make("Door");
            var relay = Make("Relay");
            Add<EnablingScript>(relay, e => { e.target = door; e.isPermanent = false; });
            // The door starts hidden, so the relay's first activation is what shows it.
            door.SetActive(false);
            var timer = Make("Timer");
            Add<TimerScript>(timer, t => t.target = relay);

            Engine.Run(1.1f);
            Assert.True(door.activeSelf);
            Engine.Run(1f);
            Assert.False(door.activeSelf);
            Engine.Run(2f);
            Assert.True(door.activeSelf);

            // A repeated Activate keeps the one loop.
            Engine.Send(timer, "Activate");
            Engine.Run(1.1f);
            Assert.False(door.activeSelf);
        }
    }
}
