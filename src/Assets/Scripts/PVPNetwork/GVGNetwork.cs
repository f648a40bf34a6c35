// 3v3 (GVG) race sync. While the race runs it sends the player's state
// (11012 T_MultiplayerSync, over the multiplayer socket) at a fixed interval; the replies go to Message_Multiplayer.RcvSyncInfo.
using UnityEngine;

public class GVGNetwork : SingletonBase<GVGNetwork>
{
    // Seconds between two state messages.
    private const float SYNC_INTERVAL = 0.5f;

    private bool _isStartSync;
    private float _lastSyncTime;

    public void StartSyncUpdate()
    {
        _isStartSync = true;
        _lastSyncTime = Time.time;
        // Sends at once, so the first state goes out without waiting a full interval.
        DoSyncUpdate();
    }

    public void StopSyncUpdate()
    {
        _isStartSync = false;
    }

    void Update()
    {
        if (!_isStartSync)
            return;
        if (Time.time - _lastSyncTime >= SYNC_INTERVAL)
        {
            // Set to now rather than advanced by the interval, so a long frame delays the next
            // send instead of sending twice in a row.
            _lastSyncTime = Time.time;
            DoSyncUpdate();
        }
    }

    private void DoSyncUpdate()
    {
        RacePlayerInfo info = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        // With no player info nothing is sent, but the timer still moves on.
        if (info != null)
        {
            Message_Multiplayer.SendSyncInfo(info);
        }
    }
}
