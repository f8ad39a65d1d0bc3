// The engine's part for the entrance scene: builds it, plays frames, taps skip, taps a child that walks in,
// and plays on until the game loads 关卡选择.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Host.Reset();
SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == EntranceScene.Name) EntranceScene.Build(); };
SceneManager.LoadScene(EntranceScene.Name);
Host.Frame();
Host.Play(2);

Console.WriteLine("-- tap skip");
Host.Click(GameObject.Find("Skip"));

EntrancePlayeCtrl child = null;
SceneKit.PlayUntil(() => (child = Array.Find(EntranceScene.Children(), c => Mathf.Abs(c.transform.position.x) < 5)) != null, 20);
Console.WriteLine("-- tap " + child.RoleName);
SceneKit.Tap(child.objTouch.transform.position);

SceneKit.PlayUntil(() => SceneManager.GetActiveScene().name != EntranceScene.Name, 10);
Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
Console.WriteLine("PlayerName: " + SingletonNormal<GameData>.Instance.PlayerName);
