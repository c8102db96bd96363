/*
 * Keeps an estimate of network time that does not rely on the device clock. A background thread
 * polls NtpClient and stores each returned time with the uptime at which it arrived; readers add
 * the uptime elapsed since then. GetServerTime also saves the latest estimate and its uptime in
 * player data, so the estimate can carry on from that pair after connectivity is lost, until
 * uptime goes backwards. GetServerOrDeviceTime falls back to the device clock when no estimate
 * exists, and Destroy stops the polling thread.
 */
using System;
using System.Threading;
using UnityEngine;
using Networking;

public class TimeManager
{
    public bool NetworkTimeAquired;

    #region Private members

    /// <summary>
    /// Guards writes of _lastServerTime on the polling thread against the extrapolating reads.
    /// </summary>
    object _lock = new object();

    private DateTime _lastServerTime;
    private bool _timeInitialized = false;
    private long _lastSuccessfulNetworkTimePoll;
    private GameManager _gman;
    private Thread _ntpThread;
    private volatile bool _destroyed;

    #endregion // Private members

    public TimeManager(GameManager gman)
    {
        Debug.Log("TimeManager created");

        _gman = gman;
        // Polling starts in the constructor and the first result arrives asynchronously; until
        // then the live time stays DateTime.MinValue.
        _ntpThread = new Thread(PollTimeServer) { IsBackground = true };
        _ntpThread.Start();
    }

    public void Destroy()
    {
        _destroyed = true;
    }

    public bool HasInternetConnectivity()
    {
        long currentTime = GetUptimeInMillis();

        // If true, system time was reset
        if (this._lastSuccessfulNetworkTimePoll > currentTime)
        {
            return !!!this._lastServerTime.Equals(DateTime.MinValue);
        }

        // Successful polls repeat every 60 seconds, so a gap over 65 seconds means at least one
        // has failed. Before any success the stored uptime is 0, so this turns false once uptime
        // passes 65 seconds.
        if (currentTime - this._lastSuccessfulNetworkTimePoll > 65 * 1000 /* 65 seconds */)
        {
            return false;
        }

        return true;
    }

    public DateTime GetRawServerTime()
    {
        DateTime serverTime = DateTime.MinValue;

        long currentTime = GetUptimeInMillis();

        // If true, system time was reset
        if (this._lastSuccessfulNetworkTimePoll > currentTime)
        {
            return DateTime.MinValue;
        }

        if (this._lastServerTime.Equals(DateTime.MinValue))
        {
            return DateTime.MinValue;
        }

        lock (_lock)
        {
            // Example: time T stored at uptime 10000 ms and read at 25000 ms gives T plus 15
            // seconds.
            serverTime = this._lastServerTime.AddMilliseconds(currentTime - this._lastSuccessfulNetworkTimePoll);
        }

        return serverTime;
    }

    public DateTime GetServerTime()
    {
        DateTime serverTime = DateTime.MinValue;

        long currentTime = GetUptimeInMillis();
        
        if (!this._lastServerTime.Equals(DateTime.MinValue) && this._lastSuccessfulNetworkTimePoll <= currentTime)
        {
            lock (_lock)
            {
                serverTime = this._lastServerTime.AddMilliseconds(currentTime - this._lastSuccessfulNetworkTimePoll);
            }

            SingletonBase<PlayerDataManager>.Instance.PlayerData.networkDateTimeReference = serverTime;
            SingletonBase<PlayerDataManager>.Instance.PlayerData.processorTimeReference = currentTime;                        
            return serverTime;
        }
        else
        {
            // Without a live time, the saved pair is used only if it exists and current uptime has
            // not fallen below the saved uptime.
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.networkDateTimeReference == DateTime.MinValue ||
                SingletonBase<PlayerDataManager>.Instance.PlayerData.processorTimeReference > currentTime)
            {
                Debug.Log("NTP manager: Device restarted, time reference lost");
                return DateTime.MinValue;
            }
            else
            {
                serverTime = SingletonBase<PlayerDataManager>.Instance.PlayerData.networkDateTimeReference.AddMilliseconds(currentTime - SingletonBase<PlayerDataManager>.Instance.PlayerData.processorTimeReference);
            }

            // Re-saving moves the reference forward, so the next extrapolation starts from this
            // moment.
            SingletonBase<PlayerDataManager>.Instance.PlayerData.networkDateTimeReference = serverTime;
            SingletonBase<PlayerDataManager>.Instance.PlayerData.processorTimeReference = currentTime;
            return serverTime;
        }
    }

    public DateTime GetServerOrDeviceTime()
    {
        DateTime serverTime = this.GetServerTime();
        if( serverTime.Equals( DateTime.MinValue ) ) {
            serverTime = DateTime.Now;
        }

        return serverTime;
    }

    private void PollTimeServer() {
        while(!_destroyed) {
            DateTime networkTime = NtpClient.GetNetworkTime();

            if ( !networkTime.Equals(DateTime.MinValue) ) {
                // A success waits 60 seconds before polling again; a failure retries after 3
                // seconds.
                lock (_lock)
                {
                    this._lastSuccessfulNetworkTimePoll = GetUptimeInMillis();
                    this._lastServerTime = networkTime;

                    if (!NetworkTimeAquired)
                    {
                        NetworkTimeAquired = true;
                    }
                }

                Thread.Sleep(60 * 1000);
            } else {
                Thread.Sleep(3 * 1000);
            }
        }
    }

    #region Static methods

    /// <summary>
    /// Subtracts the device's UTC offset at that moment and then eight more hours. MinValue passes
    /// through unchanged, so callers can still detect a missing time.
    /// </summary>
    public static DateTime networkTimeToPst(DateTime networkTime) {
        if(networkTime.Equals(DateTime.MinValue)) {
            return networkTime;
        }

        TimeSpan systemUtcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(networkTime);

        // Covert the UTC time to pacific time
        DateTime convertedPst = networkTime - systemUtcOffset;
        DateTime convertedUtc = convertedPst - TimeSpan.FromHours(8);

        return convertedUtc;
    }

    #endregion // Static methods

    private long GetUptimeInMillis()
    {
        // Environment.TickCount goes negative after about 24.9 days of uptime. Masking the sign
        // bit keeps the value non-negative but drops it back to 0, which the uptime checks above
        // treat like a restart.
        return Environment.TickCount & Int32.MaxValue;
    }
}
