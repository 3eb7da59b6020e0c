/*
 * Field-only data classes. AbpRestResult<T> wraps a typed Result with success, error, target URL
 * and unauthorized-request flags. ErrorMessage carries an error's code and texts. SettingData
 * holds a user's token, id and name plus guide and first-entry flags.
 */
using Fensabex.Infrastructure;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Fensabex.Application.Common
{
    public class AbpRestResult<T>
    {
        public bool __abp;
        public ErrorMessage Error;
        public T Result;
        public bool Success;
        public string TargetUrl;
        public bool UnAuthorizedRequest;
    }

    public class ErrorMessage
    {
        public int Code;
        public string Details;
        public string Message;
        public string ValidationErrors;
    }

    public class SettingData
    {
        public bool IsGuideEnd;
        public bool IsNotFirstEnter;
        public string Token;
        public long UserId;
        public string UserName;
    }

}
