/*
 * Fetches the welcome texts from the REST API in two forms: an awaitable call that returns the
 * whole response, and a blocking call that returns only the body text. Both use one client built
 * from the base address in Global.
 */
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    public class WelcomeDataAccess
    {
        RestClient restClient;

        public WelcomeDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region Get
        public async Task<IRestResponse> GetAllWelcomeTextsAsync()
        {
            // Completed by the callback, so the caller awaits the full response.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/Welcome/GetWelcomeDetails", Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // Only a transport error faults the task; HTTP error statuses come back as a
                    // response.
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

        /// <summary>
        /// Blocks the calling thread until the response arrives. A transport error does not throw
        /// here; the method returns whatever Content RestSharp filled in.
        /// </summary>
        public string GetAllWelcomeTexts()
        {
            var json = "";

            try
            {
                var request = new RestRequest("/Welcome/GetWelcomeDetails", Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");
                
                var response = restClient.Execute(request);

                json = response.Content;
            }
            catch (Exception ex)
            {
            }
            // If an exception is thrown before Content is read, json keeps its initial empty
            // value.
            return json;
        }
        #endregion
    }
}
