/*
 * Fetches message details from the REST API and returns them as an awaitable task built over
 * RestSharp's callback call. Each instance builds its own client from the base address in Global.
 */
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    public class MessageDataAccess
    {
        RestClient restClient;

        public MessageDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region
        public async Task<IRestResponse> GetAllMessagesAsync()
        {
            // The ExecuteAsync callback completes this source, so the caller awaits the raw
            // response.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/Notification/GetMessageDetails", Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // A transport error faults the task with a wrapping exception. Other responses
                    // pass through whatever their status.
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
