using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using CustomNetwork;

namespace TangentFramework.HttpNetwork
{
    /// <summary>
    /// Posts a request's fields as JSON through the engine's web request, polls it from a
    /// coroutine and reads the reply JSON into the request's packet class. A request that gets no
    /// reply is answered with a packet whose ERROR is ERROR_NETWORK.
    /// </summary>
    public class HttpConnector
    {
        public void Post<T>(MonoBehaviour runner, string url, IDictionary fields, Callback callback) where T : Packet, new()
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Content-Type"] = "application/json";

            WWW www = new WWW(url, Encoding.UTF8.GetBytes(JsonMapper.ToJson(fields)), headers);
            runner.StartCoroutine(Receive<T>(www, callback));
        }

        private IEnumerator Receive<T>(WWW www, Callback callback) where T : Packet, new()
        {
            while (!www.isDone)
            {
                yield return null;
            }

            T packet;
            if (string.IsNullOrEmpty(www.error))
            {
                packet = JsonMapper.ToObject<T>(www.text);
            }
            else
            {
                packet = new T();
                packet.ERROR = GameErrorCode.ERROR_NETWORK;
            }
            callback(packet);
        }
    }
}
