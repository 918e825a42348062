// Stand-in for Plugin.FirebasePushNotification, which no registry here serves. It remembers the
// subscribed topics; the host opens a notification with OpenNotification, which raises
// OnNotificationOpened as the phone does when the user taps one.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data) { Data = data; }
        public IDictionary<string, object> Data { get; }
    }

    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotificationManager Current { get; } = new FirebasePushNotificationManager();
    }

    public class FirebasePushNotificationManager
    {
        readonly List<string> topics = new List<string>();

        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened;

        public IReadOnlyList<string> SubscribedTopics => topics;

        public void Subscribe(string[] topics)
        {
            foreach (var topic in topics)
            {
                if (this.topics.Contains(topic)) continue;
                this.topics.Add(topic);
                Console.WriteLine($"[push] subscribed to {topic}");
            }
        }

        public void OpenNotification(IDictionary<string, object> data) =>
            OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data));
    }
}
