/*
 * Holds a notification read from a JSON token, tied to an event by id and name, with a one-line
 * text preview and a short date string computed from its date.
 */
using Newtonsoft.Json.Linq;
using System;

namespace caldevik.BusinessLogic
{
    public class NotificationModel
    {
        public string NotificationTitle { get; set; }
        public string NotificationText { get; set; }
        public string NotificationTextPreview
        {
            get 
            {
                // Requires NotificationText to be set. Newlines become spaces; text of 81
                // characters or fewer passes whole, while longer text is cut to 80 characters plus
                // an ellipsis.
                var textPreview = NotificationText.Replace(Environment.NewLine, " ");
                if (textPreview.Length > 81)
                {
                    return textPreview.Substring(0, 80) +"...";
                }
                else
                {
                    return textPreview;
                }
                
            }
        }
        public DateTime NotificationDate { get; set; }
        public string NotificationDisplayDate{ get; set; }
        public bool Status { get; set; }

        public int EventId { get; set; }
        public string EventName { get; set; }

        public NotificationModel()
        {

        }
        public NotificationModel(JToken token)
        {
            // An exception at any key stops the later assignments, so EventId and EventName are
            // set only when every earlier key converts.
            try
            {
                NotificationTitle = token.Value<string>("NotificationTitle");
                NotificationText = token.Value<string>("NotificationText");
                NotificationDate = token.Value<DateTime>("NotificationDate");
                NotificationDisplayDate = NotificationDate.ToShortDateString();
                Status = token.Value<bool>("status");
                EventId = token.Value<int>("EventId");
                EventName = token.Value<string>("EventName");
            }
            catch(Exception e)
            {
                //message detail not found
            }
        }
    }
}
