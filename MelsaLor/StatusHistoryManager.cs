/*
 * Pass-through over the RestService it is given: GetCurrentStatusAsync returns that service's task
 * unchanged, so its null on failure reaches callers as is.
 */
using System.Threading.Tasks;

namespace MelsaLor
{
    public class StatusHistoryManager
    {
        readonly RestService restService;

        public StatusHistoryManager(RestService service)
        {
            restService = service;
        }

        public Task<OPStatus> GetCurrentStatusAsync()
        {
            return restService.GetCurrentStatusAsync();
        }
    }
}
