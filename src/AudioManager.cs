/*
 * Plays audio clips loaded from Resources by name. One looping background-music source is created
 * on the first PlayBGM and reused for every later one. Each effect name gets its own source on
 * first use, which is reused after that, so replaying an effect restarts it and StopEffect stops
 * only that name's source. All sources are added to the singleton's own GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

// 声音管理: 一个循环的背景音乐, 音效按名字各用一个音源
public class AudioManager : Singleton<AudioManager>
{
    private AudioSource _bgm;
    private Dictionary<string, AudioSource> _effects = new Dictionary<string, AudioSource>();

    public void PlayBGM(string name)
    {
        if (_bgm == null)
        {
            _bgm = gameObject.AddComponent<AudioSource>();
            _bgm.loop = true;
        }
        _bgm.clip = Resources.Load<AudioClip>(name);
        _bgm.Play();
    }

    public void PlayEffect(string name, bool isLoop = false)
    {
        AudioSource source;
        if (!_effects.TryGetValue(name, out source))
            _effects[name] = source = gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>(name);
        source.loop = isLoop;
        source.Play();
    }

    public void StopEffect(string name)
    {
        AudioSource source;
        if (_effects.TryGetValue(name, out source))
            source.Stop();
    }
}
