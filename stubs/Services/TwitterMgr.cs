// Stand-in for the game's Twitter manager (Twitter sign-in and tweets can't be reached here).
// The account to connect is named by the environment variable TWITTER_USER, read when connecting.
// Calls answer on the next frame and are logged.
using System;
using UnityEngine;

public delegate void TwitterDelegate(TwitterMgr mgr);

public class TwitterMgr : ServiceStandIn
{
    private string connectedUser;

    public static TwitterMgr Instance
    {
        get { return Get<TwitterMgr>(); }
    }

    public bool UserConnected
    {
        get { return connectedUser != null; }
    }

    public void AsyncIsUserConnected(TwitterDelegate onFinished)
    {
        Later(() =>
        {
            Debug.Log("TwitterMgr: user connected: " + UserConnected);
            onFinished(this);
        });
    }

    public void AsyncAuthenticateUser()
    {
        string user = Environment.GetEnvironmentVariable("TWITTER_USER");
        if (string.IsNullOrEmpty(user))
        {
            Debug.Log("TwitterMgr: can't connect to Twitter, no account (TWITTER_USER is not set)");
            return;
        }
        connectedUser = user;
        Debug.Log("TwitterMgr: connected as @" + user);
    }

    public void AsyncPostTweet(string message, TwitterDelegate onSucceeded, TwitterDelegate onFailed)
    {
        Later(() =>
        {
            if (!UserConnected)
            {
                Debug.Log("TwitterMgr: tweet failed, no account connected: " + message);
                onFailed(this);
                return;
            }
            Debug.Log("TwitterMgr: tweeted as @" + connectedUser + ": " + message);
            onSucceeded(this);
        });
    }
}
