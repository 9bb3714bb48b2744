/*
 * Fetches all contact details from the REST API, exposing RestSharp's callback call as an
 * awaitable task. Each instance builds its own client from the base address in Global.
 */
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    public class ContactUsDataAccess
    {
        RestClient restClient;

        public ContactUsDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region Get
        public async Task<IRestResponse> GetAllContactUsDetailsAsync()
        {
            // Resolved inside the ExecuteAsync callback, which lets the caller await the response.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/Contact/GetContactDetails", Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // A transport error faults the task; every other response is passed back as
                    // is, including non-success status codes.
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
