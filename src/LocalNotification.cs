/*
 * Schedules Android local notifications. On start it clears old ones, and each call to AndroidSend
 * cancels the pending ones and schedules three return reminders, plus a full-lives alert when
 * hearts are missing. HeartsController.UseHeart triggers this through SetNotifications after a
 * heart is spent, and quitting the app reschedules. Because pending notifications are cancelled
 * first, repeated calls replace the schedule instead of adding to it.
 */
using System;
using UnityEngine;

public class LocalNotification : MonoBehaviour
{
    public static LocalNotification instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    // Use this for initialization
    public void Start()
    {
        
        // Clears both the scheduled and the already shown notifications when the app opens.
        Unity.Notifications.Android.AndroidNotificationCenter.CancelAllNotifications();
        Unity.Notifications.Android.AndroidNotificationCenter.CancelAllDisplayedNotifications();
        

    }

    /// <summary>
    /// This contains no await, so AndroidSend runs synchronously within the call.
    /// </summary>
    public async void SetNotifications()
    {

        AndroidSend();
    }
  


    public void AndroidSend()
    {

        Unity.Notifications.Android.AndroidNotificationCenter.CancelAllNotifications();

        // Reloads the database so the name, score and heart counts in the texts are current.
        DataBase.LoadDataBase.initilize();

        var channel = new Unity.Notifications.Android.AndroidNotificationChannel()
        {
            Id = "channel_id",
            Name = "Default Channel",
            Importance = Unity.Notifications.Android.Importance.High,
            Description = "Generic notifications",
        };
        // The channel is registered on every call, and the same channel_id is passed to each
        // SendNotification below.
        Unity.Notifications.Android.AndroidNotificationCenter.RegisterNotificationChannel(channel);

        // show start day notification
        Unity.Notifications.Android.AndroidNotification startDay = new Unity.Notifications.Android.AndroidNotification();
        startDay.Title = "Hey " + DataBase.LoadDataBase.Name + " come back!";
        startDay.Text = "don't miss helix road today. come back and enjoy the colorful candies";
        // The reminders fire 1, 3 and 7 days after the moment of this call.
        startDay.FireTime = System.DateTime.Now.AddHours(24);
        
        Unity.Notifications.Android.AndroidNotificationCenter.SendNotification(startDay, "channel_id");

        // challengers notification
        Unity.Notifications.Android.AndroidNotification record = new Unity.Notifications.Android.AndroidNotification();
        record.Title = "Break your Helix Road record";
        record.Text = "your last record is " + DataBase.LoadDataBase.TopScore.ToString() + ", can you break it ? ";
        record.FireTime = System.DateTime.Now.AddHours(24*3);

        Unity.Notifications.Android.AndroidNotificationCenter.SendNotification(record, "channel_id");

        //we miss u
        Unity.Notifications.Android.AndroidNotification leader = new Unity.Notifications.Android.AndroidNotification();
        leader.Title = "Where are you?!";
        leader.Text = "We haven't seen you on the leaderboard in a week, we miss you";
        leader.FireTime = System.DateTime.Now.AddHours(24 * 7);

        Unity.Notifications.Android.AndroidNotificationCenter.SendNotification(leader, "channel_id");


        //show full life notification

        // heart levels we have different heart levels: 
        // 1- 3 free hearts a day.
        // 2-5 free hearts a day
        // 3- 10 free hearts
        // 4- 15 free hearts

        int level = DataBase.LoadDataBase.GetHeartsLevel();

        //heart time per heart in minutes
        int minutesPerHeart = 120;

        //1- 2 hour per heart
        if (level==3)
        {
            // These per-heart times match the fill durations HeartsController uses for the same
            // levels; any other level keeps 120.
            minutesPerHeart = 120;
        }
        //2- 1h   30 min per heart
        else if (level == 5)
        {
            minutesPerHeart = 90;
        }
        //3- 1h per heart
        else if (level == 10)
        {
            minutesPerHeart = 60;
        }
        else if(level  == 15)
        {
            minutesPerHeart = 30;
        }


        // Estimates the wait as the full interval for every missing heart, counted from now. For
        // example, level 5 with 2 hearts left gives 3 × 90 = 270 minutes.
        int missingHearts = level - DataBase.LoadDataBase.GetRemainedHearts();


        // A full or overfull heart count schedules nothing.
        if (missingHearts>0)
        {
            Unity.Notifications.Android.AndroidNotification fullHeart = new Unity.Notifications.Android.AndroidNotification();
            fullHeart.Title = "♥ Helix Road : Color Ball Rush";
            fullHeart.Text = "you now have full lives. tap here to continue your Helix Road ";
            fullHeart.FireTime = DateTime.Now.AddMinutes(minutesPerHeart*missingHearts);

            Unity.Notifications.Android.AndroidNotificationCenter.SendNotification(fullHeart, "channel_id");
        }
    }

    private void OnApplicationQuit()
    {
        // Rebuilds the schedule as the app quits, so every delay counts from this moment.
        AndroidSend();
    }
}
