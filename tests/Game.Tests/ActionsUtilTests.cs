/*
 * Checks that after ActionsUtil.UnsubscribeAll takes a delegate by ref, TryCall runs none of its
 * former handlers, both for an Action with two handlers and for an Action<int>.
 */
using System;
using Xunit;

namespace Game.Tests
{
    public class ActionsUtilTests
    {
        [Fact]
        public void UnsubscribeAllEmptiesTheCallersDelegate()
        {
            int calls = 0;
            Action onDone = () => calls++;
            onDone += () => calls++;
            Action<int> onValue = value => calls += value;

            ActionsUtil.UnsubscribeAll(ref onDone);
            ActionsUtil.UnsubscribeAll(ref onValue);
            onDone.TryCall();
            onValue.TryCall(5);

            Assert.Equal(0, calls);
        }
    }
}
