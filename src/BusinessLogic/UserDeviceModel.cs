/*
 * Holds a device's id and type plus its longitude and latitude, all stored as strings.
 */
namespace caldevik.BusinessLogic
{
    public class UserDeviceModel
    {
        public string DeviceId { get; set; }
        public string DeviceType { get; set; }
        public string Longitude { get; set; }
        public string Latitude { get; set; }

        public UserDeviceModel() 
        {
            
        }
    }
}
