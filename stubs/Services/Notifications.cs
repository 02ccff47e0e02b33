// Plain stand-in for the Android notifications package: channels and scheduled notifications are kept in memory
// (read back through AndroidNotificationCenter.Scheduled); nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Notifications.Android
{
    public enum Importance { None, Low, Default, High }

    public struct AndroidNotificationChannel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Importance Importance { get; set; }
        public string Description { get; set; }
    }

    public struct AndroidNotification
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public DateTime FireTime { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        private static readonly Dictionary<string, AndroidNotificationChannel> channels = new Dictionary<string, AndroidNotificationChannel>();
        private static readonly List<(int Id, AndroidNotification Notification, string ChannelId)> scheduled = new List<(int, AndroidNotification, string)>();
        private static int lastId;

        /// <summary>Notifications sent and not cancelled, with their id and channel.</summary>
        public static IReadOnlyList<(int Id, AndroidNotification Notification, string ChannelId)> Scheduled { get { return scheduled; } }

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            channels[channel.Id] = channel;
        }

        /// <summary>As on a phone, a notification for a channel never registered is rejected.</summary>
        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            if (!channels.ContainsKey(channelId))
            {
                Debug.LogError("Notification rejected: no channel " + channelId);
                return -1;
            }
            scheduled.Add((++lastId, notification, channelId));
            return lastId;
        }

        public static void CancelAllNotifications()
        {
            scheduled.Clear();
        }

        /// <summary>Removes the ones already shown (fire time reached); those still to come stay.</summary>
        public static void CancelAllDisplayedNotifications()
        {
            scheduled.RemoveAll(s => s.Notification.FireTime <= DateTime.Now);
        }
    }
}
