// Stand-in for iTween: MoveTo moves an object's y to the given value over "time" seconds of scaled
// time, in even steps (the ease type is not applied).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private float m_fromY;
    private float m_toY;
    private float m_duration;
    private float m_elapsed;
    private bool m_moving;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    // A new move replaces the object's current one.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        tween.m_fromY = target.transform.position.y;
        tween.m_toY = Convert.ToSingle(args["y"]);
        tween.m_duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1.0f;
        tween.m_elapsed = 0;
        tween.m_moving = true;
    }

    void Update()
    {
        if (!m_moving)
            return;
        m_elapsed += Time.deltaTime;
        float rate = m_duration <= 0 ? 1 : Math.Min(1, m_elapsed / m_duration);
        Vector3 position = transform.position;
        transform.position = new Vector3(position.x, m_fromY + (m_toY - m_fromY) * rate, position.z);
        m_moving = rate < 1;
    }
}
