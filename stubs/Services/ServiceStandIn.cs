// Base of the Facebook and Twitter stand-ins (those services can't be reached here): a service kept across
// scene loads whose calls answer on the next frame, as the real web calls answer later.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServiceStandIn : MonoBehaviour
{
    private List<Action> answers = new List<Action>();

    protected static T Get<T>() where T : ServiceStandIn
    {
        T service = FindObjectOfType(typeof(T)) as T;
        if (service == null)
        {
            GameObject go = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(go);
            service = go.AddComponent<T>();
        }
        return service;
    }

    protected void Later(Action answer)
    {
        answers.Add(answer);
    }

    void Update()
    {
        Action[] due = answers.ToArray();
        answers.Clear();
        foreach (Action answer in due)
        {
            answer();
        }
    }
}
