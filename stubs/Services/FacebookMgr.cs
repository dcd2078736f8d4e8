// Stand-in for the game's Facebook manager (Facebook sign-in and wall posts can't be reached here).
// The signed-in account comes from the environment, read on each call: FACEBOOK_USER_ID and
// FACEBOOK_USER_NAME (the name falls back to the id). Calls complete at once and are logged.
using System;
using UnityEngine;

public delegate void FacebookDelegate(FacebookMgr mgr);

public class FacebookMgr
{
    private static FacebookMgr instance;

    public static FacebookMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FacebookMgr();
            }
            return instance;
        }
    }

    public string UserId { get; private set; }
    public string UserName { get; private set; }

    public void AsyncGetCurrentUser(FacebookDelegate onFinished)
    {
        string id, name;
        if (!GetAccount(out id, out name))
        {
            Debug.Log("FacebookMgr: nobody is signed in to Facebook (FACEBOOK_USER_ID is not set)");
            return;
        }
        UserId = id;
        UserName = name;
        Debug.Log("FacebookMgr: signed in as '" + name + "' (id " + id + ")");
        if (onFinished != null)
        {
            onFinished(this);
        }
    }

    public void AsyncPostToWall(string message, FacebookDelegate onSucceeded, FacebookDelegate onFailed)
    {
        string id, name;
        if (!GetAccount(out id, out name))
        {
            Debug.Log("FacebookMgr: post failed, nobody is signed in to Facebook: " + message);
            if (onFailed != null)
            {
                onFailed(this);
            }
            return;
        }
        Debug.Log("FacebookMgr: posted to the wall of '" + name + "' (id " + id + "): " + message);
        if (onSucceeded != null)
        {
            onSucceeded(this);
        }
    }

    private static bool GetAccount(out string id, out string name)
    {
        id = Environment.GetEnvironmentVariable("FACEBOOK_USER_ID");
        name = Environment.GetEnvironmentVariable("FACEBOOK_USER_NAME");
        if (string.IsNullOrEmpty(name))
        {
            name = id;
        }
        return !string.IsNullOrEmpty(id);
    }
}
