/*
 * Runs an action after the given number of seconds via a coroutine on a DontDestroyOnLoad
 * singleton, so pending calls survive scene loads.
 */
using System;
using System.Collections;
using UnityEngine;

// 延时执行(协程), 跨场景
public class WaitToDoSomething : SingletonMono<WaitToDoSomething>
{
    public void WaitForTimeToDo(float seconds, Action action)
    {
        StartCoroutine(Wait(seconds, action));
    }

    private IEnumerator Wait(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
