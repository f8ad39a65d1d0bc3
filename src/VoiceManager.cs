/*
 * Plays a queue of voice clips from Resources one after another on a single AudioSource.
 * PlayVoices drops anything queued or playing, queues the new names and starts the first. Update
 * starts the next clip once the source stops. When the queue empties, IsFinishEffect becomes true;
 * calling PlayVoices with no names sets it at once.
 */
using System.Collections.Generic;
using UnityEngine;

// 语音: 一句播完再播下一句
public class VoiceManager : Singleton<VoiceManager>
{
    // 最后一句播完时为 true
    public bool IsFinishEffect;

    private AudioSource _source;
    private Queue<string> _voices = new Queue<string>();
    private bool _isPlaying;

    public void PlayVoices(params string[] names)
    {
        StopDelayCallVoices();
        foreach (string name in names)
            _voices.Enqueue(name);
        IsFinishEffect = false;
        PlayNext();
    }

    // 清掉还没播的, 停掉正在播的
    public void StopDelayCallVoices()
    {
        _voices.Clear();
        _isPlaying = false;
        if (_source != null)
            _source.Stop();
    }

    void Update()
    {
        if (_isPlaying && !_source.isPlaying)
            PlayNext();
    }

    private void PlayNext()
    {
        _isPlaying = _voices.Count > 0;
        if (!_isPlaying)
        {
            IsFinishEffect = true;
            return;
        }
        if (_source == null)
            _source = gameObject.AddComponent<AudioSource>();
        _source.clip = Resources.Load<AudioClip>(_voices.Dequeue());
        _source.Play();
    }
}
