using System.Collections.Generic;
using MyMessageHub;
using Xunit;

namespace MyMessageHub.Tests
{
    /// <summary>
    /// The in-process hub the toolbars, the blackboard and the student client talk through.
    /// </summary>
    public class MessageHubTests
    {
        /// <summary>
        /// A new list per test; the hub itself is static, so each test uses its own tags.
        /// </summary>
        private readonly List<string> heard = new List<string>();

        private bool First(params object[] args)
        {
            heard.Add("first:" + string.Join(",", args));
            return true;
        }

        private bool Second(params object[] args)
        {
            heard.Add("second:" + string.Join(",", args));
            return true;
        }

        [Fact]
        public void Publish_reaches_each_subscriber_once_with_its_arguments()
        {
            MessageHub.Register("hub-test-publish", First);
            // The same handler registered twice is called once.
            MessageHub.Register("hub-test-publish", First);
            MessageHub.Register("hub-test-publish", Second);

            MessageHub.Execute("hub-test-publish", "Pen", 3);
            // A tag nobody registered is ignored.
            MessageHub.Execute("hub-test-nobody", "Pen");

            Assert.Equal(new[] { "first:Pen,3", "second:Pen,3" }, heard);
            // Leaves no handlers behind in the static hub.
            MessageHub.UnRegister("hub-test-publish");
        }

        [Fact]
        public void Unsubscribe_drops_one_handler_or_with_none_named_the_whole_tag()
        {
            MessageHub.Register("hub-test-unsubscribe", First);
            MessageHub.Register("hub-test-unsubscribe", Second);

            MessageHub.UnRegister("hub-test-unsubscribe", First);
            MessageHub.Execute("hub-test-unsubscribe", "a");
            // With no handler named the whole tag goes, so "b" reaches nobody.
            MessageHub.UnRegister("hub-test-unsubscribe");
            MessageHub.Execute("hub-test-unsubscribe", "b");

            Assert.Equal(new[] { "second:a" }, heard);
        }

        private bool Once(params object[] args)
        {
            heard.Add("once");
            // Unregistering inside Execute still lets Second hear "a".
            MessageHub.UnRegister("hub-test-once", Once);
            return true;
        }

        [Fact]
        public void A_handler_that_unsubscribes_itself_leaves_the_others_their_message()
        {
            MessageHub.Register("hub-test-once", Once);
            MessageHub.Register("hub-test-once", Second);

            MessageHub.Execute("hub-test-once", "a");
            MessageHub.Execute("hub-test-once", "b");

            Assert.Equal(new[] { "once", "second:a", "second:b" }, heard);
            MessageHub.UnRegister("hub-test-once");
        }
    }
}
