/*
 * Reads events from the REST API, either all of them or one by id. Both calls share one client
 * built from the base address in Global and wrap RestSharp's callback call in an awaitable task.
 */
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    public class EventDataAccess
    {
        RestClient restClient;

        public EventDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region Get
        public async Task<IRestResponse> GetAllEventsAsync()
        {
            // The callback completes this source, making the list request awaitable.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/Event/GetEventDetails", Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // Only a transport failure faults the task. Non-success status codes still
                    // come back as a response.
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

        public async Task<IRestResponse> GetEventDetailsByIdAsync(int eventId)
        {
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                // The event id becomes the last path segment, so eventId 12 requests
                // /Event/GetEventDetailsById/12.
                var request = new RestRequest("/Event/GetEventDetailsById/" + eventId, Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // Faults only on a transport error, as in the list call; the caller checks the
                    // status and content.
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
