/*
 * Contract that pings PingAddress, either blocking with a timeout or asynchronously with a result
 * callback.
 */
using System;

public interface IPing {

    string PingAddress
    {
        get;
        set;
    }

    bool PingSync(float timeOut);
    void PingAsync(float timeOut, Action<bool> callback);
}
