/*
 * Reads the picture board images from the REST API and uploads one local file to it. Both calls
 * share one client built from the base address in Global and turn RestSharp's callback call into
 * an awaitable task.
 */
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    class PictureBoardDataAccess
    {
        RestClient restClient;

        public PictureBoardDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region Get
        public async Task<IRestResponse> GetAllPictureBoardDetailsAsync()
        {
            // Completed by the callback, so the caller awaits the raw image-list response.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/UploadImage/GetImages", Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");
               

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // A transport failure faults the task. Any other response is returned without
                    // a status check.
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

        #region SAVE
        /// <summary>
        /// fileName becomes the form parameter name of the upload, and filePath is the local file
        /// whose bytes are sent.
        /// </summary>
        public async Task<IRestResponse> SavePictureBoardDetailAsync(string fileName, string filePath)
        {
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/UploadImage/UploadData", Method.POST);
                request.AddHeader("Authorization", "AuthorizedToken");

               

                //POST - Byte data [image type in this instance]. add parameter name, filename and file path

              
                request.AddFile(fileName, filePath);
                
                restClient.ExecuteAsync(request, restResponse =>
                {
                    // A transport error faults the task. Other responses, including error
                    // statuses, pass back to the caller.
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
                // An exception while building or starting the request also faults the task, so it
                // reaches the awaiting caller.
                tcs.SetException(ex);
            }
            return await tcs.Task;
        }

       #endregion



    }
}
