/*
 * Fetches dynamic pages from the REST API, either the full list or one page by id. Both calls
 * share one client built from the base address in Global and expose RestSharp's callback call as
 * an awaitable task.
 */
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    public class DynamicPageDataAccess
    {
        RestClient restClient;

        public DynamicPageDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region GET
        public async Task<IRestResponse> GetAllDynamicPageListAsync()
        {
            // Completed by the callback, so awaiting its task yields the raw response for the list
            // request.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/Dynamic/GetDetails", Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // A transport error faults the task with the original error as its inner
                    // exception. The HTTP status is left for the caller to check.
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

        public async Task<IRestResponse> GetDynamicPageDetailsAsync(int Id)
        {
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                // The id is appended as a path segment, so Id 7 requests
                // /Dynamic/GetDetailsById/7.
                var request = new RestRequest("/Dynamic/GetDetailsById/" + Id, Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // Fails the same way as the list call: only a transport error faults the task.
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
