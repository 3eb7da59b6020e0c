/*
 * Sends JSON requests to the server with UnityWebRequest and exposes them as awaitable methods.
 * Each public method builds a path relative to BaseUrl, starts the _Action coroutine on this
 * component and completes a TaskCompletionSource from its callback: a failed request or an empty
 * body gives a new AbpRestResult<T>, any other body is parsed by ParseResult. Setup fills BaseUrl
 * and copies the stored token from SettingService into Jwt, which then goes out as a bearer
 * header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Fensabex.Infrastructure;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using uFrame;
using uFrame.IOC;
using uFrame.Kernel;
using uFrame.MVVM;
using uFrame.Serialization;
using Newtonsoft.Json;

namespace Fensabex.Application.Common
{
    public class RestService: SystemServiceMonoBehavior
    {
        [Inject] public SettingService SettingService { get; set; }

        public string BaseUrl { get; set; }

        public string Jwt { get; set; }

        public override void Setup()
        {
            base.Setup();
            BaseUrl = UrlHelper.GetSeverUrl();

            // Jwt is only replaced when a token is stored; otherwise it keeps its prior value,
            // null on a fresh instance.
            if (!string.IsNullOrEmpty(SettingService.Token))
            {
                Jwt = SettingService.Token;
            }
        }

        #region Public Request Method

        /// <summary>
        /// GetById
        /// </summary>
        public async Task<AbpRestResult<T>> GetById<T>(string url, int id)
        {
            var getParams = new Dictionary<string, string>();
            // Sends the id as a query parameter, so id 5 gives url?Id=5.
            getParams.Add("Id", id.ToString());

            return await Get<T>(url, getParams);
        }
        
        /// <summary>
        /// GET 
        /// </summary>
        public async Task<AbpRestResult<T>> Get<T>(string url, Dictionary<string, string> getParams = null)
        {
            var tcs = new TaskCompletionSource<AbpRestResult<T>>();
            var stringBuilder = new StringBuilder(url);

            // isFirst puts '&' only between pairs: {a:1, b:2} gives url?a=1&b=2, and a null or
            // empty dictionary leaves the url unchanged.
            var isFirst = true;
            if (getParams != null && getParams.Count > 0)
            {
                stringBuilder.Append("?");
                foreach (var pair in getParams)
                {
                    if (!isFirst)
                    {
                        stringBuilder.Append("&");
                    }

                    isFirst = false;
                    stringBuilder.Append(pair.Key + "=" + pair.Value);
                }
            }

            // The coroutine belongs to this component; if its GameObject is deactivated or
            // destroyed before the response, the callback never runs and the task never completes.
            StartCoroutine(_Action(stringBuilder.ToString(), "Get", null, (r) =>
            {
                // A null here means the request failed in _Action; it and an empty body both give
                // a freshly constructed result instead of a parsed one.
                if (string.IsNullOrEmpty(r))
                {
                    tcs.SetResult(new AbpRestResult<T>());
                    return;
                }

                // A body that is not valid JSON gives the default result as well.
                tcs.SetResult(ParseResult<T>(r));
            }));

            return await tcs.Task;
        }

        /// <summary>
        /// POST
        /// </summary>
        public async Task<AbpRestResult<T>> Post<T>(string url, string postData)
        {
            var tcs = new TaskCompletionSource<AbpRestResult<T>>();

            // postData goes out as the UTF-8 request body; an empty string sends no body.
            StartCoroutine(_Action(url, "Post", postData, (r) =>
            {
                if (string.IsNullOrEmpty(r))
                {
                    tcs.SetResult(new AbpRestResult<T>());
                    return;
                }

                tcs.SetResult(ParseResult<T>(r));
            }));

            return await tcs.Task;
        }

        /// <summary>
        /// PUT 
        /// </summary>
        public async Task<AbpRestResult<T>> Put<T>(string url, string putData)
        {
            var tcs = new TaskCompletionSource<AbpRestResult<T>>();

            StartCoroutine(_Action(url, "Put", putData, (r) =>
            {
                if (string.IsNullOrEmpty(r))
                {
                    tcs.SetResult(new AbpRestResult<T>());
                    return;
                }

                tcs.SetResult(ParseResult<T>(r));
            }));
            
            return await tcs.Task;
        }

        /// <summary>
        /// DELETE 
        /// </summary>
        public async Task<AbpRestResult<T>> Delete<T>(string url, string id)
        {
            var tcs = new TaskCompletionSource<AbpRestResult<T>>();

            // The id is always appended as ?Id=, so "/x" and "7" give "/x?Id=7", and no body is
            // sent.
            var getData = url + "?Id=" + id;

            StartCoroutine(_Action(getData, "Delete", null, (r) =>
            {
                if (string.IsNullOrEmpty(r))
                {
                    tcs.SetResult(new AbpRestResult<T>());
                    return;
                }

                tcs.SetResult(ParseResult<T>(r));
            }));
            
            return await tcs.Task;
        }

        #endregion

        /// <summary>
        /// The body as a result, or the default result when it is not valid JSON.
        /// </summary>
        private static AbpRestResult<T> ParseResult<T>(string body)
        {
            try
            {
                return JsonConvert.DeserializeObject<AbpRestResult<T>>(body);
            }
            catch (JsonException)
            {
                return new AbpRestResult<T>();
            }
        }

        private IEnumerator _Action(string url, string httpVerb, string bodyData, Action<string> callback)
        {
            // url is appended as given, so paths carry their own leading slash, as
            // "/NetChecker/Check" does.
            var fullUrl = BaseUrl + url;

            UploadHandlerRaw bodyRaw = null;
            // Without body data no upload handler is attached, so GET, DELETE and empty POST or
            // PUT requests carry no body.
            if (!string.IsNullOrEmpty(bodyData))
            {
                bodyRaw = new UploadHandlerRaw(Encoding.UTF8.GetBytes(bodyData));
            }

            using (var www = new UnityWebRequest(fullUrl, httpVerb, new DownloadHandlerBuffer(), bodyRaw))
            {
                // Time.time, sampled for the elapsed-time log below.
                var startTime = Time.time;

                www.SetRequestHeader("Content-Type", "application/json");
                // Requests made before a token exists go out without authorization.
                if (!string.IsNullOrEmpty(Jwt))
                {
                    www.SetRequestHeader("Authorization", "Bearer " + Jwt);
                }

                yield return www.SendWebRequest();

                // Network failures and HTTP error statuses both reach the caller as null, after a
                // warning with the status code.
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.LogWarning($"{httpVerb} Url = {fullUrl}, Error : {www.error}, \nHttpCode : {www.responseCode}");
                    callback?.Invoke(null);
                }
                else
                {
                    Debug.Log($"{httpVerb} Url = {fullUrl}, BodyData = {bodyData}, 花费时间 = {Time.time - startTime}秒, 内容 = {www.downloadHandler.text}");
                    callback?.Invoke(www.downloadHandler.text);
                }
            }
        }
    }
}
