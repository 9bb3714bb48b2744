/*
 * Holds a message read from a JSON token, with a one-line preview of its text and a short date
 * string computed from its date.
 */
using Newtonsoft.Json.Linq;
using System;

namespace caldevik.BusinessLogic
{
    public class MessageModel
    {
        public string MessageTitle { get; set; }
        public string MessageText { get; set; }
        public string MessageTextPreview
        {
            get 
            {
                var textPreview = MessageText.Replace(Environment.NewLine, " ");
                // Requires MessageText to be set. Newlines become spaces, and text over 81
                // characters is cut to 80 plus an ellipsis, so 81 characters pass whole while 82
                // become 83.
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
        public DateTime MessageDate { get; set; }
        public string MessageDisplayDate { get; set; }
        public bool Status { get; set; }

        public MessageModel()
        {

        }
        public MessageModel(JToken token)
        {
            // Fields are set in order and the first failure skips the rest, so a bad
            // NotificationDate leaves title and text set but the date, display date and status at
            // their defaults.
            try
            {
                MessageTitle = token.Value<string>("Title");
                MessageText = token.Value<string>("Message1");
                MessageDate = token.Value<DateTime>("NotificationDate");
                MessageDisplayDate = MessageDate.ToShortDateString();
                Status = token.Value<bool>("status");
                
            }
            catch(Exception e)
            {
                //message detail not found
            }
        }
    }
}
