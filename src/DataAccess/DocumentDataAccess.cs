/*
 * Fetches the document list from the REST API and turns RestSharp's callback-based call into an
 * awaitable task. The client is created once per instance from the base address in Global.
 */
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    class DocumentDataAccess
    {
        RestClient restClient;

        public DocumentDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region Get
        public async Task<IRestResponse> GetAllDocumentsAsync()
        {
            // Completed by the callback below, so the awaited result is the raw response.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/Document/GetDocumentDetails", Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // Only a set ErrorException faults the task, wrapped with a fixed message. A
                    // response with an error status is still returned.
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
