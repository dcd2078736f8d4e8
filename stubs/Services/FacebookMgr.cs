// Stand-in for the game's Facebook manager (Facebook sign-in and wall posts can't be reached here).
// The signed-in account comes from the environment, read on each call: FACEBOOK_USER_ID and
// FACEBOOK_USER_NAME (the name falls back to the id). Calls answer on the next frame and are logged.
using System;
using UnityEngine;

public delegate void FacebookDelegate(FacebookMgr mgr);

public class FacebookMgr : ServiceStandIn
{
    public static FacebookMgr Instance
    {
        get { return Get<FacebookMgr>(); }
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
        Later(() =>
        {
            UserId = id;
            UserName = name;
            Debug.Log("FacebookMgr: signed in as '" + name + "' (id " + id + ")");
            onFinished(this);
        });
    }

    public void AsyncPostToWall(string message, FacebookDelegate onSucceeded, FacebookDelegate onFailed)
    {
        string id, name;
        bool signedIn = GetAccount(out id, out name);
        Later(() =>
        {
            if (!signedIn)
            {
                Debug.Log("FacebookMgr: post failed, nobody is signed in to Facebook: " + message);
                onFailed(this);
                return;
            }
            Debug.Log("FacebookMgr: posted to the wall of '" + name + "' (id " + id + "): " + message);
            onSucceeded(this);
        });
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
