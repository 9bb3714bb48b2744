/*
 * Holds one event attendee read from JSON, supplies a fallback profile image when none is given,
 * and formats the creation date for display.
 */
using System;
using Newtonsoft.Json.Linq;

namespace caldevik.BusinessLogic
{
    public class EventAttendesModel
    {
        #region Properties
        public int Id { get; set; }

        public string FacebookProfileId { get; set; }

        public string UserName { get; set; }

        public string ProfileImageUrl { get; set; }

        public int EventId { get; set; }

        public DateTime CreatedDate { get; set; }

        //Display properties
        public String DisplayDate
        {
            get
            {
                // Uses the current culture's short date pattern, so the same CreatedDate can print
                // with day and month in a different order on different devices.
                return CreatedDate.ToShortDateString();
            }
        }
        #endregion

        #region Constructor
        public EventAttendesModel()
        {
        }

        public EventAttendesModel(JToken token)
        {
            try
            {
                this.Id = token.Value<int>("Id");
                this.FacebookProfileId = token.Value<string>("FacebookProfileId");
                this.UserName = token.Value<string>("UserName");
                this.ProfileImageUrl = token.Value<string>("ProfileImageUrl");
                this.EventId = token.Value<int>("EventId");
                this.CreatedDate = token.Value<DateTime>("CreatedDate");
                // This fallback runs after every read. It takes effect only if all the earlier
                // reads succeeded; a failed read before it leaves ProfileImageUrl null.
                if (string.IsNullOrEmpty(this.ProfileImageUrl))
                {
                    this.ProfileImageUrl = "defaultuser.png";
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
