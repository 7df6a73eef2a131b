// Stand-in for Photon PUN classic's PhotonStream: a writing stream keeps in order what OnPhotonSerializeView sent;
// a reading stream hands back the values it was made with.
using System.Collections.Generic;

public class PhotonStream
{
    readonly bool write;
    readonly List<object> data;
    int readIndex;

    public PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        data = incomingData == null ? new List<object>() : new List<object>(incomingData);
    }

    public bool isWriting => write;
    public int Count => data.Count;

    public void SendNext(object obj)
    {
        if (write)
            data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (write || readIndex >= data.Count)
            return null;
        return data[readIndex++];
    }

    public object[] ToArray()
    {
        return data.ToArray();
    }
}
