/*
 * Registers the user's device with the REST API by posting its id, type and position, and returns
 * the server's response as an awaitable task. The client is built once per instance from the base
 * address in Global.
 */
using caldevik.BusinessLogic;
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    public class UserDeviceDataAccess
    {
        RestClient restClient;

        public UserDeviceDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region
        public async Task<IRestResponse> SaveUserDeviceInfoAsync(UserDeviceModel userDevice)
        {
            // Completed from the ExecuteAsync callback, so the caller awaits the raw response.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/UserDevice/AddUserDeviceDetails", Method.POST);
                request.AddHeader("Authorization", "AuthorizedToken");
                request.AddParameter("DeviceId",userDevice.DeviceId); // adds to POST or URL querystring based on Method 
                request.AddParameter("DeviceType", userDevice.DeviceType);
                // The position is posted exactly as the model holds it, with no formatting applied
                // here.
                request.AddParameter("Latitude", userDevice.Latitude);
                request.AddParameter("Longitude", userDevice.Longitude);

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // A transport error faults the task with a wrapping exception. Any other
                    // response, whatever its status, is returned for the caller to check.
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
