/*
 * Sends a request object to one URL as an encrypted, serialized parameter set and turns the
 * encrypted reply back into an object. GET and POST both serialize with the msgpack serializer,
 * then encodeParams builds the parameters, among them the account id and the payload, each
 * AES-256-CBC encrypted, and HttpClient carries out the exchange. On a 200 reply decodeResponse
 * Base64-decodes and decrypts the body with the same key, and the result is deserialized into
 * Response. The key field is set in encodeParams, so decodeResponse relies on it having run for
 * the same request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Net;

namespace GameKit
{
    public sealed class GKHttpClient
    {
        public string URL { get; private set; }
        private HttpClient client;
        private IGKSerializer serializer;
        /// <summary>
        /// SHA-256 of either the secret key or the client id, set by encodeParams and read by
        /// decodeResponse; each new request on this instance overwrites it.
        /// </summary>
        byte[] secretSHA256;

        public object Response { get; private set; }
        public HttpStatusCode? StatusCode { get { return client.StatusCode; } }

        public GKHttpClient(string url)
        {
            URL = url;
            client = new HttpClient();
            serializer = new GKMsgpackSerializer();
        }

        public void GETNonRx(object data, Action<GKHttpClient> completion, float timeoutInterval)
        {
            serializer.Serialize(data, (serialized) =>
            {
                // The account id is the client id that gets encrypted into the parameters.
                var dic = encodeParams(serialized, AccountService.SharedInstance.GetOrCreateAccount());
                client.GETNonRx(URL, dic, (client_) =>
                {
                    // A missing status counts as Continue; completion then runs without setting
                    // Response.
                    switch (client_.StatusCode ?? HttpStatusCode.Continue)
                    {
                        case HttpStatusCode.OK:
                            var response = decodeResponse();
                            serializer.Deserialize(response, (deserialized) =>
                            {
                                Response = deserialized;
                                // Completion waits for the asynchronous deserializer.
                                completion(this);
                            });
                            break;
                        default: completion(this); break;
                    }
                }, timeoutInterval);
            });
        }

        public void POSTNonRx(object data, Action<GKHttpClient> completion, float timeoutInterval)
        {
            serializer.Serialize(data, (serialized) =>
            {
                var clientId = AccountService.SharedInstance.GetOrCreateAccount();
                var paramsDic = encodeParams(serialized, clientId);
                var form = new WWWForm();
                // Each parameter becomes a form field, so POST carries them in the body rather
                // than the URL.
                foreach (var pair in paramsDic)
                {
                    form.AddField(pair.Key, pair.Value);
                }
                client.POSTNonRx(URL, form, (client_) =>
                {
                    switch (client_.StatusCode ?? HttpStatusCode.Continue)
                    {
                        case HttpStatusCode.OK:
                            var response = decodeResponse();
                            serializer.Deserialize(response, (deserialized) =>
                            {
                                Response = deserialized;
                                completion(this);
                            });
                            break;
                        default: completion(this); break;
                    }
                }, timeoutInterval);
            });
        }

        Dictionary<string, string> encodeParams(byte[] serialized, string clientId)
        {
            var encryptedClientId = Cipher.SharedInstance.EncryptAES256CBC(System.Text.Encoding.UTF8.GetBytes(clientId));
            var encodedClientId = Base64Util.UrlsafeEncode(encryptedClientId);

            var secretKey = AccountService.SharedInstance.SecretKey;
            // With no secret key, the payload key comes from the client id, and the "ck" flag is
            // sent.
            var needCkParam = string.IsNullOrEmpty(secretKey);
            secretSHA256 = needCkParam ? Cipher.CreateSHA256FromString(clientId) : Cipher.CreateSHA256FromString(secretKey);
            
            // The payload uses the cipher's IV(), the same call decodeResponse uses on the reply.
            var encryptedClientParam = Cipher.SharedInstance.EncryptAES256CBC(secretSHA256, Cipher.SharedInstance.IV(), serialized);
            var encodedClientParam = Base64Util.UrlsafeEncode(encryptedClientParam);

            // Capacity 5, but six entries are added when "ck" is needed.
            var dic = new Dictionary<string, string>(5);
            dic.Add("ec", encodedClientId);
            dic.Add("ep", encodedClientParam);
            dic.Add("ua", userAgent());
            dic.Add("format", serializer.Format);
            dic.Add("version", AppMetaInfoUtil.GetBundleVersion());
            if (needCkParam)
            {
                dic.Add("ck", "true");
            }

            return dic;
        }

        byte[] decodeResponse()
        {
            // The reply is read as standard Base64, unlike the URL-safe Base64 used for the
            // request; text that is not Base64 makes Convert.FromBase64String throw
            // FormatException.
            var responseBytes = Convert.FromBase64String(client.Response);
            var decriptedBytes = SingletonInstance<Cipher>.SharedInstance.DecryptAES256CBC(secretSHA256, SingletonInstance<Cipher>.SharedInstance.IV(), responseBytes);
            return decriptedBytes;
        }
        
        string userAgent()
        {
            return "Android";
        }
    }
}
