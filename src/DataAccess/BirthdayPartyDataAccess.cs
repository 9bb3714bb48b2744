/*
 * Fetches the birthday party details from the REST API as an awaitable task built over RestSharp's
 * callback call, using one client per instance made from the base address in Global.
 */
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    public class BirthdayPartyDataAccess
    {
        RestClient restClient;

        public BirthdayPartyDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region Get
        public async Task<IRestResponse> GetBirthdayPartyDetailsAsync()
        {
            // Bridges the callback to async code; the callback sets the result or the exception
            // exactly once.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/Welcome/GetBirthdayPartyDetails", Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // Only a transport-level error faults the task. An HTTP error status still
                    // comes back as a normal response.
                    if (restResponse.ErrorException != null)
                    {
                        tcs.SetException(new ApplicationException("Error retrieving response.", restResponse.ErrorException));
                        return;
                    }
                    tcs.SetResult(restResponse);
                });
            }
            catch (Exception ex)
            {
            }
            return await tcs.Task;
        }
        #endregion
    }
}
