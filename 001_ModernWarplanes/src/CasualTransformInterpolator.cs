/*
 * Keeps a rolling history of up to 20 received network poses and places a transform along a path
 * delayed 0.4 seconds behind the current Photon time. When reading, OnPhotonSerializeView shifts
 * the buffer down one slot and stores the newest sample at index 0. Interpolate walks from newest
 * to oldest to find the pair that brackets the delayed time and blends between them. If the newest
 * sample is already older than that time, it holds the newest sample instead.
 */
using UnityEngine;

/// <summary>
/// Wraps the Transform that Interpolate writes position and rotation into.
/// </summary>
public class AttAcessor
{
    public Transform m_t;
}

public class CasualTransformInterpolator : IPhotonSerializationReceiver
{

    /// <summary>
    /// The newest sample is at index 0, and the oldest falls off the end when a new one arrives.
    /// </summary>
    NetworkPosition[] m_positions = new NetworkPosition[20];
    /// <summary>
    /// Number of filled slots, capped at the array length; it bounds the search in Interpolate.
    /// </summary>
    int m_count;


    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isReading)
        {
            for (int i = m_positions.Length - 1; i >= 1; --i)
            {
                m_positions[i] = m_positions[i - 1];
            }
            NetworkPosition pos = new NetworkPosition
            {
                CreationTime = PhotonNetwork.time,
                Pos = (Vector3)stream.ReceiveNext(),
                Rot = (Quaternion)stream.ReceiveNext(),
                Ts = info.timestamp
            };
            m_positions[0] = pos;

            m_count = Mathf.Min(m_count + 1, m_positions.Length);
        }
    }

    public void Interpolate(AttAcessor _for)
    {
        // Renders 0.4 s in the past so there are usually received samples on both sides of the
        // target time.
        double delayedTime = PhotonNetwork.time - 0.4f;
        //find postiton to interpolate to
        if (m_positions[0].Ts > delayedTime)
        {

            for (int i = 0; i < m_count; ++i)
            {
                // Picks the first sample at or before the delayed time, or the last filled slot as
                // a fallback when every sample is newer.
                if (m_positions[i].Ts <= delayedTime || i == m_count - 1)
                {
                    //we shuold be in between
                    NetworkPosition p2 = m_positions[Mathf.Max(i - 1, 0)];
                    NetworkPosition p1 = m_positions[i];
                    double deltaT = (p2.Ts - p1.Ts);
                    float t = 0.0f;
                    if (deltaT > 0.0001)
                    {
                        // Example: p1.Ts 10.0, p2.Ts 10.1 and delayedTime 10.05 give t 0.5; Lerp
                        // and Slerp clamp t to the 0..1 range.
                        t = (float)((delayedTime - p1.Ts) / deltaT);
                    }


                    _for.m_t.position = Vector3.Lerp(p1.Pos, p2.Pos, t);
                    _for.m_t.rotation = Quaternion.Slerp(p1.Rot, p2.Rot, t);
                    break;
                }

            }
        }
        else
        {
            NetworkPosition latestPos = m_positions[0];
            float timeElapsed = (float)(delayedTime - latestPos.Ts);
            // Holds the newest sample only while it is less than 0.7 s behind the delayed time;
            // after that the transform is left untouched.
            if (timeElapsed < 0.7)
            {
                _for.m_t.position = latestPos.Pos;
                _for.m_t.rotation = latestPos.Rot;
            }
        }
    }
}

/// <summary>
/// One received sample: Ts is the sender's timestamp used for interpolation, and CreationTime is
/// the local time of arrival.
/// </summary>
public struct NetworkPosition
{
    double m_ts;
    double m_creationTime;
    Vector3 m_pos;
    Quaternion m_rot;

    public double Ts
    {
        get { return m_ts; }
        set { m_ts = value; }
    }

    public double CreationTime
    {
        get { return m_creationTime; }
        set { m_creationTime = value; }
    }

    public Vector3 Pos
    {
        get { return m_pos; }
        set { m_pos = value; }
    }

    public Quaternion Rot
    {
        get { return m_rot; }
        set { m_rot = value; }
    }
}
