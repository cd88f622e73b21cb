/*
 * These tests cover Messenger.Default's typed publish and subscribe with a recording listener.
 * Messenger.Default is shared, so each test removes its subscriptions before it ends.
 */
using System.Collections.Generic;
using Xunit;

public class MessengerTests
{
    /// <summary>
    /// Stores every value passed to OnListen, in the order it arrives.
    /// </summary>
    class Listener<T> : INotify<T>
    {
        public readonly List<T> Heard = new List<T>();
        public void OnListen(T value) => Heard.Add(value);
    }

    class Ping { }
    class Pong { }

    [Fact]
    public void PublishReachesSubscribersOfThatTypeOnly()
    {
        var ping = new Listener<Ping>();
        var pong = new Listener<Pong>();
        Messenger.Default.Subcribe(ping);
        Messenger.Default.Subcribe(pong);

        var message = new Ping();
        Messenger.Default.Publish(message);

        // Only the Ping listener hears a Ping; delivery goes by the listener's type argument.
        Assert.Equal(new[] { message }, ping.Heard);
        Assert.Empty(pong.Heard);
        Messenger.Default.UnSubcribe(ping);
        Messenger.Default.UnSubcribe(pong);
    }

    [Fact]
    public void DuplicateSubscriberHearsTwiceAndUnsubscribeRemovesOneAtATime()
    {
        var listener = new Listener<int>();
        Messenger.Default.Subcribe(listener);
        Messenger.Default.Subcribe(listener);

        Messenger.Default.Publish(1);
        Messenger.Default.UnSubcribe(listener);
        Messenger.Default.Publish(2);
        Messenger.Default.UnSubcribe(listener);
        Messenger.Default.Publish(3);

        // Subscribing twice makes 1 heard twice. One unsubscribe leaves one subscription, so 2 is
        // heard once, and the second unsubscribe means 3 is never heard.
        Assert.Equal(new[] { 1, 1, 2 }, listener.Heard);
    }
}
