// Stand-in for the game's Twitter manager (Twitter sign-in and tweets can't be reached here).
// The account to connect is named by the environment variable TWITTER_USER, read on each call;
// an account stays connected while TWITTER_USER still names it. Calls complete at once and are logged.
using System;
using UnityEngine;

public delegate void TwitterDelegate(TwitterMgr mgr);

public class TwitterMgr
{
    private static TwitterMgr instance;
    private string connectedUser;

    public static TwitterMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TwitterMgr();
            }
            return instance;
        }
    }

    public bool UserConnected
    {
        get
        {
            return !string.IsNullOrEmpty(connectedUser)
                && connectedUser == Environment.GetEnvironmentVariable("TWITTER_USER");
        }
    }

    public void AsyncIsUserConnected(TwitterDelegate onFinished)
    {
        Debug.Log("TwitterMgr: user connected: " + UserConnected + (UserConnected ? " (@" + connectedUser + ")" : ""));
        if (onFinished != null)
        {
            onFinished(this);
        }
    }

    public void AsyncAuthenticateUser()
    {
        string user = Environment.GetEnvironmentVariable("TWITTER_USER");
        if (string.IsNullOrEmpty(user))
        {
            connectedUser = null;
            Debug.Log("TwitterMgr: can't connect to Twitter, no account (TWITTER_USER is not set)");
            return;
        }
        connectedUser = user;
        Debug.Log("TwitterMgr: connected as @" + user);
    }

    public void AsyncPostTweet(string message, TwitterDelegate onSucceeded, TwitterDelegate onFailed)
    {
        if (!UserConnected)
        {
            Debug.Log("TwitterMgr: tweet failed, no account connected: " + message);
            if (onFailed != null)
            {
                onFailed(this);
            }
            return;
        }
        Debug.Log("TwitterMgr: tweeted as @" + connectedUser + ": " + message);
        if (onSucceeded != null)
        {
            onSucceeded(this);
        }
    }
}
