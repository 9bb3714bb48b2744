/*
 * Posts one event attendee to the REST API and returns the server's response as an awaitable task.
 * The client is built once per instance from the base address in Global.
 */
using caldevik.BusinessLogic;
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    public class EventAttendesDataAccess
    {
        RestClient restClient;

        public EventAttendesDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region SAVE
        public async Task<IRestResponse> SaveEventAttendesDetailAsync(EventAttendesModel attende)
        {
            // Completed from the ExecuteAsync callback, so the caller awaits the raw response.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/Event/AddEventAttendesDetails", Method.POST);
                request.AddHeader("Authorization", "AuthorizedToken");

                request.AddParameter("FacebookProfileId", attende.FacebookProfileId); // adds to POST or URL querystring based on Method 
                request.AddParameter("UserName", attende.UserName);
                request.AddParameter("ProfileImageUrl", attende.ProfileImageUrl);
                // Only the profile id, user name, image URL and event id are sent; Id and
                // CreatedDate from the model are not posted.
                request.AddParameter("EventId", attende.EventId);

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // A transport error faults the task. A response with an error status is
                    // returned unchanged for the caller to inspect.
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
