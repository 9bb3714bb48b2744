/*
 * Fetches notification details from the REST API and exposes RestSharp's callback-based call as an
 * awaitable task. The client is created once per instance from the base address in Global.
 */
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    public class NotificationDataAccess
    {
        RestClient restClient;

        public NotificationDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region Get
        public async Task<IRestResponse> GetAllNotificationAsync()
        {
            // Completed by the callback, which lets the caller await the response.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/Notification/GetNotificationDetails", Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // Only ErrorException faults the task. An HTTP error status is returned as a
                    // normal response for the caller to check.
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
