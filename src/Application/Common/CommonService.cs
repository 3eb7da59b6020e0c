/*
 * Service whose CheckNet asks the server's "/NetChecker/Check" path through RestService and
 * reports only the result's Success flag; the returned bool payload is not read.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using uFrame.IOC;
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class CommonService : SystemService
    {
        [Inject]
        public RestService RestService { get; set; }
        
        public async Task<bool> CheckNet()
        {
            var netChecks = await RestService.Get<bool>("/NetChecker/Check");
            return netChecks.Success;
        }
    }
}
