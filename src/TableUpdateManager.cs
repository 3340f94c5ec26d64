/*
 * Singleton that stores a protocol string given to Setup and has a log helper that prints prefixed
 * messages only when its flag is on.
 */
using UnityEngine;
using LitJson;

public class TableUpdateManager : BaseSingleton<TableUpdateManager>
{
    private string m_protocol = string.Empty;

    public TableUpdateManager()
    {

    }

    public void Setup(string protocol)
    {
        m_protocol = protocol;
    }

    private bool m_isDebugLog = false;
    private void debugLog(string log)
    {
        if (m_isDebugLog)
            Debug.Log("TableUpdateManager//" + log);
    }
}
