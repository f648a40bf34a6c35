using UnityEngine;

/// <summary>
/// 计时器：从start计到目标时长，ManualClick时按Time.time更新
/// </summary>
public class TimeMachine
{
    private float _startTime;   // Time.time at which the count was 0
    private float _elapsed;
    private float _target;
    private bool _isPlay;

    public TimeMachine(float start, float duration)
    {
        ResetWorkPlan(start, duration, true);
    }

    public bool IsPlay
    {
        get { return _isPlay; }
    }

    public bool IsTimeArrive
    {
        get { return _elapsed >= _target; }
    }

    // Brings the count up to now while playing.
    public void ManualClick()
    {
        if (_isPlay)
        {
            _elapsed = Time.time - _startTime;
        }
    }

    // Stops counting; the count reached so far stays.
    public void Stop()
    {
        _isPlay = false;
    }

    public void ResetWorkPlan(float start, float duration, bool play)
    {
        _elapsed = start;
        _target = duration;
        _startTime = Time.time - start;
        _isPlay = play;
    }

    // A new target; the count goes on.
    public void ResetWorkTarget(float duration)
    {
        _target = duration;
    }

    // Back to 0 towards the same target, counting or not.
    public void ReCalWorkRate(bool play)
    {
        ResetWorkPlan(0f, _target, play);
    }

    public float GetRemainTime()
    {
        return Mathf.Max(0f, _target - _elapsed);
    }
}
