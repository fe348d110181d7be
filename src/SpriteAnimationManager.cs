using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the frame animations of one body part from its sprite sheet (spriteName). Clip lengths in
/// frames are handed over with SetClips; a clip not known has one frame. Time runs at the clip's
/// speed times timeScale; a clip that does not loop stops on its last frame.
/// </summary>
public class SpriteAnimationManager : MonoBehaviour
{
    public float framesPerSecond = 30f;
    public string spriteName = string.Empty;
    public float timeScale = 1f;

    private Dictionary<string, int> _clipFrames = new Dictionary<string, int>();
    private string _animationName = string.Empty;
    private bool _loop;
    private float _speed = 1f;
    private float _time;
    private bool _playing;

    public void SetClips(Dictionary<string, int> clipFrames)
    {
        _clipFrames = clipFrames;
    }

    public void PlayAnimation(string name, bool loop, float speed)
    {
        _animationName = name;
        _loop = loop;
        _speed = speed;
        _time = 0f;
        _playing = true;
    }

    /// <summary>
    /// Holds one frame of a clip, as aiming does.
    /// </summary>
    public void ShowFrame(string name, int frame)
    {
        _animationName = name;
        _loop = false;
        _playing = false;
    }

    public void StopAnimation()
    {
        _playing = false;
    }

    public string GetCurrentAnimationName()
    {
        return _animationName;
    }

    public bool GetCurrentAnimationLoop()
    {
        return _loop;
    }

    public bool IsPlaying()
    {
        return _playing;
    }

    public int GetNumFrames(string name)
    {
        int frames;
        if (_clipFrames.TryGetValue(name, out frames))
        {
            return frames;
        }
        return 1;
    }

    private void Update()
    {
        if (!_playing)
        {
            return;
        }
        _time += Time.deltaTime * _speed * timeScale;
        if (!_loop && Mathf.FloorToInt(_time * framesPerSecond) >= GetNumFrames(_animationName))
        {
            _playing = false;
        }
    }
}
