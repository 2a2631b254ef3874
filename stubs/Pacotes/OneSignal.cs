// Stand-in for the OneSignalSDK.Xamarin package (not served by NuGet): keeps the tags in memory, and AbrirNotificacao plays a tapped push.
using System;
using System.Collections.Generic;
using OneSignalSDK.Xamarin.Core;
using OneSignalSDK.Xamarin.Core.OneSignalSDKInternal;

namespace OneSignalSDK.Xamarin
{
    public class OneSignal
    {
        public static OneSignal Default { get; } = new OneSignal();

        private readonly Dictionary<string, string> tags = new Dictionary<string, string>();

        public event NotificationOpenedDelegate NotificationOpened;

        public PushSubscriptionState PushSubscriptionState { get; } = new PushSubscriptionState();

        public IReadOnlyDictionary<string, string> Tags => tags;

        /// <summary>
        /// appId is ignored and both ids are random here; the real SDK gets them by registering
        /// with the OneSignal service.
        /// </summary>
        public void Initialize(string appId)
        {
            PushSubscriptionState.userId = Guid.NewGuid().ToString();
            PushSubscriptionState.pushToken = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Tags stay only in memory here; the real SDK sends them to OneSignal.
        /// </summary>
        public void SendTag(string key, string value) => tags[key] = value;

        public void DeleteTag(string key) => tags.Remove(key);

        // Como se o usuário tocasse numa notificação recebida.
        public void AbrirNotificacao(string notificationId, string title, string body, Dictionary<string, object> additionalData)
        {
            var notificacao = new Notification { notificationId = notificationId, title = title, body = body, additionalData = additionalData };
            NotificationOpened?.Invoke(new NotificationOpenedResult { notification = notificacao });
        }
    }
}

namespace OneSignalSDK.Xamarin.Core
{
    public delegate void NotificationOpenedDelegate(NotificationOpenedResult result);

    public class NotificationOpenedResult
    {
        public Notification notification;
    }
}

namespace OneSignalSDK.Xamarin.Core.OneSignalSDKInternal
{
    public class Notification
    {
        public string notificationId;
        public string title;
        public string body;
        public Dictionary<string, object> additionalData;
    }

    public class PushSubscriptionState
    {
        public string userId;
        public string pushToken;
    }
}
